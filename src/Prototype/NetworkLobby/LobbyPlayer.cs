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
    }
}
