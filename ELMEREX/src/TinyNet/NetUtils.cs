using System.Buffers.Binary;

namespace TinyNet
{
    /// <summary>
    /// The wire is big-endian and BinaryReader/BinaryWriter are little-endian, so framing integers
    /// are byte-swapped around them.
    /// </summary>
    public static class NetUtils
    {
        public static short SwapInt16(short value) { return BinaryPrimitives.ReverseEndianness(value); }

        public static int SwapInt32(int value) { return BinaryPrimitives.ReverseEndianness(value); }

        public static ulong SwapUInt64(ulong value) { return BinaryPrimitives.ReverseEndianness(value); }
    }
}
