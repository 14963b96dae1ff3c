/*
 * Exchanges messages with a fixed UDP server endpoint. Connect starts a receive loop that
 * deserializes each datagram as one message and raises OnDataReceived on the receive callback's
 * thread. Connect and disconnect events go through the thread dispatcher instead. Send serializes
 * each message into a new stream and sends it as a single datagram.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Network
{
    public class UdpClientConnection : IConnection
    {
        private readonly ILogger _logger;
        private readonly IMessageSerializer _messageSerializer;

        private readonly IPEndPoint _mSvrEndPoint;
        private readonly UdpClient _mUdpClient;
        private readonly IThreadDispatcher _threadDispatcher;
        private IPEndPoint _mIpEndPoint;
        private float _mTickTime;

        public UdpClientConnection(string serverAddress, int port, IMessageSerializer serializer,
            IThreadDispatcher dispatcher, ILogger logger)
        {
            Connected = false;
            // IPAddress.Parse requires an address literal here, not a host name.
            _mSvrEndPoint = new IPEndPoint(IPAddress.Parse(serverAddress), port);
            // This constructor sets the default remote host, so the Send below can pass only data
            // and size.
            _mUdpClient = new UdpClient(serverAddress, port);
            _messageSerializer = serializer;
            _threadDispatcher = dispatcher;
            _logger = logger;
        }

        public int Delay { get; set; }
        public bool Connected { get; private set; }
        public event Action OnConnected;
        public event Action<bool> OnDisconnected;
        public event Action<IMessage> OnDataReceived;

        /// <summary>
        /// UDP has no handshake, so the connection is marked connected and announced at once.
        /// </summary>
        public void Connect(int timeout) {
            _mUdpClient.BeginReceive(ReceiveCallback, this);
            _mUdpClient.Connect(_mSvrEndPoint);
            Connected = true;
            _threadDispatcher.OnTick += OnTick;
            NotifyConnected(true);
        }

        public void Disconnect() {
            _mUdpClient.Close();
            // Reports the Connected value from before the close. The pushed handler sets Connected
            // to false again when it runs.
            NotifyDisconnected(Connected);
            Connected = false;
            _threadDispatcher.OnTick -= OnTick;
        }

        public void Send(IMessage msg) {
            var memStream = new MemoryStream();
            _messageSerializer.Serialize(memStream, msg);
            var data = memStream.ToArray();
            Send(data, 0, data.Length);
        }

        public IPAddress ResolvedIPAddress {
            get {
                return _mSvrEndPoint.Address;
            }
        }

        /// <summary>
        /// Accumulates tick time and resets after passing one second. Example: 0.6 + 0.5 = 1.1
        /// resets to 0.
        /// </summary>
        private void OnTick(float delta) {
            _mTickTime += delta;
            if (_mTickTime > 1) {
                _mTickTime = 0;
            }
        }

        /// <summary>
        /// Sends the first size bytes of data to the default remote host.
        /// </summary>
        public void Send(byte[] data, int offset, int size) {
            _mUdpClient.Send(data, size);
        }

        private void NotifyConnected(bool ret) {
            try {
                if (OnConnected != null) {
                    _threadDispatcher.Push(() => OnConnected());
                }
            }
            catch (Exception e) {
                _logger.Exception(e);
            }
        }

        private void NotifyDisconnected(bool connected) {
            try {
                if (OnDisconnected != null) {
                    _threadDispatcher.Push(() => {
                        Connected = false;
                        OnDisconnected(connected);
                    });
                }
            }
            catch (Exception e) {
                _logger.Exception(e);
            }
        }

        /// <summary>
        /// Called directly on the receive thread. Handler exceptions are logged so the receive loop
        /// continues.
        /// </summary>
        private void NotifyDataReceived(IMessage msg) {
            try {
                if (OnDataReceived != null) {
                    OnDataReceived(msg);
                }
            }
            catch (Exception e) {
                _logger.Exception(e);
            }
        }

        /// <summary>
        /// Each datagram is read as exactly one message. The loop ends when Close disposes the
        /// client, because EndReceive then throws ObjectDisposedException and no new receive is
        /// issued.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar) {
            byte[] bytes;
            try {
                bytes = _mUdpClient.EndReceive(ar, ref _mIpEndPoint);
            }
            catch (ObjectDisposedException) {
                return;
            }
            if (bytes != null) {
                var memStream = new MemoryStream(bytes, 0, bytes.Length, false, true);
                memStream.Seek(0, SeekOrigin.Begin);
                try {
                    var msg = _messageSerializer.Deserialize(memStream);
                    NotifyDataReceived(msg);
                }
                catch (Exception e) {
                    _logger.Exception(e);
                }
            }
            // Issues the next receive even after a deserialization error, so one bad datagram does
            // not stop reception.
            if (_mUdpClient != null) {
                _mUdpClient.BeginReceive(ReceiveCallback, this);
            }
        }

        public void Dispose() {
            if (_mUdpClient != null) {
                _mUdpClient.Dispose();
            }
        }
    }
}
