// Stand-in for Unity's UNet NetworkReader (UnityEngine.Networking): reads what NetworkWriter wrote. Not Unity.
using System.IO;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        readonly MemoryStream m_Stream;
        readonly BinaryReader m_Reader;

        public NetworkReader() : this(new byte[0]) { }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public NetworkReader(byte[] buffer)
        {
            m_Stream = new MemoryStream(buffer ?? new byte[0], false);
            m_Reader = new BinaryReader(m_Stream);
        }

        public uint Position => (uint)m_Stream.Position;
        public int Length => (int)m_Stream.Length;
        public void SeekZero() { m_Stream.Position = 0; }

        public bool ReadBoolean() => m_Reader.ReadBoolean();
        public byte ReadByte() => m_Reader.ReadByte();
        public sbyte ReadSByte() => m_Reader.ReadSByte();
        public short ReadInt16() => m_Reader.ReadInt16();
        public ushort ReadUInt16() => m_Reader.ReadUInt16();
        public int ReadInt32() => m_Reader.ReadInt32();
        public uint ReadUInt32() => m_Reader.ReadUInt32();
        public long ReadInt64() => m_Reader.ReadInt64();
        public ulong ReadUInt64() => m_Reader.ReadUInt64();
        public float ReadSingle() => m_Reader.ReadSingle();
        public double ReadDouble() => m_Reader.ReadDouble();
        /// <summary>
        /// This reads BinaryReader's 7-bit length prefix and UTF-8, which match this stub's writer
        /// but not UNet's ushort length prefix.
        /// </summary>
        public string ReadString() => m_Reader.ReadString();
        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        public Color ReadColor() => new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }

        public byte[] ReadBytesAndSize()
        {
            uint n = ReadPackedUInt32();
            return n == 0 ? new byte[0] : m_Reader.ReadBytes((int)n);
        }

        public uint ReadPackedUInt32() => (uint)ReadPackedUInt64();

        /// <summary>
        /// For the bytes 0xAC 0x02 this gives 0x2C | (2 &lt;&lt; 7) = 300. UNet packs integers in
        /// another layout, so packed values written by real UNet do not read back here.
        /// </summary>
        public ulong ReadPackedUInt64()
        {
            ulong value = 0;
            int shift = 0;
            while (true)
            {
                byte b = m_Reader.ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
                shift += 7;
            }
        }
    }
}
