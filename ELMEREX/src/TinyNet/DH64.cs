/*
 * Draws a private key from the cryptographic random source and exponentiates by
 * square-and-multiply, one exponent bit at a time from the low end. Secret takes KeyPair's private
 * key and the peer's public key.
 */
using System;
using System.Security.Cryptography;

namespace TinyNet
{
    /// <summary>
    /// Diffie-Hellman key exchange in 64 bits: prime p = 2^64 - 59, generator 5.
    /// public = 5^private mod p, and both sides reach secret = peerPublic^private mod p.
    /// </summary>
    public class DH64
    {
        private const ulong P = 0xFFFFFFFFFFFFFFC5UL;
        private const ulong G = 5;

        public void KeyPair(out ulong privateKey, out ulong publicKey)
        {
            byte[] bytes = new byte[8];
            do
            {
                // A zero key is drawn again, since 5^0 would give public key 1 for every peer.
                RandomNumberGenerator.Fill(bytes);
                privateKey = BitConverter.ToUInt64(bytes, 0);
            } while (privateKey == 0);
            publicKey = PowMod(G, privateKey);
        }

        public ulong Secret(ulong privateKey, ulong peerPublicKey)
        {
            return PowMod(peerPublicKey, privateKey);
        }

        private static ulong PowMod(ulong value, ulong exponent)
        {
            // Both factors stay below P, so each product fits in UInt128 before the reduction and
            // cannot overflow.
            UInt128 result = 1;
            UInt128 square = value % P;
            while (exponent != 0)
            {
                if ((exponent & 1) != 0)
                    result = result * square % P;
                square = square * square % P;
                exponent >>= 1;
            }
            return (ulong)result;
        }
    }
}
