// Stand-in for Unity's UNet NetworkConnection and PlayerController (UnityEngine.Networking): the host's one local connection. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady;
        /// <summary>
        /// Every connection here reports the server's local-client flag, unlike Unity, where each
        /// connection tracks its own link.
        /// </summary>
        public bool isConnected => NetworkServer.localClientActive;
        public short lastError;

        readonly List<PlayerController> m_PlayerControllers = new List<PlayerController>();
        public List<PlayerController> playerControllers => m_PlayerControllers;

        public NetworkConnection() : this(0, "localClient") { }

        public NetworkConnection(int id, string address)
        {
            connectionId = id;
            this.address = address;
        }

        internal PlayerController GetPlayer(short playerControllerId)
        {
            foreach (PlayerController pc in m_PlayerControllers)
                if (pc.playerControllerId == playerControllerId) return pc;
            return null;
        }

        internal void SetPlayer(short playerControllerId, NetworkIdentity identity)
        {
            PlayerController pc = GetPlayer(playerControllerId);
            if (pc == null)
            {
                pc = new PlayerController();
                m_PlayerControllers.Add(pc);
            }
            pc.playerControllerId = playerControllerId;
            pc.unetView = identity;
            pc.gameObject = identity.gameObject;
        }

        /// <summary>
        /// This only clears isReady here; Unity's Disconnect also closes the transport link.
        /// </summary>
        public void Disconnect() { isReady = false; }

        public override string ToString() => "connectionId: " + connectionId + " address: " + address;
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public bool IsValid => playerControllerId != -1;
    }
}
