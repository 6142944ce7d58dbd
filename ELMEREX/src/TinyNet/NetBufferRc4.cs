/*
 * Packet buffer that encrypts outgoing packets and decrypts incoming ones with RC4, using the
 * fight key or the game key depending on the client type. BeginPacket writes a length placeholder,
 * the stream type and the packet id. EndPacket encrypts everything from offset 5 to the end in
 * place and then fills in the length. PreHandleBuffer reverses this on receive and returns a
 * reader positioned at the decrypted bytes.
 */
using System.IO;

namespace TinyNet
{
    /// <summary>
    /// 基于RC4的数据包格式
    /// RC4只加密body，可以在Packet中重新计算PacketSize写入最开始4字节并重新分配Buffer，重置流位置
    /// </summary>
    public class NetBufferRc4 : Buffer
    {
        private static byte[] rc4key;
        private static byte[] rc4Fight;

        public NetBufferRc4() { }

        public static byte[] RC4Key
        {
            set
            {
                rc4key = value;
            }
        }

        public static byte[] RC4Fight
        {
            set
            {
                rc4Fight = value;
            }
        }

        public override int EndPacket(ClientType ctype = ClientType.Game)
        {
            if (mWriting == true)
            {
                byte[] key;
                if (ctype == ClientType.Fight)
                {
                    key = rc4Fight;
                }
                else
                {
                    key = rc4key;
                }
                mSize = this.position;
                RC4Stream outEncryptStream = new RC4Stream(mStream, key);

                // Bytes before offset 5 (the length field and the stream type) stay in clear; the
                // packet id and the body are encrypted in place through the wrapping stream.
                outEncryptStream.Seek(5, SeekOrigin.Begin);
                outEncryptStream.Write(buffer, 5, mSize - 5);

                mStream.Seek(0, SeekOrigin.Begin);
                // Written last and outside the cipher, with its byte order swapped, holding the
                // total size less ByteOfLength.
                mWriter.Write(NetUtils.SwapInt32(mSize - ByteOfLength));
                mStream.Seek(0, SeekOrigin.Begin);
                mWriting = false;
            }
            return mSize;
        }

        public override BinaryWriter BeginPacket(short packet)
        {
            BinaryWriter writer = this.BeginWriting(false);
            writer.Write(0);
            writer.Write(NetStreamType.EncryptStream);//4
            writer.Write(NetUtils.SwapInt16(packet));
            PacketReqid();
            pid = packet;

            return writer;
        }

        public override BinaryReader PreHandleBuffer(ClientType ctype = ClientType.Game)
        {
            byte[] key;
            if (ctype == ClientType.Fight)
            {
                key = rc4Fight;
            }
            else
            {
                key = rc4key;
            }
            BinaryReader reader = this.BeginReading(0);
            int totalSize = NetUtils.SwapInt32(reader.ReadInt32());
            reader.ReadByte();
            // The size field minus one gives the number of bytes to decrypt: a size field of 20
            // gives a 19-byte buffer, read from offset 5 onward.
            byte[] decipherBuff = new byte[totalSize - 3 + 2];
            RC4Stream inDecryptStream = new RC4Stream(reader.BaseStream, key);
            inDecryptStream.Read(decipherBuff, 0, totalSize - 3 + 2);
            reader.BaseStream.Seek(3, SeekOrigin.Begin);
            // The decrypted bytes are written back starting at offset 3, and the reader is rewound
            // there, so callers read them from offset 3.
            BinaryWriter writer = this.BeginWriting(3);
            writer.Write(decipherBuff);
            reader.BaseStream.Seek(3, SeekOrigin.Begin);
            return reader;
        }

    }
}
