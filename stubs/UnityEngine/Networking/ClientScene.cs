// Stand-in for Unity's UNet ClientScene (UnityEngine.Networking): on the host the client sees the server's objects. Not Unity.
namespace UnityEngine.Networking
{
    public static class ClientScene
    {
        public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);
    }
}
