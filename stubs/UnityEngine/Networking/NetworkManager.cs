// Stand-in for Unity's UNet NetworkManager (UnityEngine.Networking): host only, in one process, no transport. Not Unity.
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        static NetworkManager s_Singleton;
        // Managers alive when Shutdown() ran: the lazy lookup below no longer picks them.
        static readonly HashSet<int> s_Retired = new HashSet<int>();

        /// <summary>The scene the server last changed to with ServerChangeScene ("" when none).</summary>
        public static string networkSceneName { get; private set; } = "";

        /// <summary>Set in Awake; also set by StartHost/StartServer/StartClient/StartMatchMaker. While unset
        /// (a subclass's own Awake hides the base one) it is the first live NetworkManager that Shutdown()
        /// has not retired.</summary>
        public static NetworkManager singleton
        {
            get
            {
                if (s_Singleton == null)
                {
                    s_Singleton = null;
                    foreach (NetworkManager m in Object.FindObjectsOfType<NetworkManager>())
                    {
                        if (m != null && !s_Retired.Contains(m.GetInstanceID()))
                        {
                            s_Singleton = m;
                            break;
                        }
                    }
                }
                return s_Singleton;
            }
        }

        // ---- inspector values ----
        GameObject m_PlayerPrefab;
        string m_NetworkAddress = "localhost";
        int m_NetworkPort = 7777;
        bool m_DontDestroyOnLoad = true;
        bool m_AutoCreatePlayer = true;
        string m_OfflineScene = "";
        string m_OnlineScene = "";
        int m_MaxConnections = 4;
        string m_MatchName = "default";
        uint m_MatchSize = 4;

        public GameObject playerPrefab { get { return m_PlayerPrefab; } set { m_PlayerPrefab = value; } }
        public string networkAddress { get { return m_NetworkAddress; } set { m_NetworkAddress = value; } }
        public int networkPort { get { return m_NetworkPort; } set { m_NetworkPort = value; } }
        public bool dontDestroyOnLoad { get { return m_DontDestroyOnLoad; } set { m_DontDestroyOnLoad = value; } }
        public bool autoCreatePlayer { get { return m_AutoCreatePlayer; } set { m_AutoCreatePlayer = value; } }
        /// <summary>Loaded when the host or client stops ("" = stay).</summary>
        public string offlineScene { get { return m_OfflineScene; } set { m_OfflineScene = value; } }
        /// <summary>Loaded by the server when it starts ("" = stay in the current scene).</summary>
        public string onlineScene { get { return m_OnlineScene; } set { m_OnlineScene = value; } }
        public int maxConnections { get { return m_MaxConnections; } set { m_MaxConnections = value; } }
        public string matchName { get { return m_MatchName; } set { m_MatchName = value; } }
        public uint matchSize { get { return m_MatchSize; } set { m_MatchSize = value; } }

        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches;
        public NetworkClient client;
        public bool isNetworkActive;

        bool m_PendingSceneChange;
        bool m_OfflineLoadRequested;

        // Unity message. A subclass that declares its own Awake hides this one (as in Unity); the
        // singleton is then found lazily or set by the Start* calls.
        void Awake()
        {
            // A second manager does not take over (nor destroy itself); a Start* call on it does take over.
            if (s_Singleton != null && s_Singleton != this)
                return;
            InitializeSingleton();
        }

        void InitializeSingleton()
        {
            s_Singleton = this;
            s_Retired.Remove(GetInstanceID());
            if (m_DontDestroyOnLoad && gameObject != null && !Engine.IsAsset(gameObject))
                DontDestroyOnLoad(gameObject);
        }

        // ---- starting ----

        public bool StartServer()
        {
            InitializeSingleton();
            NetworkServer.StartServer();
            isNetworkActive = true;
            OnStartServer();
            SpawnOrChangeScene();
            return true;
        }

        /// <summary>Server and local client on; spawns the scene's NetworkIdentity objects (or loads onlineScene);
        /// OnStartServer, OnStartHost, OnStartClient, OnServerConnect, OnClientConnect, whose default calls
        /// OnServerAddPlayer(conn, 0) when autoCreatePlayer (after the onlineScene load when one is set).</summary>
        public virtual NetworkClient StartHost()
        {
            InitializeSingleton();
            foreach (NetworkClient c in NetworkClient.allClients.ToArray())
                if (c.isLocalClient) c.Shutdown();
            NetworkServer.StartServer();
            NetworkServer.StartLocalClient();
            client = NetworkClient.CreateLocal();
            isNetworkActive = true;

            OnStartServer();
            SpawnOrChangeScene();
            OnStartHost();
            OnStartClient(client);
            OnServerConnect(client.connection);
            OnClientConnect(client.connection);
            return client;
        }

        /// <summary>No transport here: the client keeps networkAddress/networkPort, logs that it cannot reach
        /// them, and is disconnected at once (OnStartClient, then OnClientDisconnect, whose default stops it).</summary>
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            var c = new NetworkClient();
            c.serverIp = networkAddress;
            c.serverPort = networkPort;
            c.connection = new NetworkConnection(1, networkAddress);
            client = c;
            isNetworkActive = true;
            OnStartClient(c);
            Debug.Log("NetworkClient: cannot reach " + networkAddress + ":" + networkPort + " (no network transport in this build)");
            c.connection.lastError = 6; // Timeout
            c.Disconnect();
            OnClientDisconnect(c.connection);
            return c;
        }

        public void StartMatchMaker()
        {
            InitializeSingleton();
            if (matchMaker == null)
                matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null)
                Destroy(matchMaker);
            matchMaker = null;
            matchInfo = null;
            matches = null;
        }

        void SpawnOrChangeScene()
        {
            if (!string.IsNullOrEmpty(m_OnlineScene) && m_OnlineScene != m_OfflineScene && m_OnlineScene != networkSceneName)
                ServerChangeScene(m_OnlineScene);
            else
                NetworkServer.SpawnObjects();
        }

        // ---- stopping ----

        /// <summary>OnStopHost, then StopServer (OnStopServer; the server stops) and StopClient (OnStopClient; the local
        /// client stops and the spawned objects that were not scene objects are destroyed).</summary>
        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            StopMatchMaker();
            isNetworkActive = false;
            networkSceneName = "";
            m_PendingSceneChange = false;
            if (!string.IsNullOrEmpty(m_OfflineScene))
            {
                m_OfflineLoadRequested = true;
                SceneManager.LoadScene(m_OfflineScene);
            }
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                bool local = client.isLocalClient;
                client.Shutdown();
                client = null;
                if (local) NetworkServer.DestroyClientObjects();
            }
            else if (!NetworkServer.active)
            {
                NetworkServer.StopLocalClient();
            }
            StopMatchMaker();
            isNetworkActive = NetworkServer.active;
            if (!string.IsNullOrEmpty(m_OfflineScene) && !m_OfflineLoadRequested)
                SceneManager.LoadScene(m_OfflineScene);
            m_OfflineLoadRequested = false;
        }

        /// <summary>Forgets the singleton (the managers alive now are not picked again by the lazy lookup).
        /// Servers and clients keep their state, as in Unity.</summary>
        public static void Shutdown()
        {
            if (singleton == null) return;
            foreach (NetworkManager m in Object.FindObjectsOfType<NetworkManager>())
                s_Retired.Add(m.GetInstanceID());
            s_Retired.Add(s_Singleton.GetInstanceID());
            s_Singleton = null;
        }

        internal static void ResetStatics()
        {
            s_Singleton = null;
            s_Retired.Clear();
            networkSceneName = "";
        }

        // ---- scene changes ----

        /// <summary>Loads the scene at the end of the frame; once loaded (OnLevelWasLoaded on this surviving
        /// object) the server spawns the new scene's NetworkIdentity objects, then OnServerSceneChanged and
        /// OnClientSceneChanged run.</summary>
        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogWarning("NetworkManager.ServerChangeScene: empty scene name");
                return;
            }
            networkSceneName = newSceneName;
            if (NetworkServer.localClientActive)
                NetworkServer.localConnection.isReady = false;
            m_PendingSceneChange = true;
            NetworkSceneWatcher watcher = gameObject.GetComponent<NetworkSceneWatcher>();
            if (watcher == null)
                watcher = gameObject.AddComponent<NetworkSceneWatcher>();
            watcher.manager = this;
            SceneManager.LoadScene(newSceneName);
        }

        internal void FinishLoadScene()
        {
            if (!m_PendingSceneChange) return;
            m_PendingSceneChange = false;
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
                OnServerSceneChanged(networkSceneName);
            }
            if (NetworkServer.localClientActive)
            {
                NetworkServer.localConnection.isReady = true;
                OnClientSceneChanged(NetworkServer.localConnection);
            }
        }

        internal void AddLocalPlayer(NetworkConnection conn)
        {
            if (!m_AutoCreatePlayer || !NetworkServer.active) return;
            if (conn.GetPlayer(0) != null && conn.GetPlayer(0).gameObject != null) return;
            OnServerAddPlayer(conn, 0);
        }

        // ---- callbacks ----

        public virtual void OnStartServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopHost() { }
        public virtual void OnStopClient() { }

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnServerReady(NetworkConnection conn) { conn.isReady = true; }
        public virtual void OnServerSceneChanged(string sceneName) { }

        /// <summary>Default: instantiates playerPrefab at the origin and adds it with NetworkServer.AddPlayerForConnection.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (m_PlayerPrefab == null)
            {
                Debug.LogWarning("NetworkManager: the playerPrefab is empty");
                return;
            }
            GameObject player = Instantiate(m_PlayerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        /// <summary>Default: ready, and the local player is added (OnServerAddPlayer(conn, 0)) unless a scene change is pending.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (m_PendingSceneChange) return;
            conn.isReady = true;
            AddLocalPlayer(conn);
        }

        /// <summary>Default: StopClient().</summary>
        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }

        /// <summary>Default: ready, and the local player is added when the connection has none.</summary>
        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            conn.isReady = true;
            AddLocalPlayer(conn);
        }
    }

    /// <summary>Rides on the NetworkManager's object across a scene load to tell it the load finished.</summary>
    internal sealed class NetworkSceneWatcher : MonoBehaviour
    {
        internal NetworkManager manager;

        void OnLevelWasLoaded(int level)
        {
            if (manager != null)
                manager.FinishLoadScene();
        }
    }
}
