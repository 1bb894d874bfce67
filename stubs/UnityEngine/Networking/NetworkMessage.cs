// Stand-in for Unity's UNet NetworkMessage, MessageBase and the NetworkSystem messages: plain holders; nothing is sent. Not Unity.
namespace UnityEngine.Networking
{
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            // A null reader leaves the message at its defaults in this stub, while Unity calls
            // Deserialize whatever the reader is.
            if (reader != null) msg.Deserialize(reader);
            return msg;
        }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    public class IntegerMessage : MessageBase
    {
        public int value;

        public IntegerMessage() { }
        public IntegerMessage(int v) { value = v; }

        public override void Deserialize(NetworkReader reader) { value = (int)reader.ReadPackedUInt32(); }
        public override void Serialize(NetworkWriter writer) { writer.WritePackedUInt32((uint)value); }
    }

    public class EmptyMessage : MessageBase { }

    public class StringMessage : MessageBase
    {
        public string value;

        public StringMessage() { }
        public StringMessage(string v) { value = v; }

        public override void Deserialize(NetworkReader reader) { value = reader.ReadString(); }
        public override void Serialize(NetworkWriter writer) { writer.Write(value); }
    }
}
