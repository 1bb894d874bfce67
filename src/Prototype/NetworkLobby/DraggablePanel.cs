/*
 * Moves its own transform by each drag's pointer delta, so the panel follows the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prototype.NetworkLobby
{
    public class DraggablePanel : MonoBehaviour, IDragHandler
    {
        public void OnDrag(PointerEventData eventData)
        {
            transform.Translate(eventData.delta);
        }
    }
}
