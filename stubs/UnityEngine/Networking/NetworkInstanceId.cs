// Stand-in for Unity's UNet NetworkInstanceId (UnityEngine.Networking): the id a spawned object gets. Not Unity.
namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        readonly uint m_Value;

        public NetworkInstanceId(uint value) { m_Value = value; }

        public uint Value => m_Value;

        /// <summary>True for the id an unspawned object has (0).</summary>
        public bool IsEmpty() => m_Value == 0;

        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        internal static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId other && other.m_Value == m_Value;
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
    }
}
