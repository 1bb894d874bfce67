// Stand-in for Unity's UNet NetworkTransport and the legacy UnityEngine.Network: no transport exists; calls only record state. Not Unity.
namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        public static bool IsStarted { get; private set; }

        public static void Init() { IsStarted = true; }
        public static void Shutdown() { IsStarted = false; }

        internal static void Reset() { IsStarted = false; }
    }
}

namespace UnityEngine
{
    public static class Network
    {
        /// <summary>The legacy networking has no connections here: nothing to close.</summary>
        public static void Disconnect() { }
        public static void Disconnect(int timeout) { }
    }
}
