using System;
using System.IO;

namespace TinyNet
{
    /// <summary>
    /// One packet over a MemoryStream, laid out from offset 0 as
    /// [int32 BE length of the rest][byte NetStreamType][int16 BE id][...]. A request's id is followed
    /// by its request serial (PacketReqid), which the server echoes as the reply's header id.
    /// While writing, size is the bytes written; while reading, the bytes left to read.
    /// </summary>
    public class Buffer
    {
        protected const int ByteOfLength = 4;

        private static short mReqId;

        protected MemoryStream mStream = new MemoryStream();
        protected BinaryWriter mWriter;
        protected BinaryReader mReader;
        protected bool mWriting;
        protected int mSize;

        /// <summary>The message id of a packet being sent.</summary>
        public short pid;

        public Buffer()
        {
            mWriter = new BinaryWriter(mStream);
            mReader = new BinaryReader(mStream);
        }

        public static Buffer Create(PackageType type = PackageType.Normal)
        {
            if (type == PackageType.RC4)
                return new NetBufferRc4();
            return new Buffer();
        }

        /// <summary>
        /// Starts the request serials from the clock, so a restarted client does not repeat the
        /// serials of its last run.
        /// </summary>
        public static void GerateReqId()
        {
            mReqId = (short)(Environment.TickCount & 0x3FFF);
        }

        /// <summary>
        /// Writes the next request serial, big-endian; never 0, which marks a server push.
        /// </summary>
        public void PacketReqid()
        {
            mReqId++;
            if (mReqId <= 0)
                mReqId = 1;
            mWriter.Write(NetUtils.SwapInt16(mReqId));
        }

        public byte[] buffer { get { return mStream.GetBuffer(); } }

        public int position { get { return (int)mStream.Position; } }

        public int size { get { return mWriting ? (int)mStream.Position : mSize - (int)mStream.Position; } }

        /// <summary>
        /// append keeps the bytes already there and writes after them; otherwise the buffer is emptied.
        /// </summary>
        public BinaryWriter BeginWriting(bool append)
        {
            if (append)
                mStream.Seek(0, SeekOrigin.End);
            else
                mStream.SetLength(0);
            mWriting = true;
            return mWriter;
        }

        /// <summary>
        /// Overwrites from offset on, keeping the bytes before and after what is written.
        /// </summary>
        public BinaryWriter BeginWriting(int offset)
        {
            mStream.Seek(offset, SeekOrigin.Begin);
            mWriting = true;
            return mWriter;
        }

        /// <summary>
        /// After writing, reading starts at offset 0; otherwise the read position is kept (a
        /// received packet is queued with it just after the length prefix).
        /// </summary>
        public BinaryReader BeginReading()
        {
            if (mWriting)
            {
                mWriting = false;
                mSize = (int)mStream.Length;
                mStream.Seek(0, SeekOrigin.Begin);
            }
            return mReader;
        }

        public BinaryReader BeginReading(int offset)
        {
            if (mWriting)
            {
                mWriting = false;
                mSize = (int)mStream.Length;
            }
            mStream.Seek(offset, SeekOrigin.Begin);
            return mReader;
        }

        /// <summary>
        /// Copies the bytes left to read into target, which then holds them from offset 0.
        /// </summary>
        public void CopyTo(Buffer target)
        {
            BinaryWriter writer = target.BeginWriting(false);
            writer.Write(buffer, position, size);
        }

        public virtual BinaryWriter BeginPacket(short packet)
        {
            BinaryWriter writer = BeginWriting(false);
            writer.Write(0);
            writer.Write(NetStreamType.NonEncryptStream);
            writer.Write(NetUtils.SwapInt16(packet));
            PacketReqid();
            pid = packet;
            return writer;
        }

        /// <summary>
        /// Fills in the length prefix and leaves the packet ready to be read or sent from offset 0.
        /// </summary>
        public virtual int EndPacket(ClientType ctype = ClientType.Game)
        {
            if (mWriting)
            {
                mSize = position;
                mStream.Seek(0, SeekOrigin.Begin);
                mWriter.Write(NetUtils.SwapInt32(mSize - ByteOfLength));
                mStream.Seek(0, SeekOrigin.Begin);
                mWriting = false;
            }
            return mSize;
        }

        /// <summary>
        /// An unencrypted packet is read as it is, from just after its stream type byte.
        /// </summary>
        public virtual BinaryReader PreHandleBuffer(ClientType ctype = ClientType.Game)
        {
            return BeginReading(ByteOfLength + 1);
        }
    }
}
