// Stand-in for UNET's message layer (UnityEngine.Networking): NetworkWriter and NetworkReader over real bytes, with UNET's
// packed uint32, and the message types.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();

        public byte[] ToArray() { return stream.ToArray(); }

        public void Write(byte value) { stream.WriteByte(value); }
        public void Write(short value) { Bytes(BitConverter.GetBytes(value)); }
        public void Write(float value) { Bytes(BitConverter.GetBytes(value)); }
        public void Write(bool value) { Write((byte)(value ? 1 : 0)); }
        public void Write(string value)
        {
            byte[] text = Encoding.UTF8.GetBytes(value ?? "");
            Bytes(BitConverter.GetBytes((ushort)text.Length));
            Bytes(text);
        }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>One byte up to 240, then two, three, four or five bytes as the value grows.</summary>
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240) Write((byte)value);
            else if (value <= 2287) { Write((byte)((value - 240) / 256 + 241)); Write((byte)((value - 240) % 256)); }
            else if (value <= 67823) { Write((byte)249); Write((byte)((value - 2288) / 256)); Write((byte)((value - 2288) % 256)); }
            else if (value <= 16777215) { Write((byte)250); stream.Write(BitConverter.GetBytes(value), 0, 3); }
            else { Write((byte)251); Bytes(BitConverter.GetBytes(value)); }
        }

        void Bytes(byte[] data) { stream.Write(data, 0, data.Length); }
    }

    public class NetworkReader
    {
        readonly byte[] data;
        int position;

        public NetworkReader(byte[] buffer) { data = buffer; }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public byte ReadByte()
        {
            if (position >= data.Length) throw new IndexOutOfRangeException("NetworkReader: read past the end of the message");
            return data[position++];
        }
        public short ReadInt16() { return BitConverter.ToInt16(Take(2), 0); }
        public float ReadSingle() { return BitConverter.ToSingle(Take(4), 0); }
        public bool ReadBoolean() { return ReadByte() != 0; }
        public string ReadString() { return Encoding.UTF8.GetString(Take(BitConverter.ToUInt16(Take(2), 0))); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public uint ReadPackedUInt32()
        {
            uint a0 = ReadByte();
            if (a0 < 241) return a0;
            uint a1 = ReadByte();
            if (a0 <= 248) return 240 + 256 * (a0 - 241) + a1;
            uint a2 = ReadByte();
            if (a0 == 249) return 2288 + 256 * a1 + a2;
            uint a3 = ReadByte();
            if (a0 == 250) return a1 | a2 << 8 | a3 << 16;
            return a1 | a2 << 8 | a3 << 16 | (uint)ReadByte() << 24;
        }

        byte[] Take(int count)
        {
            var part = new byte[count];
            for (int i = 0; i < count; i++) part[i] = ReadByte();
            return part;
        }
    }

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }
        public virtual void Deserialize(NetworkReader reader) { }
    }

    public class MsgType
    {
        public const short Highest = 47;
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }

        /// <summary>Writes the message to bytes and hands it, read back, to the handler for its type.</summary>
        internal static bool Deliver(System.Collections.Generic.Dictionary<short, NetworkMessageDelegate> handlers, short msgType, MessageBase msg, NetworkConnection conn)
        {
            // Delivery is immediate: the handler reads the freshly written bytes and runs before
            // the sender's call returns, whereas UNET hands the bytes to the transport and handles
            // them on a later update. A type with no registered handler gives false here.
            if (!handlers.TryGetValue(msgType, out NetworkMessageDelegate handler)) return false;
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            handler(new NetworkMessage { msgType = msgType, conn = conn, reader = new NetworkReader(writer) });
            return true;
        }
    }
}
