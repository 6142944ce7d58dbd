// Stand-in for the game server's side of the link encryption: the DH64 key exchange and RC4.
using System;
using System.Security.Cryptography;

namespace GameServer
{
    /// <summary>
    /// 64-bit Diffie-Hellman: p = 2^64 - 59, g = 5; public = g^private mod p, secret = peer^private mod p.
    /// </summary>
    public static class Dh64
    {
        private const ulong P = 0xFFFFFFFFFFFFFFC5UL;

        public static void KeyPair(out ulong privateKey, out ulong publicKey)
        {
            byte[] bytes = new byte[8];
            do
            {
                RandomNumberGenerator.Fill(bytes);
                privateKey = BitConverter.ToUInt64(bytes, 0);
            } while (privateKey == 0);
            publicKey = PowMod(5, privateKey);
        }

        public static ulong Secret(ulong privateKey, ulong peerPublicKey) { return PowMod(peerPublicKey, privateKey); }

        private static ulong PowMod(ulong value, ulong exponent)
        {
            UInt128 result = 1, square = value % P;
            for (; exponent != 0; exponent >>= 1)
            {
                if ((exponent & 1) != 0) result = result * square % P;
                square = square * square % P;
            }
            return (ulong)result;
        }

        /// <summary>The link's RC4 key: SHA-256 of the secret as 8 big-endian bytes.</summary>
        public static byte[] Rc4Key(ulong secret)
        {
            byte[] bytes = new byte[8];
            System.Buffers.Binary.BinaryPrimitives.WriteUInt64BigEndian(bytes, secret);
            return SHA256.HashData(bytes);
        }
    }

    /// <summary>
    /// Plain RC4 (no bytes dropped). Every packet uses a fresh keystream.
    /// </summary>
    public static class Rc4
    {
        public static void Apply(byte[] key, byte[] data, int offset, int count)
        {
            byte[] s = new byte[256];
            for (int n = 0; n < 256; n++) s[n] = (byte)n;
            for (int n = 0, m = 0; n < 256; n++)
            {
                m = (m + s[n] + key[n % key.Length]) & 255;
                (s[n], s[m]) = (s[m], s[n]);
            }
            for (int k = 0, i = 0, j = 0; k < count; k++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                (s[i], s[j]) = (s[j], s[i]);
                data[offset + k] ^= s[(s[i] + s[j]) & 255];
            }
        }
    }
}
