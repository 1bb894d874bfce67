/*
 * Exposes one public UI Text field for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Prototype.NetworkLobby
{
    public class LobbyCountdownPanel : MonoBehaviour
    {
        public Text UIText;
    }
}
