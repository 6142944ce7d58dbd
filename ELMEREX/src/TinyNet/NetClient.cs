/*
 * Wraps one TCP connection for a client type: the constructor picks a plain or DH64 protocol, a
 * heartbeat manager for Game and Fight clients, and a resend manager that shares the protocol.
 * BeginSend stores the packet being built in a static field and EndSend or AddWait finishes it, so
 * calls must pair and no other send, even on another instance, may come between them.
 * ProcessPackets drains received packets, and PreHandleMessage splits each into length-prefixed
 * records, deserializes them with protobuf and invokes the registered handler by reflection.
 */
using System.Net;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using ProtoBuf;

namespace TinyNet
{
	/// <summary>
	/// Binds a message id to a handler method and the object it is invoked on; the decoded message
	/// is its only argument.
	/// </summary>
	public class NetMessage
	{
		public string msgName;
		public MethodInfo msgHandler;
		public Object obj;
		public short msgId = -1;

		public NetMessage(short id, string name, MethodInfo handler, Object ob)
		{
			msgId = id;
			msgName = name;
			msgHandler = handler;
			obj = ob;
		}
	}

	public class NetClient
	{
		//TCP链接类型。
		private ClientType _clientType;
		private HeartbeatMgr _heartMgr;
		private NetResendMgr _resendMgr; //重发管理类
		private TcpProtocol mTcp;
		/// <summary>
		/// Static, so the packet in progress is shared by every NetClient instance.
		/// </summary>
		private static TinyNet.Buffer mBuffer;
		private TinyNet.Buffer buffer;
		private TCPType _type;

		/// <summary>
		/// When false, ProcessPackets stops pulling packets from the protocol.
		/// </summary>
		public bool isActive = true;

		public NetClient(TCPType type,ClientType c)
		{
			switch (type) {
			case TCPType.Normal:
				mTcp = new TcpProtocol (c,TcpConnected);
				break;
			case TCPType.DH64:
				mTcp = new TcpProtocolDH (c,TcpConnected);
				break;
			default:
				mTcp = new TcpProtocol (c,TcpConnected);
				break;
			}
			_clientType = c;
			CreateHeartMgr();
			_resendMgr = new NetResendMgr(TcpTimeout);
			_resendMgr.TCP = mTcp;
		}

		public ClientType NetClientType 
		{
			get { return _clientType; }
		}

		public bool isConnected
		{
			get { return mTcp.isConnected; }
		}

		public bool isConnecting
		{
			get { return mTcp.stage == TcpProtocol.Stage.Connecting || mTcp.stage == TcpProtocol.Stage.Verifying; }
		}

		public bool isTcpConnectFailed
		{
			get { return mTcp.isConnectFailed; }
			set { mTcp.isConnectFailed = value; }
		}

		public bool isTcpClose
		{
			get { return mTcp.ErrorToClose; }
			set { mTcp.ErrorToClose = value; }
		}

		public void TcpTimeout(){
		}

		/// <summary>
		/// Game and Fight heartbeats start disabled until EnableHeartbeat; GateWay gets none and
		/// Watch leaves the field unset, so callers null-check it.
		/// </summary>
		private void CreateHeartMgr()
		{
			switch (_clientType) {
			case ClientType.GateWay:
				_heartMgr = null;
				break;
			case ClientType.Game:
				_heartMgr = new HeartbeatMgr(9006,this,HeartBeatTimeout);
				_heartMgr.Enable = false;
				break;
			case ClientType.Fight:
				_heartMgr = new HeartbeatMgr(2115,this,HeartBeatTimeout);
				_heartMgr.Enable = false;
				break;
			case ClientType.Watch:
				break;
			}
		}

		public void BeforeResend()
		{
			if(_resendMgr != null)
			{
				_resendMgr.PrepareResend();
			}
		}

		public void Resend()
		{
			if(_resendMgr != null)
			{
				_resendMgr.Resend();
			}
		}

		public void TcpConnected()
		{
			GameEventManager.fireIn(GameEventManager.NetWorkConnected,_clientType);
		}

        public void EnableHeartbeat(bool enable = true)
        {
            if (_heartMgr != null)
            {
                _heartMgr.Enable = enable;
            }
        }

		/// <summary>
		/// Turns the heartbeat off before disconnecting, then sets isTcpClose so status checks see
		/// the link as closed.
		/// </summary>
		public void HeartBeatTimeout()
		{
			_heartMgr.Enable = false;
			Disconnect();
			isTcpClose = true;
		}

		/// <summary>
		/// Replaces any unfinished buffer from an earlier BeginSend; the caller writes the body
		/// through the returned writer.
		/// </summary>
		public BinaryWriter BeginSend(short type, PackageType packtype = PackageType.RC4)
		{
			mBuffer = TinyNet.Buffer.Create(packtype);
			return mBuffer.BeginPacket(type);
		}

		/// <summary>
		/// With cache true, a Game client shows the loading mask and the buffer goes to the resend
		/// manager before sending; nothing happens if no packet was begun.
		/// </summary>
		public void EndSend(bool cache = true)
		{
			if(mBuffer != null)
			{
				mBuffer.EndPacket(mTcp._type);
				if(cache)
				{
					if(_clientType == ClientType.Game)
					{
						_resendMgr.ShowNetMask();
					}
					_resendMgr.AddWait(mBuffer);
				}
				mTcp.SendTcpPacket(mBuffer, true);
				mBuffer = null;
			}
		}

