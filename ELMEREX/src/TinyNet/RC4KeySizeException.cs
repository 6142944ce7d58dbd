using System;

namespace TinyNet
{
    /// <summary>
    /// An RC4 key must be 1 to 256 bytes long.
    /// </summary>
    public class RC4KeySizeException : Exception
    {
        public RC4KeySizeException(int size) : base("RC4 key size " + size + " is not within 1..256 bytes") { }
    }
}
