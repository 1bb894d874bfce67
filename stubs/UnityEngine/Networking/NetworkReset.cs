// Stand-in glue for the UNet stand-in (UnityEngine.Networking): Engine.Reset clears all server, client and matchmaking state. Not Unity.
using System.Runtime.CompilerServices;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    internal static class NetworkReset
    {
#pragma warning disable CA2255 // a module initializer hooks the stand-in into Engine's events
        [ModuleInitializer]
        internal static void Init()
#pragma warning restore CA2255
        {
            Engine.OnReset += ResetAll;
            Engine.OnUpdate += dt => NetworkClient.UpdateLocalClient();
        }

        static void ResetAll()
        {
            NetworkServer.Reset();
            NetworkClient.allClients.Clear();
            NetworkClient.ClearLocalMessages();
            NetworkManager.ResetStatics();
            NetworkTransport.Reset();
            NetworkMatch.Listed.Clear();
        }
    }
}
