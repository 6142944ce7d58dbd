/*
 * Runs a Diffie-Hellman key exchange when a TCP connection opens and turns the result into an RC4
 * key. TCPConnected reuses or creates a key pair stored per client type in GameNetManager, then
 * sends the public key in a RequestDH packet. HandShake reads the peer's public key, computes the
 * shared secret, hashes it and stores it as the game or fight RC4 key before marking the
 * connection connected.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;



namespace TinyNet
{
    /// <summary>
    /// Protocol used for communication over TCP.
    /// </summary>
    public class TcpProtocolDH : TcpProtocol
    {
	    /// <summary>
	    /// Private half of the pair, kept so HandShake can compute the shared secret.
	    /// </summary>
	    private ulong clientPrivate;
	    private ulong clientPublic;
	    private DH64 dh;

        public TcpProtocolDH(ClientType t, Action cb = null) : base( t, cb) { }

	    protected override void TCPConnected()
	    {

		    this.stage = Stage.Verifying;
		    StartReceiving();

		    // Both queues are emptied before the handshake so no earlier packets remain.
		    mOut.Clear();
		    mIn.Clear();

		    DH64Pair dhpair = GameNetManager.GetDH64Pair(this._type);

		    if(dh == null)
		    {
			    dh = new DH64();
		    }

		    if (dhpair == null)
		    {
			    dh.KeyPair(out clientPrivate, out clientPublic);
			    dhpair = new DH64Pair();
			    dhpair.privatekey = clientPrivate;
			    dhpair.publickey = clientPublic;
			    // A new Game pair is also stored for Fight, so a later Fight connection reuses it.
			    GameNetManager.SetDH64Pair(this._type, dhpair);
			    if (this._type == ClientType.Game)
				    GameNetManager.SetDH64Pair(ClientType.Fight, dhpair);            
		    }
		    else
		    {
			    clientPrivate = dhpair.privatekey;
			    clientPublic = dhpair.publickey;
		    }


		    // Start the handshake process
		    mBuffer = TinyNet.Buffer.Create();
		    BinaryWriter writer = mBuffer.BeginWriting(false);

		    // The length prefix counts the type byte plus the 8-byte key, 9 in all.
		    writer.Write(NetUtils.SwapInt32(sizeof(byte) + sizeof( ulong)));		// Size
		    writer.Write((byte)Packet.RequestDH);
		    writer.Write(NetUtils.SwapUInt64(clientPublic));

		    SendTcpPacket(mBuffer, true);
		    mBuffer = null;
	    }


        /// <summary>
        /// Helper function that tries to process the specified handshake packet.
        /// </summary>

        protected override void HandShake()
	    {
		    Buffer buffer;

		    // Remove this packet from the incoming queue
		    lock (mIn) { buffer = mIn.Dequeue(); }

		    BinaryReader reader = buffer.BeginReading();
		    byte param = reader.ReadByte();

            if (param == (byte)Packet.RequestDH)
            {
               
                
                ulong publickey = NetUtils.SwapUInt64(reader.ReadUInt64());
                ulong secret = dh.Secret(clientPrivate, publickey);
                // The secret becomes 8 bytes after SwapUInt64, and their SHA-256 hash gives a
                // 32-byte RC4 key.
                byte[] sharedKey = BitConverter.GetBytes(NetUtils.SwapUInt64(secret)) ;
                var sha256 = new System.Security.Cryptography.SHA256Managed();
                byte[] rc4key = sha256.ComputeHash(sharedKey); 
			   
                if (_type == ClientType.Fight)
                {
                    NetBufferRc4.RC4Fight = rc4key;
                }
                else
                {
                    NetBufferRc4.RC4Key = rc4key;
                }



                // Any other packet type is dequeued and dropped, and the stage stays Verifying.
                this.stage = Stage.Connected;
                if (connectedCallback != null) connectedCallback();
            }
			

		    
	    }

    }
}
