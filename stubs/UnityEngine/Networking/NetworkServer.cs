// Stand-in for Unity's UNet NetworkServer (UnityEngine.Networking): host only, in one process, no transport. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static readonly Dictionary<uint, NetworkIdentity> s_Objects = new Dictionary<uint, NetworkIdentity>();
        // What the host's local client has seen spawned (ClientScene's objects): StopClient destroys the non-scene ones.
        static readonly List<NetworkIdentity> s_ClientObjects = new List<NetworkIdentity>();
        static uint s_NextNetId = 1;
        static NetworkConnection s_LocalConnection;

        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }

        /// <summary>The host's own connection (the local client's connection on the server).</summary>
        public static NetworkConnection localConnection
        {
            get
            {
                if (s_LocalConnection == null) s_LocalConnection = new NetworkConnection(0, "localClient");
                return s_LocalConnection;
            }
        }

        public static List<NetworkConnection> connections
        {
            get
            {
                var list = new List<NetworkConnection>();
                if (active && localClientActive) list.Add(localConnection);
                return list;
            }
        }

        /// <summary>The spawned objects by id (live ones only).</summary>
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects
        {
            get
            {
                Purge();
                var d = new Dictionary<NetworkInstanceId, NetworkIdentity>();
                foreach (var kv in s_Objects) d[new NetworkInstanceId(kv.Key)] = kv.Value;
                return d;
            }
        }

        // ---- start / stop (called by NetworkManager) ----

        internal static void StartServer()
        {
            Purge();
            active = true;
        }

        internal static void StartLocalClient()
        {
            localClientActive = true;
            localConnection.isReady = true;
            foreach (NetworkIdentity identity in s_Objects.Values)
                if (!s_ClientObjects.Contains(identity)) s_ClientObjects.Add(identity);
        }

        /// <summary>The local client stopped (NetworkManager.StopClient): the spawned objects it saw that were
        /// not scene objects are destroyed, as ClientScene does in Unity.</summary>
        internal static void DestroyClientObjects()
        {
            foreach (NetworkIdentity identity in s_ClientObjects.ToArray())
                if (identity != null && identity.IsMine && !identity.IsSceneObject)
                    Object.Destroy(identity.gameObject);
            s_ClientObjects.Clear();
        }

        internal static void StopLocalClient()
        {
            localClientActive = false;
            if (s_LocalConnection != null)
            {
                s_LocalConnection.isReady = false;
                s_LocalConnection.playerControllers.Clear();
            }
        }

        /// <summary>Stops the server: nothing is spawned any more (objects stay in the scene).</summary>
        public static void Shutdown()
        {
            active = false;
            StopLocalClient();
            s_Objects.Clear();
        }

        /// <summary>Everything back to the state at program start (Engine.Reset).</summary>
        public static void Reset()
        {
            Shutdown();
            s_ClientObjects.Clear();
            s_NextNetId = 1;
            s_LocalConnection = null;
        }

        // ---- spawning ----

        /// <summary>Gives the object a fresh NetworkInstanceId (adding a NetworkIdentity if missing) and
        /// starts its NetworkBehaviours as server, and as client while the local client runs.</summary>
        public static void Spawn(GameObject obj) => Spawn(obj, false);

        static void Spawn(GameObject obj, bool sceneObject)
        {
            if (obj == null)
            {
                Debug.LogWarning("NetworkServer.Spawn: the object is null");
                return;
            }
            if (!active)
            {
                Debug.LogWarning("NetworkServer.Spawn(" + obj.name + "): the server is not active; the object is not spawned");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
                identity = obj.AddComponent<NetworkIdentity>();
            if (identity.IsSpawned)
                return;

            uint id = s_NextNetId++;
            identity.MarkSpawned(id, sceneObject);
            s_Objects[id] = identity;
            if (localClientActive) s_ClientObjects.Add(identity);

            foreach (NetworkBehaviour nb in identity.Behaviours())
                nb.OnStartServer();
            if (localClientActive)
                foreach (NetworkBehaviour nb in identity.Behaviours())
                    nb.OnStartClient();
        }

        /// <summary>Spawns every live scene object that carries a NetworkIdentity and is not spawned yet.</summary>
        public static bool SpawnObjects()
        {
            if (!active) return false;
            var found = new List<NetworkIdentity>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go == null || Engine.IsAsset(go)) continue;
                NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
                if (identity != null && !identity.IsSpawned) found.Add(identity);
            }
            foreach (NetworkIdentity identity in found)
                if (identity != null && !identity.IsSpawned)
                    Spawn(identity.gameObject, true);
            return true;
        }

        /// <summary>Spawns the object if needed and makes it the connection's player (isLocalPlayer on the host).</summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (player == null)
            {
                Debug.LogWarning("NetworkServer.AddPlayerForConnection: the player object is null");
                return false;
            }
            if (!active)
            {
                Debug.LogWarning("NetworkServer.AddPlayerForConnection(" + player.name + "): the server is not active");
                return false;
            }
            if (conn == null) conn = localConnection;
            Spawn(player);
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            if (identity == null || !identity.IsSpawned) return false;

            conn.SetPlayer(playerControllerId, identity);
            identity.SetLocalPlayer(conn, playerControllerId, true);
            if (localClientActive)
            {
                foreach (NetworkBehaviour nb in identity.Behaviours())
                    nb.OnStartAuthority();
                foreach (NetworkBehaviour nb in identity.Behaviours())
                    nb.OnStartLocalPlayer();
            }
            return true;
        }

        /// <summary>As AddPlayerForConnection; the connection's previous player with that id stops being the local player.</summary>
        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            if (conn == null) conn = localConnection;
            PlayerController old = conn.GetPlayer(playerControllerId);
            if (old != null && old.unetView != null && old.gameObject != player)
                old.unetView.SetLocalPlayer(null, playerControllerId, false);
            return AddPlayerForConnection(conn, player, playerControllerId);
        }

        /// <summary>Unspawns the object and destroys it (Object.Destroy).</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && identity.IsSpawned)
            {
                foreach (NetworkBehaviour nb in identity.Behaviours())
                    nb.OnNetworkDestroy();
                Unregister(identity);
            }
            Object.Destroy(obj);
        }

        /// <summary>Unspawns the object without destroying it.</summary>
        public static void UnSpawn(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null) Unregister(identity);
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            if (s_Objects.TryGetValue(netId.Value, out identity))
            {
                if (identity != null) return identity.gameObject;
                s_Objects.Remove(netId.Value);
            }
            return null;
        }

        // ---- table ----

        internal static bool IsRegistered(NetworkIdentity identity)
        {
            NetworkIdentity found;
            return s_Objects.TryGetValue(identity.netId.Value, out found) && ReferenceEquals(found, identity);
        }

        internal static void Unregister(NetworkIdentity identity)
        {
            if (ReferenceEquals(identity, null)) return;
            uint id = identity.netId.Value;
            NetworkIdentity found;
            if (id != 0 && s_Objects.TryGetValue(id, out found) && ReferenceEquals(found, identity))
                s_Objects.Remove(id);
        }

        static void Purge()
        {
            List<uint> dead = null;
            foreach (var kv in s_Objects)
                if (kv.Value == null) (dead ??= new List<uint>()).Add(kv.Key);
            if (dead != null)
                foreach (uint id in dead) s_Objects.Remove(id);
        }
    }
}
