// Stand-in for Unity's UNet NetworkLobbyManager (UnityEngine.Networking): lobby slots and the change to the play scene, on the in-process host. Not Unity.
namespace UnityEngine.Networking
{
    public class NetworkLobbyManager : NetworkManager
    {
        /// <summary>
        /// Nothing in this stub reads showLobbyGUI, so no lobby GUI is ever drawn, unlike Unity,
        /// which draws a simple one while it is set.
        /// </summary>
        public bool showLobbyGUI = true;
        int m_MaxPlayers = 4;
        /// <summary>
        /// This stub never reads the limit, so one connection may add more lobby players than it
        /// allows, unlike Unity, which enforces it when players are added.
        /// </summary>
        int m_MaxPlayersPerConnection = 1;
        int m_MinPlayers;
        NetworkLobbyPlayer m_LobbyPlayerPrefab;
        GameObject m_GamePlayerPrefab;
        string m_LobbyScene = "";
        string m_PlayScene = "";

        public NetworkLobbyPlayer[] lobbySlots;

        public int maxPlayers { get { return m_MaxPlayers; } set { m_MaxPlayers = value; } }
        public int maxPlayersPerConnection { get { return m_MaxPlayersPerConnection; } set { m_MaxPlayersPerConnection = value; } }
        public int minPlayers { get { return m_MinPlayers; } set { m_MinPlayers = value; } }
        public NetworkLobbyPlayer lobbyPlayerPrefab { get { return m_LobbyPlayerPrefab; } set { m_LobbyPlayerPrefab = value; } }
        public GameObject gamePlayerPrefab { get { return m_GamePlayerPrefab; } set { m_GamePlayerPrefab = value; } }
        public string lobbyScene { get { return m_LobbyScene; } set { m_LobbyScene = value; } }
        public string playScene { get { return m_PlayScene; } set { m_PlayScene = value; } }

        bool InPlayScene => !string.IsNullOrEmpty(networkSceneName) && networkSceneName != m_LobbyScene;

        // ---- NetworkManager callbacks ----

        public override void OnStartServer()
        {
            if (lobbySlots == null || lobbySlots.Length != m_MaxPlayers)
                lobbySlots = new NetworkLobbyPlayer[m_MaxPlayers];
            else
                for (int i = 0; i < lobbySlots.Length; i++) lobbySlots[i] = null;
            OnLobbyStartServer();
        }

        public override void OnStartHost() { OnLobbyStartHost(); }
        public override void OnStopHost() { OnLobbyStopHost(); }
        public override void OnStartClient(NetworkClient lobbyClient) { OnLobbyStartClient(lobbyClient); }
        public override void OnStopClient() { OnLobbyStopClient(); }
        public override void OnServerConnect(NetworkConnection conn) { OnLobbyServerConnect(conn); }
        public override void OnClientConnect(NetworkConnection conn)
        {
            OnLobbyClientConnect(conn);
            base.OnClientConnect(conn);
        }

        /// <summary>In the lobby: makes a lobby player (OnLobbyServerCreateLobbyPlayer, else lobbyPlayerPrefab) in the
        /// first free slot, keeps it across scene loads and adds it for the connection.</summary>
        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (InPlayScene) return;
            if (lobbySlots == null) lobbySlots = new NetworkLobbyPlayer[m_MaxPlayers];
            int slot = -1;
            for (int i = 0; i < lobbySlots.Length; i++)
                if (lobbySlots[i] == null) { slot = i; break; }
            if (slot < 0)
            {
                Debug.LogWarning("NetworkLobbyManager: no free lobby slot");
                return;
            }

            GameObject lobbyObject = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
            if (lobbyObject == null)
            {
                if (m_LobbyPlayerPrefab == null)
                {
                    Debug.LogWarning("NetworkLobbyManager: the lobbyPlayerPrefab is empty");
                    return;
                }
                lobbyObject = Instantiate(m_LobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
            }
            NetworkLobbyPlayer lobbyPlayer = lobbyObject.GetComponent<NetworkLobbyPlayer>();
            if (lobbyPlayer == null)
            {
                Debug.LogWarning("NetworkLobbyManager: the lobby player has no NetworkLobbyPlayer");
                return;
            }
            lobbyPlayer.slot = (byte)slot;
            lobbyPlayer.readyToBegin = false;
            lobbySlots[slot] = lobbyPlayer;
            DontDestroyOnLoad(lobbyObject);
            NetworkServer.AddPlayerForConnection(conn, lobbyObject, playerControllerId);
            lobbyPlayer.OnClientEnterLobby();
        }

