using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Network;

namespace WatcherSDK
{
    /// <summary>
    /// A Watcher connection over TCP. Once connected it sends the Handshake and, when the server
    /// answers it, keeps the connection id and fingerprint and raises OnHandshaked. Every event of
    /// the connection is queued by the socket threads and raised from Tick, on the caller's thread.
    /// </summary>
    public class WatcherConnection : IThreadDispatcher
    {
        private readonly ILogger _logger;
        private readonly int _debugLevel;
        private readonly MessageSerializer _serializer = new MessageSerializer();
        private readonly TcpClientConnection _connection;
        private readonly Queue<Action> _actions = new Queue<Action>();

        public WatcherConnection(string host, int port, ILogger logger, int debugLevel)
        {
            _logger = logger;
            _debugLevel = debugLevel;
            _serializer.RegisterMessage<string>((uint)WatcherMessageId.Handshake);
            _serializer.RegisterMessage<string>((uint)WatcherMessageId.ErrorReply);
            _connection = new TcpClientConnection(host, port, _serializer, this, logger);
            _connection.OnConnected += OnConnected;
            _connection.OnDisconnected += OnConnectionLost;
            _connection.OnDataReceived += OnReceived;
        }

        public event Action OnHandshaked;
        public event Action<bool> OnDisconnected;
        public event Action<IMessage> OnDataReceived;
        public event Action<float> OnTick;

        public byte Codec { get; set; } = MessageSerializer.ProtobufCodec;
        public ulong ConnId { get; private set; }
        public string FingerPrint { get; private set; }

        public IPAddress ResolvedIPAddress
        {
            get { return _connection.ResolvedIPAddress; }
        }

        public void Connect(int timeout = 10 * 1000)
        {
            _connection.Connect(timeout);
        }

        /// <summary>
        /// Closes the socket and ends its sending thread.
        /// </summary>
        public void Disconnect()
        {
            _connection.Disconnect();
            _connection.Dispose();
        }

        public void RegisterMessage<T>(uint msgId) where T : class
        {
            _serializer.RegisterMessage<T>(msgId);
        }

        public void Send(IMessage msg)
        {
            Trace("send", msg);
            _connection.Send(msg);
        }

        public void Push(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        /// <summary>
        /// Raises the events queued since the last tick, then OnTick.
        /// </summary>
        public void Tick(float deltaTime)
        {
            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        break;
                    }
                    action = _actions.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    _logger.Exception(e);
                }
            }
            if (OnTick != null)
            {
                OnTick(deltaTime);
            }
        }

        private void OnConnected()
        {
            Send(new WatcherMessage<string>(new WatcherHeader
            {
                MsgId = (uint)WatcherMessageId.Handshake,
                Codec = Codec,
            }, (string)null));
        }

        private void OnConnectionLost(bool connected)
        {
            _connection.Dispose();
            if (OnDisconnected != null)
            {
                OnDisconnected(connected);
            }
        }

        private void OnReceived(IMessage msg)
        {
            Trace("recv", msg);
            var message = (WatcherMessageBase)msg;
            if (message.Header.MsgId == (uint)WatcherMessageId.Handshake)
            {
                ConnId = message.Header.N64;
                FingerPrint = ((WatcherMessage<string>)msg).Payload;
                if (OnHandshaked != null)
                {
                    OnHandshaked();
                }
                return;
            }
            if (OnDataReceived != null)
            {
                OnDataReceived(msg);
            }
        }

        private void Trace(string direction, IMessage msg)
        {
            if (_debugLevel >= (int)DebugLevel.HIGH)
            {
                _logger.Debug(direction + " " + msg);
            }
            else if (_debugLevel >= (int)DebugLevel.MEDIUM)
            {
                _logger.Debug(direction + " " + ((WatcherMessageBase)msg).Header);
            }
        }
    }
}
