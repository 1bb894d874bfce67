using UnityEngine;
using UnityEngine.Networking;


namespace Prototype.NetworkLobby
{
    public abstract class LobbyHook : MonoBehaviour
    {
        // Adding a LobbyHook class to the NetworkLobbyManager object in your scene will let you customize those player objects.

        // This is a pseudo-abstract class
        public virtual void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer, GameObject gamePlayer) {}
    }
}