        /// <summary>In the play scene: per lobby player, a game player (OnLobbyServerCreateGamePlayer, else
        /// gamePlayerPrefab at the origin), OnLobbyServerSceneLoadedForPlayer(lobbyPlayer, gamePlayer), and when that
        /// returns true NetworkServer.ReplacePlayerForConnection; then OnLobbyServerSceneChanged.</summary>
        public override void OnServerSceneChanged(string sceneName)
        {
            // This stub makes game players for every filled slot at once when the scene changes,
            // unlike Unity, which makes each one as its client reports ready in the new scene.
            if (sceneName != m_LobbyScene && lobbySlots != null)
            {
                foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots)
                {
                    if (lobbyPlayer == null) continue;
                    NetworkConnection conn = lobbyPlayer.connectionToClient ?? NetworkServer.localConnection;
                    short controllerId = lobbyPlayer.playerControllerId >= 0 ? lobbyPlayer.playerControllerId : (short)0;
                    GameObject gamePlayer = OnLobbyServerCreateGamePlayer(conn, controllerId);
                    if (gamePlayer == null)
                    {
                        if (m_GamePlayerPrefab == null)
                        {
                            Debug.LogWarning("NetworkLobbyManager: the gamePlayerPrefab is empty");
                            continue;
                        }
                        gamePlayer = Instantiate(m_GamePlayerPrefab, Vector3.zero, Quaternion.identity);
                    }
                    if (!OnLobbyServerSceneLoadedForPlayer(lobbyPlayer.gameObject, gamePlayer))
                        continue;
                    NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, controllerId);
                }
            }
            OnLobbyServerSceneChanged(sceneName);
        }

        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            OnLobbyClientSceneChanged(conn);
            base.OnClientSceneChanged(conn);
        }

        // ---- starting the game ----

        /// <summary>When every lobby player is ready (and at least minPlayers are there), OnLobbyServerPlayersReady.</summary>
        public void CheckReadyToBegin()
        {
            if (InPlayScene || lobbySlots == null) return;
            int count = 0;
            foreach (NetworkLobbyPlayer p in lobbySlots)
            {
                if (p == null) continue;
                count++;
                if (!p.readyToBegin) return;
            }
            if (count == 0 || (m_MinPlayers > 0 && count < m_MinPlayers)) return;
            OnLobbyServerPlayersReady();
        }

        /// <summary>Back to the lobby scene; the lobby players stay and are no longer ready.</summary>
        public void ServerReturnToLobby()
        {
            if (!NetworkServer.active || string.IsNullOrEmpty(m_LobbyScene)) return;
            if (lobbySlots != null)
                foreach (NetworkLobbyPlayer p in lobbySlots)
                    if (p != null) p.readyToBegin = false;
            ServerChangeScene(m_LobbyScene);
        }

        // ---- lobby callbacks ----

        public virtual void OnLobbyStartHost() { }
        public virtual void OnLobbyStopHost() { }
        public virtual void OnLobbyStartServer() { }
        public virtual void OnLobbyStartClient(NetworkClient lobbyClient) { }
        public virtual void OnLobbyStopClient() { }
        public virtual void OnLobbyServerConnect(NetworkConnection conn) { }
        public virtual void OnLobbyClientConnect(NetworkConnection conn) { }
        public virtual void OnLobbyClientSceneChanged(NetworkConnection conn) { }
        public virtual void OnLobbyServerSceneChanged(string sceneName) { }

        public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) => null;
        public virtual GameObject OnLobbyServerCreateGamePlayer(NetworkConnection conn, short playerControllerId) => null;

        /// <summary>Default: true (go on and make gamePlayer the connection's player).</summary>
        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) => true;

        /// <summary>Default: ServerChangeScene(playScene).</summary>
        public virtual void OnLobbyServerPlayersReady()
        {
            ServerChangeScene(m_PlayScene);
        }
    }
}
