// Stand-in for Unity's UNet NetworkClient (UnityEngine.Networking): the host's local client, or a client that never connects (no transport). Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();

        public static List<NetworkClient> allClients => s_Clients;
        public static bool active => s_Clients.Count > 0;

        internal bool isLocalClient;
        bool m_Connected;

        public NetworkConnection connection { get; internal set; }
        public string serverIp { get; internal set; } = "";
        public int serverPort { get; internal set; }
        public bool isConnected => m_Connected && (!isLocalClient || NetworkServer.localClientActive);

        public NetworkClient()
        {
            s_Clients.Add(this);
        }

        internal static NetworkClient CreateLocal()
        {
            var c = new NetworkClient { isLocalClient = true, m_Connected = true, connection = NetworkServer.localConnection };
            c.serverIp = "localServer";
            return c;
        }

        public void Disconnect()
        {
            m_Connected = false;
            if (isLocalClient) NetworkServer.StopLocalClient();
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
        }

        public static void ShutdownAll()
        {
            foreach (NetworkClient c in s_Clients.ToArray())
                c.Shutdown();
            s_Clients.Clear();
        }
    }
}
