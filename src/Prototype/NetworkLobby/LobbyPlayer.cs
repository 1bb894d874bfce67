using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    /// <summary>
    /// A player's entry in the lobby. Its slot (0 for the host) becomes the player's faction in
    /// ASFTFLobbyHook.
    /// </summary>
    public class LobbyPlayer : NetworkLobbyPlayer
    {
        /// <summary>
        /// The lobby has no ready button: a player is ready once it enters, so the countdown starts
        /// when the manager has its minimum of players.
        /// </summary>
        public override void OnClientEnterLobby()
        {
            base.OnClientEnterLobby();
            SendReadyToBeginMessage();
        }
    }
}
