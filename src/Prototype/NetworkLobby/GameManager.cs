/*
 * Tracks whether a two-player match is running and keeps each player's Spawner in a static array
 * indexed by faction. AddPlayer fills slots on the server, and CheckReady sets the synced flag
 * once every filled slot reports setupComplete. OnSerialize and OnDeserialize carry the flag and
 * must keep the same field order.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class GameManager : NetworkBehaviour
    {
        protected static GameManager _instance;
        public static GameManager instance { get { return _instance; } }

        [SyncVar]
        public bool GameRunning = false;

        /// <summary>
        /// Static and indexed by faction, so only factions 0 and 1 fit.
        /// </summary>
        public static Spawner[] Players = new Spawner[2];
        // Stores each faction in it.

        private void UNetVersion()
        {
          // generated automatically
        }

        public bool NetworkGameRunning
        {
          get { return GameRunning; }
          // Writing through this setter rather than the field marks dirty bit 1, so the next
          // OnSerialize sends the new value.
          set { SetSyncVar(value, ref GameRunning, 1u); }
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
          bool dirtywrite = false;
          // A full write sends the bool with no mask, matching the initialState branch of
          // OnDeserialize.
          if (forceAll)
          {
            writer.Write(GameRunning);
            return true;
          }
          dirtywrite = false;
          if ((base.syncVarDirtyBits & 1u) != 0u)
          {
            if (!dirtywrite)
            {
              dirtywrite = true;
              writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            writer.Write(GameRunning);
          }
          // The mask is still written when our bit is clear, because OnDeserialize always reads
          // it; returning false means no change was sent.
          if (!dirtywrite)
          {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
          }
          return dirtywrite;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
          if (initialState)
          {
            GameRunning = reader.ReadBoolean();
            return;
          }
          // Example: a mask of 1 means a bool follows, while a mask of 0 means nothing else is
          // read.
          int dirtyBits = (int)reader.ReadPackedUInt32();
          if ((dirtyBits & 1) != 0)
          {
            GameRunning = reader.ReadBoolean();
          }
        }

        public void Awake()
        {
          _instance = this;
        }

        void Start()
        {
            for (int i = 0; i < Spawner.sSpawners.Count; i++)
            {
                if (Spawner.sSpawners[i] == null)
                    continue;
            }
        }

        public void CheckReady()
        {
            if (GameRunning)
            {
                return;
            }

            // Empty slots are skipped, so with both slots null ready stays true and the game is
            // marked running.
            bool ready = true;
            foreach (Spawner spawner in Players)
            {
                if (spawner == null)
                    continue;
                ready &= spawner.setupComplete;
            }

            if (ready)
            {
                NetworkGameRunning = true;
                foreach (Spawner spawner in Players)
                {
                    if (spawner == null)
                        continue;
                }
            }
        }

        [Server]
        public static void AddPlayer(Spawner spawner)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Prototype.NetworkLobby.GameManager::AddPlayer(Spawner)' called on client");
                return;
            }
            // A faction other than 0 or 1 throws, since Players holds two slots.
            Players[spawner.faction] = spawner;

            if (instance != null)
            {
            }
        }
    }
}
