using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    // Subclass the hook with our own code to configure the game objects once they have been instantiated and before they are used.
    public class ASFTFLobbyHook : LobbyHook
    {
        public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer)
        {
            LobbyPlayer player = lobbyPlayer.GetComponent<LobbyPlayer>();
            Spawner spawner = gamePlayer.GetComponent<Spawner>();

            // The lobby slot becomes the faction, and AddPlayer uses it as the index into
            // GameManager.Players.
            spawner.Networkfaction = player.slot;

            GameManager.AddPlayer(spawner);
        }
    }
}
