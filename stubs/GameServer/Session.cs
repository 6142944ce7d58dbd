// Stand-in for the game server's connection handling: one client link (gateway, game or fight) with its framing.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using ProtoBuf;

namespace GameServer
{
    public enum LinkType { Gateway, Game, Fight }

    /// <summary>
    /// One client connection. Wire format (all integers big-endian):
    /// every packet is [uint32 length of the rest][byte stream type][...].
    /// The first packet each way is the unencrypted DH exchange: [9][1 = RequestDH][uint64 public key].
    /// After it, stream type 1 means the rest is RC4-encrypted with a fresh keystream per packet.
    /// Client to server: [int16 message id][int16 request serial][protobuf body].
    /// Server to client: [int16 header id]{[int16 n = 2 + body length][int16 message id][body]}*,
    /// where the header id is the serial of the request answered, or 0 for a push.
    /// </summary>
    public sealed class Session
    {
        public const byte RequestDH = 1;
        public const byte EncryptStream = 1;
        public const int MaxBody = short.MaxValue - 2;

        public readonly Server Server;
        public readonly LinkType Link;
        /// <summary>The user logged in on this link, or null.</summary>
        public User User;
        /// <summary>Free slot for per-link state that handlers keep (e.g. the fight this link plays in).</summary>
        public object Tag;

        private readonly TcpClient mClient;
        private readonly NetworkStream mStream;
        private readonly object mSendLock = new object();
        private byte[] mKey;
        private volatile bool mOpen = true;

        internal Session(Server server, LinkType link, TcpClient client)
        {
            Server = server;
            Link = link;
            mClient = client;
            mClient.NoDelay = true;
            mStream = client.GetStream();
        }

        public bool IsOpen { get { return mOpen; } }

        /// <summary>Sends the message as one packet with header id 0 (a push).</summary>
        public void Push(short id, object message = null)
        {
            Send(0, id, message);
        }

        /// <summary>Sends one message as one packet under the given header id.</summary>
        public void Send(short header, short id, object message)
        {
            Send(header, new List<KeyValuePair<short, byte[]>> { new KeyValuePair<short, byte[]>(id, Encode(message)) });
        }

        /// <summary>Sends the blocks (message id, body) as one packet under the given header id.</summary>
        public void Send(short header, IList<KeyValuePair<short, byte[]>> blocks)
        {
            MemoryStream plain = new MemoryStream();
            WriteInt16(plain, header);
            foreach (KeyValuePair<short, byte[]> block in blocks)
            {
                WriteInt16(plain, (short)(block.Value.Length + 2));
                WriteInt16(plain, block.Key);
                plain.Write(block.Value, 0, block.Value.Length);
            }
            byte[] packet = new byte[5 + plain.Length];
            BinaryPrimitives.WriteInt32BigEndian(packet, packet.Length - 4);
            packet[4] = EncryptStream;
            plain.ToArray().CopyTo(packet, 5);
            Rc4.Apply(mKey, packet, 5, packet.Length - 5);
            Write(packet);
        }

        public void Close()
        {
            mOpen = false;
            mClient.Close();
        }

        /// <summary>Encodes a message body: null is an empty body, anything else goes through protobuf-net.</summary>
        public static byte[] Encode(object message)
        {
            if (message == null)
                return new byte[0];
            MemoryStream stream = new MemoryStream();
            Serializer.NonGeneric.Serialize(stream, message);
            if (stream.Length > MaxBody)
                throw new InvalidOperationException("message body over " + MaxBody + " bytes: " + message.GetType().Name);
            return stream.ToArray();
        }

        internal void Run()
        {
            try
            {
                byte[] packet = ReadPacket();
                if (packet == null || packet.Length != 9 || packet[0] != RequestDH)
                    return;
                ulong clientPublic = BinaryPrimitives.ReadUInt64BigEndian(packet.AsSpan(1));
                ulong privateKey, publicKey;
                Dh64.KeyPair(out privateKey, out publicKey);
                mKey = Dh64.Rc4Key(Dh64.Secret(privateKey, clientPublic));
                byte[] reply = new byte[13];
                BinaryPrimitives.WriteInt32BigEndian(reply, 9);
                reply[4] = RequestDH;
                BinaryPrimitives.WriteUInt64BigEndian(reply.AsSpan(5), publicKey);
                Write(reply);

                while ((packet = ReadPacket()) != null)
                {
                    if (packet.Length < 5)
                        continue;
                    if (packet[0] == EncryptStream)
                        Rc4.Apply(mKey, packet, 1, packet.Length - 1);
                    short id = BinaryPrimitives.ReadInt16BigEndian(packet.AsSpan(1));
                    short serial = BinaryPrimitives.ReadInt16BigEndian(packet.AsSpan(3));
                    Server.Dispatch(new Request(this, id, serial, packet.AsSpan(5).ToArray()));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                Close();
                Server.Closed(this);
            }
        }

        private byte[] ReadPacket()
        {
            byte[] head = new byte[4];
            if (!ReadFully(head))
                return null;
            int length = BinaryPrimitives.ReadInt32BigEndian(head);
            byte[] body = new byte[Math.Max(length, 0)];
            return ReadFully(body) ? body : null;
        }

        private bool ReadFully(byte[] data)
        {
            for (int read = 0, n; read < data.Length; read += n)
            {
                n = mStream.Read(data, read, data.Length - read);
                if (n <= 0)
                    return false;
            }
            return true;
        }

        private void Write(byte[] packet)
        {
            lock (mSendLock)
            {
                try { mStream.Write(packet, 0, packet.Length); }
                catch (IOException) { mOpen = false; }
                catch (ObjectDisposedException) { mOpen = false; }
            }
        }

        private static void WriteInt16(Stream stream, short value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }

    /// <summary>
    /// One client request. Reply() adds message blocks to the answer, which goes out as one packet
    /// under the request's serial once the handler returns.
    /// </summary>
    public sealed class Request
    {
        public readonly Session Session;
        public readonly short Id;
        public readonly short Serial;
        public readonly byte[] Body;
        internal readonly List<KeyValuePair<short, byte[]>> Replies = new List<KeyValuePair<short, byte[]>>();

        public Request(Session session, short id, short serial, byte[] body)
        {
            Session = session;
            Id = id;
            Serial = serial;
            Body = body;
        }

        public Server Server { get { return Session.Server; } }

        public User User { get { return Session.User; } }

        public T Read<T>()
        {
            return Serializer.Deserialize<T>(new MemoryStream(Body));
        }

        public void Reply(short id, object message = null)
        {
            Replies.Add(new KeyValuePair<short, byte[]>(id, Session.Encode(message)));
        }

        /// <summary>Sends a reply block at once, before the pushes the handler makes next.</summary>
        public void ReplyNow(short id, object message = null)
        {
            Session.Send(Serial, id, message);
        }
    }
}
