// Stand-in for Unity's matchmaking service client NetworkMatch (UnityEngine.Networking.Match): answers from an in-process list. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Networking.Match
{
    public delegate void BasicResponseDelegate(bool success, string extendedInfo);
    public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

    public class NetworkMatch : MonoBehaviour
    {
        /// <summary>The matches the "service" knows. Empty unless a test (or host) adds one; Engine.Reset empties it.</summary>
        public static List<MatchInfoSnapshot> Listed = new List<MatchInfoSnapshot>();

        /// <summary>Calls the callback at once with (true, "", the page of listed matches whose name contains
        /// matchNameFilter, ignoring case; private ones left out when asked).</summary>
        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter,
            bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain,
            DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            var found = new List<MatchInfoSnapshot>();
            foreach (MatchInfoSnapshot m in Listed)
            {
                if (m == null) continue;
                if (filterOutPrivateMatchesFromResults && m.isPrivate) continue;
                if (!string.IsNullOrEmpty(matchNameFilter) &&
                    (m.name ?? "").IndexOf(matchNameFilter, System.StringComparison.OrdinalIgnoreCase) < 0) continue;
                found.Add(m);
            }
            int size = resultPageSize > 0 ? resultPageSize : found.Count;
            int start = startPageNumber > 0 ? startPageNumber * size : 0;
            var page = new List<MatchInfoSnapshot>();
            for (int i = start; i < found.Count && page.Count < size; i++)
                page.Add(found[i]);
            if (callback != null)
                callback(true, "", page);
            return null;
        }
    }
}