		/// <summary>
		/// Finishes the packet with ClientType.Game and queues it without sending; it has no null
		/// check, so a prior BeginSend is required.
		/// </summary>
		public void AddWait(bool cache = true)
		{
			mBuffer.EndPacket(ClientType.Game);
			if(cache)
			{
				_resendMgr.AddWait(mBuffer);
			}
			mBuffer = null;
		}

		public void ReConnect()
		{
			mTcp.Reconnect ();
		}

		public void Connect(IPEndPoint externalIP,IPEndPoint internalIP)
		{
			// Connecting again to the same external endpoint is skipped; otherwise the old link is
			// closed first.
			if (mTcp.isConnected && mTcp.tcpEndPoint.Equals (externalIP))
				return;

			Disconnect();
			mTcp.Connect(externalIP,internalIP);
		}

		public void ResetResendInfo()
		{
			if(_resendMgr != null)
			{
				_resendMgr.Clear();
			}
		}

		public void Disconnect(bool flag = true)
		{
			if (_heartMgr != null)
			{
				_heartMgr.Enable = false;
			}
			mTcp.Disconnect(flag);
		}

		public void ResetAndClearStatus()
		{
			Disconnect();
			isTcpClose = false;
			isTcpConnectFailed = false;
		}

		public void UpdateLogic(float deltaTime)
		{
			if (_heartMgr != null && _heartMgr.Enable)
			{
				_heartMgr.Update(deltaTime);
			}
			if(_resendMgr != null)
			{
				_resendMgr.UpdateLogic();
			}
		}

		/// <summary>
		/// Stops when no packet is left, the client turns inactive or a packet returns false; the
		/// endpoint passed on is always null.
		/// </summary>
		public void ProcessPackets()
		{
			bool next = true;
			IPEndPoint ip = null;
            while (next && isActive && mTcp.ReceivePacket(out buffer))
			{
				next = ProcessPacket(buffer, ip);
			}
		}

		protected bool ProcessPacket(TinyNet.Buffer buffer, IPEndPoint ip)
		{
			BinaryReader reader = buffer.BeginReading ();

			// 0 test
			if (buffer.size == 0)
			{
				// An empty packet is skipped but keeps the loop running.
				return true;
			}

			// The first byte selects the stream type; an unknown value returns false and stops
			// ProcessPackets.
			byte htype = reader.ReadByte ();

			TinyNet.Buffer usedbuff = null;
			if (htype == NetStreamType.NonEncryptStream) 
			{
				usedbuff = buffer;
			}
			if (htype == NetStreamType.EncryptStream)
			{
				// Encrypted data is copied from offset 0, header byte included, into a new RC4
				// buffer before PreHandleBuffer decodes it.
				usedbuff = TinyNet.Buffer.Create (PackageType.RC4);
				buffer.BeginReading (0);
				buffer.CopyTo (usedbuff);
			}

			if (usedbuff != null) 
			{
				reader = usedbuff.PreHandleBuffer (mTcp._type);
				short packetid = NetUtils.SwapInt16 (reader.ReadInt16 ());
				return PreHandleMessage (packetid, reader);
			}
			return false;
		}

		private bool PreHandleMessage(short packetid, BinaryReader reader)
		{
			bool resume = true;

			// Any nonzero packet id closes the loading mask for a connected Game client.
			if(_clientType == ClientType.Game && isConnected)
			{
				_resendMgr.GetResponse(packetid);
			}

			try
			{
				// Each record needs at least 4 bytes, a 2-byte length then a 2-byte id; the length
				// counts the id plus payload, so 10 means an id and 8 payload bytes.
				while(reader.BaseStream.Position + 4 <= reader.BaseStream.Length)
				{
					short nextLen = NetUtils.SwapInt16 (reader.ReadInt16 ());

					if(nextLen > 0)
					{
						short msgId = NetUtils.SwapInt16 (reader.ReadInt16 ());
						NetMessage msg = NetMessageManager.getMessage (msgId);

						byte[] buff = null;
						if (nextLen > 2) 
						{
							// Payload bytes are consumed even for unknown ids, keeping later
							// records aligned.
							buff = reader.ReadBytes (nextLen - 2);
						} 

						if(msg != null)
						{
							object incomingMsg = null;
							if (nextLen > 2) 
							{
								MemoryStream messageData = new MemoryStream (buff);
								Type t = PbMapping.getPbType (msgId);
								incomingMsg = Serializer.NonGeneric.Deserialize (t, messageData);

								msg.msgHandler.Invoke (msg.obj, new object[]{incomingMsg});
							}
							else
							{
								// A record holding only an id yields a default-constructed message
								// of the mapped type.
								buff = new byte[0];
								MemoryStream messageData = new MemoryStream (buff);
								Type t = PbMapping.getPbType (msgId);
								incomingMsg = Activator.CreateInstance(t);

								msg.msgHandler.Invoke (msg.obj, new object[]{incomingMsg});
							}
						}
						else 
						{
							// Later records are still handled, but the method then returns false.
							resume = false;
						}
					} 
				}
			} catch(SystemException)
			{

			}
			// A SystemException, such as reading past the stream end, ends parsing quietly and
			// returns the current resume value.
			return resume ;
		}
	}	
}
