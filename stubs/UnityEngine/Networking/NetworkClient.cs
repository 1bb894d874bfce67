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

        // The host's local client gets what the server sends it (ClientRpc calls) through a queue that it
        // reads in its network update, once a frame after Update and before LateUpdate.
        static readonly List<System.Action> s_LocalMessages = new List<System.Action>();

        internal static void PostToLocalClient(System.Action message) { s_LocalMessages.Add(message); }

        internal static void UpdateLocalClient()
        {
            System.Action[] batch = s_LocalMessages.ToArray();
            s_LocalMessages.Clear();
            foreach (System.Action message in batch)
            {
                try { message(); }
                catch (System.Exception e) { Engine.ReportException("NetworkClient.UpdateLocalClient", e); }
            }
        }

        internal static void ClearLocalMessages() { s_LocalMessages.Clear(); }

        public static void ShutdownAll()
        {
            foreach (NetworkClient c in s_Clients.ToArray())
                c.Shutdown();
            s_Clients.Clear();
        }
    }
}
