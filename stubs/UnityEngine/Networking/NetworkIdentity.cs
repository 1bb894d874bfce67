// Stand-in for Unity's UNet NetworkIdentity (UnityEngine.Networking): an object's spawn state on the in-process host. Not Unity.
namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        // Spawn state. m_SpawnedFor holds the instance id the state belongs to, so a copy made by
        // Instantiate (which copies these fields) is not taken for a spawned object.
        uint m_NetId;
        int m_SpawnedFor;
        bool m_IsLocalPlayer;
        bool m_SceneObject;
        short m_PlayerControllerId = -1;
        NetworkConnection m_Connection;

        public bool serverOnly;
        public bool localPlayerAuthority;

        internal bool IsMine => m_NetId != 0 && m_SpawnedFor == GetInstanceID();

        /// <summary>True while this object is in the running server's table of spawned objects.</summary>
        internal bool IsSpawned => IsMine && NetworkServer.IsRegistered(this);

        public NetworkInstanceId netId => IsMine ? new NetworkInstanceId(m_NetId) : NetworkInstanceId.Zero;
        public bool isServer => IsSpawned && NetworkServer.active;
        public bool isClient => IsSpawned && NetworkServer.localClientActive;
        public bool isLocalPlayer => IsSpawned && m_IsLocalPlayer && NetworkServer.localClientActive;
        public bool hasAuthority => isServer;
        public short playerControllerId => IsMine && m_IsLocalPlayer ? m_PlayerControllerId : (short)-1;
        public NetworkConnection connectionToClient => IsSpawned ? m_Connection : null;
        public NetworkConnection connectionToServer => IsSpawned && NetworkServer.localClientActive ? m_Connection : null;

        internal bool IsSceneObject => IsMine && m_SceneObject;

        internal void MarkSpawned(uint id, bool sceneObject)
        {
            m_NetId = id;
            m_SceneObject = sceneObject;
            m_SpawnedFor = GetInstanceID();
            m_IsLocalPlayer = false;
            m_PlayerControllerId = -1;
            m_Connection = NetworkServer.localConnection;
        }

        internal void SetLocalPlayer(NetworkConnection conn, short controllerId, bool value)
        {
            m_IsLocalPlayer = value;
            m_PlayerControllerId = value ? controllerId : (short)-1;
            if (conn != null) m_Connection = conn;
        }

        internal NetworkBehaviour[] Behaviours() => gameObject.GetComponents<NetworkBehaviour>();

        // Unity message: a destroyed object leaves the server's table.
        void OnDestroy()
        {
            NetworkServer.Unregister(this);
        }
    }
}
