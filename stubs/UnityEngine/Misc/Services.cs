// Stand-in for Unity Ads (UnityEngine.Advertisements), Unity Analytics (UnityEngine.Analytics) and the Standard Assets' CrossPlatformInput: no service; ads never show, analytics only log. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported => false;
        public static bool isInitialized => false;
        public static bool isShowing => false;

        public static void Initialize(string gameId) { }
        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady() => false;
        public static bool IsReady(string placementId) => false;

        /// <summary>No ad service: does nothing.</summary>
        public static void Show() { }
        public static void Show(string placementId) { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        /// <summary>Logs the event name (no service).</summary>
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("Analytics.CustomEvent: " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = "";
            if (eventData != null)
                foreach (var kv in eventData)
                    data += (data.Length == 0 ? "" : ", ") + kv.Key + "=" + kv.Value;
            Debug.Log("Analytics.CustomEvent: " + customEventName + (data.Length > 0 ? " {" + data + "}" : ""));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Placeholder: the scripts only name the namespace.</summary>
    public static class CrossPlatformInputManager
    {
    }
}
