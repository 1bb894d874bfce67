// Stand-in for Unity's UNet NetworkLobbyPlayer (UnityEngine.Networking): a lobby slot and its ready flag, on the in-process host. Not Unity.
namespace UnityEngine.Networking
{
    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool ShowLobbyGUI = true;

        byte m_Slot;
        bool m_ReadyToBegin;

        public byte slot { get { return m_Slot; } set { m_Slot = value; } }
        public bool readyToBegin { get { return m_ReadyToBegin; } set { m_ReadyToBegin = value; } }

        /// <summary>Marks this player ready (OnClientReady(true)); the lobby manager then checks whether all are.</summary>
        public void SendReadyToBeginMessage()
        {
            m_ReadyToBegin = true;
            OnClientReady(true);
            NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
            if (lobby != null)
                lobby.CheckReadyToBegin();
        }

        public void SendNotReadyToBeginMessage()
        {
            m_ReadyToBegin = false;
            OnClientReady(false);
        }

        /// <summary>Leaves the lobby: frees the slot and destroys this player.</summary>
        public void RemovePlayer()
        {
            NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
            if (lobby != null && lobby.lobbySlots != null)
                for (int i = 0; i < lobby.lobbySlots.Length; i++)
                    if (ReferenceEquals(lobby.lobbySlots[i], this)) lobby.lobbySlots[i] = null;
            OnClientExitLobby();
            NetworkServer.Destroy(gameObject);
        }

        public virtual void OnClientEnterLobby() { }
        public virtual void OnClientExitLobby() { }
        public virtual void OnClientReady(bool readyState) { }
    }
}
