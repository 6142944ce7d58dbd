using System.IO;

namespace TinyNet
{
    /// <summary>
    /// Wraps a stream with a fresh RC4 keystream: Write encrypts into the base stream, Read decrypts
    /// what it reads from it. Each packet gets a new RC4Stream, so the keystream restarts per packet.
    /// </summary>
    public class RC4Stream : Stream
    {
        private Stream mBase;
        private RC4Cipher mCipher;

        public RC4Stream(Stream stream, byte[] key)
        {
            mBase = stream;
            mCipher = new RC4Cipher(key);
        }

        public override bool CanRead { get { return mBase.CanRead; } }
        public override bool CanSeek { get { return mBase.CanSeek; } }
        public override bool CanWrite { get { return mBase.CanWrite; } }
        public override long Length { get { return mBase.Length; } }
        public override long Position { get { return mBase.Position; } set { mBase.Position = value; } }

        public override void Flush() { mBase.Flush(); }

        public override long Seek(long offset, SeekOrigin origin) { return mBase.Seek(offset, origin); }

        public override void SetLength(long value) { mBase.SetLength(value); }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = mBase.Read(buffer, offset, count);
            mCipher.XORKeyStream(buffer, offset, buffer, offset, read);
            return read;
        }

        /// <summary>
        /// The source may be the base stream's own buffer (NetBufferRc4 encrypts in place), so the
        /// bytes are encrypted into a copy first.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[count];
            mCipher.XORKeyStream(data, 0, buffer, offset, count);
            mBase.Write(data, 0, count);
        }
    }
}
