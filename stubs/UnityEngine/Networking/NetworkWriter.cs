// Stand-in for Unity's UNet NetworkWriter (UnityEngine.Networking): a MemoryStream-backed little-endian writer. Not Unity.
using System.IO;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream m_Stream;
        readonly BinaryWriter m_Writer;

        public NetworkWriter()
        {
            m_Stream = new MemoryStream();
            m_Writer = new BinaryWriter(m_Stream);
        }

        public NetworkWriter(byte[] buffer) : this()
        {
            m_Writer.Write(buffer);
            m_Stream.Position = 0;
        }

        public short Position => (short)m_Stream.Position;

        public byte[] ToArray() { m_Writer.Flush(); return m_Stream.ToArray(); }
        public byte[] AsArray() => ToArray();
        public void SeekZero() { m_Stream.Position = 0; }

        public void Write(bool value) => m_Writer.Write(value);
        public void Write(byte value) => m_Writer.Write(value);
        public void Write(sbyte value) => m_Writer.Write(value);
        public void Write(short value) => m_Writer.Write(value);
        public void Write(ushort value) => m_Writer.Write(value);
        public void Write(int value) => m_Writer.Write(value);
        public void Write(uint value) => m_Writer.Write(value);
        public void Write(long value) => m_Writer.Write(value);
        public void Write(ulong value) => m_Writer.Write(value);
        public void Write(float value) => m_Writer.Write(value);
        public void Write(double value) => m_Writer.Write(value);
        /// <summary>
        /// Strings get BinaryWriter's 7-bit length prefix and UTF-8, unlike UNet's ushort length
        /// prefix.
        /// </summary>
        public void Write(string value) => m_Writer.Write(value ?? "");
        public void Write(Vector2 value) { Write(value.x); Write(value.y); }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);
        public void Write(MessageBase msg) => msg.Serialize(this);

        public void WriteBytesFull(byte[] buffer)
        {
            if (buffer == null) { WritePackedUInt32(0); return; }
            WritePackedUInt32((uint)buffer.Length);
            m_Writer.Write(buffer);
        }

        /// <summary>Variable-length unsigned int: 7 bits a byte, high bit set while more bytes follow.</summary>
        public void WritePackedUInt32(uint value) => WritePackedUInt64(value);

        /// <summary>
        /// For 300 this writes 0xAC then 0x02, the low 7 bits first. UNet packs integers in another
        /// layout, so these bytes differ from Unity's.
        /// </summary>
        public void WritePackedUInt64(ulong value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                if (value != 0) b |= 0x80;
                m_Writer.Write(b);
            } while (value != 0);
        }
    }
}
