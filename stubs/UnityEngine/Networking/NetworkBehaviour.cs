// Stand-in for Unity's UNet NetworkBehaviour (UnityEngine.Networking): host-only state read from the NetworkIdentity, SyncVar dirty bits. Not Unity.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        uint m_SyncVarDirtyBits;
        NetworkIdentity m_Identity;

        NetworkIdentity Identity
        {
            get
            {
                if (m_Identity == null || !ReferenceEquals(m_Identity.gameObject, gameObject))
                    m_Identity = gameObject == null ? null : gameObject.GetComponent<NetworkIdentity>();
                return m_Identity;
            }
        }

        public bool isServer => Identity != null && Identity.isServer;
        public bool isClient => Identity != null && Identity.isClient;
        public bool isLocalPlayer => Identity != null && Identity.isLocalPlayer;
        public bool hasAuthority => Identity != null && Identity.hasAuthority;
        public bool localPlayerAuthority => Identity != null && Identity.localPlayerAuthority;
        public NetworkInstanceId netId => Identity != null ? Identity.netId : NetworkInstanceId.Zero;
        public short playerControllerId => Identity != null ? Identity.playerControllerId : (short)-1;
        public NetworkConnection connectionToClient => Identity != null ? Identity.connectionToClient : null;
        public NetworkConnection connectionToServer => Identity != null ? Identity.connectionToServer : null;

        /// <summary>The dirty bits set by SetSyncVar/SetDirtyBit since the last ClearAllDirtyBits.</summary>
        public uint syncVarDirtyBits => m_SyncVarDirtyBits;

        /// <summary>Set by the generated SyncVar setters around a hook call so the hook's own setter does not call it again.</summary>
        public bool syncVarHookGuard { get; set; }

        /// <summary>Sets the field and, when the value changes, its dirty bit (as the UNet weaver's setters do).</summary>
        public void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (changed)
            {
                SetDirtyBit(dirtyBit);
                fieldValue = value;
            }
        }

        /// <summary>
        /// Sends a ClientRpc as the weaver's caller does: on a host the local client runs it in its next network
        /// update (once a frame, after Update), unless this object is gone by then; with no local client, at once.
        /// </summary>
        protected void SendRpcToLocalClient(System.Action rpc)
        {
            if (!NetworkServer.active || !NetworkServer.localClientActive)
            {
                rpc();
                return;
            }
            NetworkClient.PostToLocalClient(() => { if (this != null) rpc(); });
        }

        public void SetDirtyBit(uint dirtyBit) { m_SyncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { m_SyncVarDirtyBits = 0; }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
                writer.WritePackedUInt32(0);
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState)
                reader.ReadPackedUInt32();
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
        public virtual void OnNetworkDestroy() { }
    }
}
