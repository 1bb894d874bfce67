/*
 * Creates an EventSystem with a standalone input module at Awake if the scene lacks one, so UI
 * panels still receive input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Prototype.NetworkLobby
{
    public class EventSystemChecker : MonoBehaviour
    {
        void Awake()
        {
            if (FindObjectOfType<EventSystem>() == null)
            {
                GameObject es = new GameObject("EventSystem");
                es.AddComponent<EventSystem>();
                var sis = es.AddComponent<StandaloneInputModule>();
                sis.forceModuleActive = true;
            }
        }
    }
}
