// Stand-in for Unity's matchmaking data MatchInfoSnapshot and MatchInfo (UnityEngine.Networking.Match): plain holders. Not Unity.
namespace UnityEngine.Networking.Match
{
    public class MatchInfoSnapshot
    {
        static ulong s_NextId = 1;

        public ulong networkId;
        public ulong hostNodeId;
        public string name = "";
        public int averageEloScore;
        public int maxSize = 2;
        public int currentSize = 1;
        public bool isPrivate;

        /// <summary>
        /// Ids here come from a process-wide counter, not from Unity's matchmaking service.
        /// </summary>
        public MatchInfoSnapshot() { networkId = s_NextId++; }
        public MatchInfoSnapshot(string name) : this() { this.name = name ?? ""; }
    }

    public class MatchInfo
    {
        public string address = "";
        public int port;
        public ulong networkId;
        public ulong nodeId;
        public bool usingRelay;
    }
}
