/*
 * Implements the RC4 stream cipher. The constructor builds the 256-entry permutation from the key,
 * and XORKeyStream XORs data with the keystream. Because i, j and the permutation persist between
 * calls, one instance continues one stream, so encrypting and decrypting sides must feed bytes in
 * the same order.
 */
namespace TinyNet
{
    public class RC4Cipher
    {
        private byte i;
        private byte j;
        private uint[] s = new uint[256];

        public RC4Cipher(byte[] key)
        {
            int length = key.Length;
            // Keys must be 1 to 256 bytes long; other lengths throw.
            if (length < 1 || length > 256)
            {
                throw new RC4KeySizeException(length);
            }
            for (uint num = 0u; num < 256u; num += 1)
            {
                this.s[num] = num;
            }
            byte b = 0;
            uint num2 = 0u;
            for (int i = 0; i < 256; i++)
            {
                // The cast to byte makes j wrap modulo 256, so it always indexes within the table.
                b = (byte)(((int)b + this.s[i]) + key[i % length]);
                num2 = this.s[i];
                this.s[i] = this.s[(int)b];
                this.s[(int)b] = num2;
            }
        }

        public void XORKeyStream(byte[] dst, int dstOffset, byte[] src, int srcOffset, int count)
        {
            if (count == 0)
            {
                return;
            }
            byte b = this.i;
            byte b2 = this.j;
            uint num = 0u;
            for (int i = 0; i < count; i++)
            {
                b += 1;
                b2 = (byte)((uint)this.s[(int)b] + (uint)b2);
                num = this.s[(int)b];
                this.s[(int)b] = this.s[(int)b2];
                this.s[(int)b2] = num;
                // The output byte is the input XOR the table entry at (S[i] + S[j]) mod 256;
                // applying the same stream again restores the input.
                dst[i + dstOffset] = (byte)((uint)src[i + srcOffset] ^ this.s[(int)((this.s[(int)b] + this.s[(int)b2]) & 255u)]);
            }
            // Saving the counters lets the next call carry on the keystream where this one
            // stopped.
            this.i = b;
            this.j = b2;
        }
    }
}
