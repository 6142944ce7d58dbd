using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TinyNet
{
    /// <summary>
    /// One TCP link carrying [int32 BE length][payload] packets. Sockets connect, send and receive
    /// on their own threads; everything the game sees (TCPConnected, HandShake, the connected
    /// callback, the connect-failed event and the received packets) happens in ReceivePacket, on the
    /// main thread. Each received packet is queued whole in its own Buffer, from offset 0, with the
    /// read position just after the length prefix.
    /// </summary>
    public class TcpProtocol
    {
        public enum Stage
        {
            NotConnected,
            Connecting,
            Verifying,
            Connected,
        }

        private const int ByteOfLength = 4;

        public ClientType _type;
        public IPEndPoint tcpEndPoint;

        /// <summary>Set when a connect attempt fails; the owner clears it.</summary>
        public bool isConnectFailed { get; set; }

        /// <summary>Set when an open link is closed by the peer or by an error, not by Disconnect.</summary>
        public bool ErrorToClose { get; set; }

        protected Queue<Buffer> mIn = new Queue<Buffer>();
        protected Queue<Buffer> mOut = new Queue<Buffer>();
        protected Buffer mBuffer;
        protected Action connectedCallback;

        private volatile Stage mStage = Stage.NotConnected;
        private volatile Socket mSocket;
        private volatile bool mSocketConnected;
        private volatile bool mConnectFailedEvent;

        public TcpProtocol(ClientType t, Action cb = null)
        {
            _type = t;
            connectedCallback = cb;
        }

        public Stage stage
        {
            get { return mStage; }
            set { mStage = value; }
        }

        public bool isConnected { get { return mStage == Stage.Connected; } }

        /// <summary>
        /// Drops any link there is and dials externalIP. internalIP is not dialled (every caller
        /// passes null).
        /// </summary>
        public void Connect(IPEndPoint externalIP, IPEndPoint internalIP)
        {
            Disconnect();
            tcpEndPoint = externalIP;
            isConnectFailed = false;
            ErrorToClose = false;
            mStage = Stage.Connecting;
            Socket socket = new Socket(externalIP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            mSocket = socket;
            try
            {
                socket.BeginConnect(externalIP, OnConnectResult, socket);
            }
            catch (Exception)
            {
                ConnectFailed(socket);
            }
        }

        /// <summary>
        /// Dials the last address again; does nothing if there never was one.
        /// </summary>
        public void Reconnect()
        {
            if (tcpEndPoint != null)
                Connect(tcpEndPoint, null);
        }

        /// <summary>
        /// Closes the link without raising ErrorToClose. discardReceived also drops the packets
        /// received but not yet handed out.
        /// </summary>
        public void Disconnect(bool discardReceived = true)
        {
            Socket socket = mSocket;
            mSocket = null;
            mSocketConnected = false;
            mStage = Stage.NotConnected;
            if (socket != null)
                socket.Close();
            lock (mOut) mOut.Clear();
            if (discardReceived)
                lock (mIn) mIn.Clear();
        }

        /// <summary>
        /// Queues the packet's bytes (from offset 0) to be sent in order. Every caller sends at
        /// once, so instant changes nothing.
        /// </summary>
        public void SendTcpPacket(Buffer buffer, bool instant)
        {
            Socket socket = mSocket;
            if (socket == null)
                return;
            buffer.BeginReading(0);
            bool first;
            lock (mOut)
            {
                mOut.Enqueue(buffer);
                first = mOut.Count == 1;
            }
            if (first)
                SendNext(socket);
        }

        /// <summary>
        /// Main thread: runs the connect step and the handshake when they are due, then hands out
        /// the next received packet, if any.
        /// </summary>
        public bool ReceivePacket(out Buffer buffer)
        {
            buffer = null;
            if (mConnectFailedEvent)
            {
                mConnectFailedEvent = false;
                GameEventManager.fireIn(GameEventManager.NetworkConnectFailed, _type);
            }
            if (mSocketConnected)
            {
                mSocketConnected = false;
                if (mSocket != null)
                    TCPConnected();
            }
            if (mStage == Stage.Verifying)
            {
                lock (mIn)
                {
                    if (mIn.Count == 0)
                        return false;
                }
                HandShake();
                if (mStage != Stage.Connected)
                    return false;
            }
            lock (mIn)
            {
                if (mIn.Count == 0)
                    return false;
                buffer = mIn.Dequeue();
            }
            return true;
        }

        /// <summary>
        /// The socket is open: a plain link is connected at once.
        /// </summary>
        protected virtual void TCPConnected()
        {
            mStage = Stage.Connected;
            StartReceiving();
            if (connectedCallback != null) connectedCallback();
        }

        /// <summary>
        /// A plain link has no handshake; TcpProtocolDH reads the peer's key here.
        /// </summary>
        protected virtual void HandShake()
        {
        }

        protected void StartReceiving()
        {
            Socket socket = mSocket;
            if (socket == null)
                return;
            Thread thread = new Thread(() => ReceiveLoop(socket));
            thread.IsBackground = true;
            thread.Name = "TinyNet " + _type;
            thread.Start();
        }

        private void OnConnectResult(IAsyncResult result)
        {
            Socket socket = (Socket)result.AsyncState;
            try
            {
                socket.EndConnect(result);
            }
            catch (Exception)
            {
                ConnectFailed(socket);
                return;
            }
            if (socket == mSocket)
                mSocketConnected = true;
            else
                socket.Close();
        }

        private void ConnectFailed(Socket socket)
        {
            socket.Close();
            if (socket != mSocket)
                return;
            mSocket = null;
            mStage = Stage.NotConnected;
            isConnectFailed = true;
            mConnectFailedEvent = true;
        }

        private void SendNext(Socket socket)
        {
            Buffer buffer;
            lock (mOut)
            {
                if (mOut.Count == 0)
                    return;
                buffer = mOut.Peek();
            }
            try
            {
                socket.BeginSend(buffer.buffer, 0, buffer.size, SocketFlags.None, OnSent, socket);
            }
            catch (Exception)
            {
                DropUnsent(socket);
            }
        }

        private void OnSent(IAsyncResult result)
        {
            Socket socket = (Socket)result.AsyncState;
            try
            {
                socket.EndSend(result);
            }
            catch (Exception)
            {
                DropUnsent(socket);
                return;
            }
            if (socket != mSocket)
                return;
            lock (mOut)
            {
                if (mOut.Count > 0)
                    mOut.Dequeue();
            }
            SendNext(socket);
        }

        /// <summary>
        /// A send failed: what is still queued for this socket can't go out. A socket already
        /// replaced by a new link leaves the new link's queue alone.
        /// </summary>
        private void DropUnsent(Socket socket)
        {
            if (socket == mSocket)
                lock (mOut) mOut.Clear();
        }

        private void ReceiveLoop(Socket socket)
        {
            byte[] head = new byte[ByteOfLength];
            try
            {
                while (ReadFully(socket, head))
                {
                    int length = BinaryPrimitives.ReadInt32BigEndian(head);
                    if (length < 0)
                        break;
                    byte[] body = new byte[length];
                    if (!ReadFully(socket, body))
                        break;
                    Buffer buffer = Buffer.Create();
                    BinaryWriter writer = buffer.BeginWriting(false);
                    writer.Write(head);
                    writer.Write(body);
                    buffer.BeginReading(ByteOfLength);
                    lock (mIn) mIn.Enqueue(buffer);
                }
            }
            catch (Exception)
            {
            }
            if (socket == mSocket)
            {
                mSocket = null;
                mStage = Stage.NotConnected;
                ErrorToClose = true;
            }
            socket.Close();
        }

        private static bool ReadFully(Socket socket, byte[] data)
        {
            int read = 0;
            while (read < data.Length)
            {
                int n = socket.Receive(data, read, data.Length - read, SocketFlags.None);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }
    }
}
