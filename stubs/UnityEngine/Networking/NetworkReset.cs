// Stand-in glue for the UNet stand-in (UnityEngine.Networking): Engine.Reset clears all server, client and matchmaking state. Not Unity.
using System.Runtime.CompilerServices;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    internal static class NetworkReset
    {
        [ModuleInitializer]
        internal static void Init()
        {
            Engine.OnReset += ResetAll;
        }

        static void ResetAll()
        {
            NetworkServer.Reset();
            NetworkClient.allClients.Clear();
            NetworkManager.ResetStatics();
            NetworkTransport.Reset();
            NetworkMatch.Listed.Clear();
        }
    }
}
