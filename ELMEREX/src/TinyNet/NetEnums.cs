namespace TinyNet
{
    /// <summary>
    /// The client's links. Login is the gateway link seen by the login flow, and the long-lived
    /// connection is the Game link.
    /// </summary>
    public enum ClientType
    {
        GateWay = 0,
        Game = 1,
        Fight = 2,
        Watch = 3,
        Login = GateWay,
        ClientTypeLongConn = Game,
    }

    /// <summary>
    /// Packet body format: Normal is sent as it is, RC4 is encrypted after the stream type byte.
    /// </summary>
    public enum PackageType
    {
        Normal = 0,
        RC4 = 1,
    }

    /// <summary>
    /// Normal links are usable once the socket connects; DH64 links first run the key exchange.
    /// </summary>
    public enum TCPType
    {
        Normal = 0,
        DH64 = 1,
    }

    /// <summary>
    /// Type byte of the unencrypted handshake packet.
    /// </summary>
    public enum Packet
    {
        RequestDH = 1,
    }

    /// <summary>
    /// The byte after the length prefix of every packet, telling how the rest is sent.
    /// </summary>
    public static class NetStreamType
    {
        public const byte NonEncryptStream = 0;
        public const byte EncryptStream = 1;
    }
}
