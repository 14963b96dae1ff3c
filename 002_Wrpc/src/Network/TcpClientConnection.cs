/*
 * Keeps one TCP connection to a host. Connect starts a thread that resolves the host through DNS
 * and connects to the addresses of the first result's family. OnConnect then starts a chained
 * asynchronous read loop and a sending thread. Send queues messages, and the sending thread drains
 * them in batches, serializes each batch into one buffer and writes it. Received bytes build up in
 * a stream until whole messages can be deserialized, and every event is pushed through the thread
 * dispatcher. _state, changed with Interlocked compare-exchange, lets the timeout waits and the
 * completion callbacks decide which side reports a failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Debug = UnityEngine.Debug;

namespace Network
{
    public class TcpClientConnection : IConnection
    {
        /// <summary>
        /// Values of _state: ResolveDnsState while resolving, WaitingForConnectState once DNS
        /// returns, ConnectedState after OnConnect succeeds, DisconnectedState after Close from
        /// connected, and TimeoutState when DNS exceeds the time budget.
        /// </summary>
        private const int WaitingForConnectState = 0;
        private const int ConnectedState = 1;
        private const int DisconnectedState = 2;
        private const int ResolveDnsState = 3;
        private const int TimeoutState = 4;

        /// <summary>
        /// Size of _byteBuffer and the most bytes a single BeginRead can return.
        /// </summary>
        private const int MaxRead = 8192;

        private readonly string _host;
        private readonly ILogger _logger;
        private readonly IMessageSerializer _messageSerializer;
        private readonly int _port;
        private readonly IThreadDispatcher _threadDispatcher;
        private readonly BlockingCollection<IMessage> _waitingMessages;

        /// <summary>
        /// Reused by every read. Only one read is outstanding, because OnRead issues the next
        /// BeginRead after the current bytes have been copied out.
        /// </summary>
        private readonly byte[] _byteBuffer = new byte[MaxRead];


        /// <summary>
        /// Running totals, updated with Interlocked from the read callback and the sending thread.
        /// </summary>
        private int _bytesReceived;
        private int _bytesSend;


        private TcpClient _client;

        private NetworkStream _netStream;

        private BinaryReader _reader;

        private MemoryStream _recvStream;

        private Thread _sendingThread;
        private Thread _connectingThread;

        private MemoryStream _sendStream;

        /// <summary>
        /// A 0/1 flag that NotifyDisconnected flips, so a disconnect is reported once per Connect
        /// call.
        /// </summary>
        private int _disconnectedNotified = 0;
        
        /// <summary>
        /// Milliseconds left in the connect budget. Example: with 10000 and a 1500 ms DNS lookup,
        /// it drops to 8500, and the connect wait uses that value if it reads the field after the
        /// subtraction.
        /// </summary>
        private int _timeout = 0;

        private int _state = 0;

        public TcpClientConnection(string host, int port, IMessageSerializer serializer,
            IThreadDispatcher dispatcher, ILogger logger)
        {
            _host = host;
            _port = port;
            // Holds received bytes that do not yet form a whole message, between reads. It grows
            // past 4 KB as needed.
            _recvStream = new MemoryStream(4 * 1024);
            _sendStream = new MemoryStream(4 * 1024);
            _waitingMessages = new BlockingCollection<IMessage>();
            _reader = new BinaryReader(_recvStream);
            _messageSerializer = serializer;
            _threadDispatcher = dispatcher;
            _logger = logger;

            _state = ResolveDnsState;
            _client = null;
        }

        public IPAddress ResolvedIPAddress { get; private set; }
        public int BytesReceived { get { return _bytesReceived; } }
        public int BytesSend { get { return _bytesSend; } }


        public int Delay { get; set; }

        public bool Connected
        {
            // Close sets _client to null, so this turns false right after a close, whatever the
            // socket state.
            get { return _client != null && _client.Connected; }
        }

        /// <summary>
        /// timeout is in milliseconds and is shared by DNS resolution and the connect. Both threads
        /// are created here, but only the connecting thread starts. OnConnect starts the sending
        /// thread after the socket connects.
        /// </summary>
        public void Connect(int timeout = 10 * 1000) {

            // Reset so this attempt can report its own disconnect.
            _disconnectedNotified = 0;
            _state = ResolveDnsState;

            try {
                // The catch blocks that follow handle only failures in creating this thread.
                // Errors inside it go to its own catch.
                _connectingThread = new Thread(() => {
                    try {
                        _timeout = timeout;
                        var timer = Stopwatch.StartNew();
                        // Runs when resolution completes and carries on to the connect step.
                        var resolveResult = Dns.BeginGetHostAddresses(_host, (IAsyncResult ar) => {
                            // Moves from ResolveDnsState to WaitingForConnectState. If the wait
                            // below has already marked TimeoutState, the late result is dropped so
                            // that no connect starts after a timeout was reported.
                            if (Interlocked.CompareExchange(ref _state, WaitingForConnectState, ResolveDnsState) == TimeoutState) {
                                return;
                            }
                            try {
                                var addresses = Dns.EndGetHostAddresses(ar);
                                if (addresses == null || addresses.Length == 0) {
                                    _logger.Error("Addresses is empty after resolve DNS.");
                                    // forceNotify is needed because the state never reached
                                    // ConnectedState, so Close's own transition check would not
                                    // report anything.
                                    Close(true);
                                    return;
                                }

                                var firstAddress = addresses[0];

                                // The first address chooses the socket family, and only addresses
                                // of that family are kept. Example: [IPv6 a, IPv4 b, IPv6 c] gives
                                // an IPv6 socket that tries a, then c.
                                AddressFamily newAddressFamily = firstAddress.AddressFamily;
                                ResolvedIPAddress = firstAddress;

                                // Drops the socket left from an earlier Connect call.
                                if (_client != null) {
                                    _client.Dispose();
                                }

                                // The 10 s timeouts bound blocking send and receive calls. NoDelay
                                // turns off Nagle buffering so that small batches go out at once.
                                _client = new TcpClient(newAddressFamily) {
                                    SendTimeout = 10 * 1000, ReceiveTimeout = 10 * 1000,
                                    NoDelay = true
                                };

                                var addrs = new List<IPAddress>();
                                foreach (var address in addresses) {
                                    if (address.AddressFamily == newAddressFamily) {
                                        addrs.Add(address);
                                    }
                                }

                                timer = Stopwatch.StartNew();
                                var ret = _client.BeginConnect(addrs.ToArray(), _port, OnConnect, null);
                                // Blocks this callback thread until OnConnect's operation finishes
                                // or _timeout runs out.
                                var connectSuccess = ret.AsyncWaitHandle.WaitOne(_timeout);
                                if (!connectSuccess) {
                                    // The exchange only applies when the state is TimeoutState.
                                    // The branch runs when the state is still
                                    // WaitingForConnectState, which means OnConnect has not moved
                                    // it to ConnectedState.
                                    if (Interlocked.CompareExchange(ref _state, WaitingForConnectState, TimeoutState) == WaitingForConnectState) {
                                        _logger.Error("Connect to {0} timeout", _host);
                                        Close(true);
                                    }
                                }
                            }
                            catch (Exception e) {
                                _logger.Error(e.ToString());
                                Close(true);
                            }
                        }, null);

                        // The connecting thread waits here for resolution to finish, up to the
                        // full budget.
                        var success = resolveResult.AsyncWaitHandle.WaitOne(_timeout);
                        Interlocked.Add(ref _timeout, -(int)timer.ElapsedMilliseconds);
                        if (!success) {
                            // Marks a timeout only if the callback has not yet moved the state on.
                            // A result that arrives late is then ignored by the check in the
                            // callback.
                            if (Interlocked.CompareExchange(ref _state, TimeoutState, ResolveDnsState) == ResolveDnsState) {
                                _logger.Error("Resolve DNS timeout: {0}", _host);
                                Close(true);
                            }
                        }
                    }
                    catch (Exception e) {
                        // Failures here are only logged, with no disconnect notification.
                        _logger.Error(e.Message);
                    }
                });

            }
            catch (ArgumentException e) {
                _logger.Error(e.Message);
            }
            catch (Exception e) {
                Close(true);
                _logger.Error(e.Message);
            }

            // Loops while the socket is connected. TryTake blocks until messages arrive, and each
            // batch goes out in a single write. The null items that Close and Dispose add are
            // skipped, but they wake the thread so that it sees _client is null and exits.
            _sendingThread = new Thread(() => {
                var messagesToSend = new List<IMessage>();
                while (_client != null && _client.Connected) {
                    if (_waitingMessages.TryTake(messagesToSend)) {
                        // Checked again after waking, because Close may have run while the thread
                        // was blocked.
                        if (_client == null || !_client.Connected) {
                            break;
                        }

                        // The same buffer is reused for each batch, so its length is reset first.
                        _sendStream.SetLength(0);
                        foreach (var message in messagesToSend) {
                            if (message == null) {
                                continue;
                            }
                            try {
                                // A message that fails to serialize is logged, and the rest of the
                                // batch is still written.
                                _messageSerializer.Serialize(_sendStream, message);
                            }
                            catch (Exception e) {
                                _logger.Exception(e);
                            }
                        }

                        // Required because TryTake appends to the list instead of replacing it.
                        messagesToSend.Clear();

                        try {
                            Interlocked.Add (ref _bytesSend, (int)_sendStream.Length);
                            if (_client.Connected) {
                                // GetBuffer returns the whole internal array, which can be longer
                                // than the data, so only Length bytes are written.
                                _netStream.Write(_sendStream.GetBuffer(), 0, (int)_sendStream.Length);
                                _netStream.Flush();
                            }
                        }
                        catch (IOException) {
                            _logger.Debug("Connection closed (write IOException)");
                            Close();
                        }
                        catch (ObjectDisposedException) {
                            // Reached when Close or Dispose has already released the stream, so no
                            // further close is done.
                            _logger.Debug("Connection closed (write ObjectDisposedException)");
                        }
                        catch (Exception e) {
                            _logger.Exception(e);
                            Close();
                        }
                    }
                }
            });

            // Started last: OnConnect starts the sending thread, which must exist by then.
            _connectingThread.Start();
        }

        public event Action OnConnected;
        public event Action<bool> OnDisconnected;
        public event Action<IMessage> OnDataReceived;


        /// <summary>
        /// Calls Close without forcing, so OnDisconnected fires only if the state was
        /// ConnectedState.
        /// </summary>
        public void Disconnect() {
            Close();
        }

        /// <summary>
        /// Queues only while connected. Otherwise it raises a disconnect, which the flag limits to
        /// one per Connect.
        /// </summary>
        public void Send(IMessage msg) {
            if (_client != null && _client.Connected) {
                _waitingMessages.Add(msg);
            } else {
                NotifyDisconnected();
            }
        }

        #region IDisposable implementation
        /// <summary>
        /// Releases the socket, streams and reader, then queues a null item to wake the sending
        /// thread and waits for it to finish. The empty catch absorbs errors from Join, such as
        /// when the sending thread was never started.
        /// </summary>
        public void Dispose() {
            if (_client  != null) {
                _client.Dispose();
            }

            if (_netStream  != null) {
                _netStream.Dispose();
            }

            if (_recvStream  != null) {
                _recvStream.Dispose();
            }

            if (_sendStream  != null) {
                _sendStream.Dispose();
            }

            if (_reader  != null) {
                _reader.Dispose();
            }

            _client = null;
            _netStream = null;
            _recvStream  = null;
            _sendStream = null;
            _reader = null;

            // Wakes the sending thread, which then finds _client is null and leaves its loop.
            _waitingMessages.Add(null);
            try {
                _sendingThread.Join();
            } catch {
            }
        }
        #endregion

        /// <summary>
        /// Completion callback of BeginConnect. It goes on only while the state is
        /// WaitingForConnectState. EndConnect throws if the connect failed, which leads to a logged
        /// error and a disconnect notification.
        /// </summary>
        private void OnConnect(IAsyncResult asr) {
            if (_state != WaitingForConnectState) {
                return;
            }
            var ret = false;
            try {
                if (_client  == null) {
                    return;
                }
                _client.EndConnect(asr);
                _netStream = _client.GetStream();
                // network read
                _netStream.BeginRead(_byteBuffer, 0, MaxRead, OnRead, null);
                // send thread
                _sendingThread.Start();
                // Moves to ConnectedState only after both loops are running, so a later Close can
                // report the disconnect.
                Interlocked.CompareExchange(ref _state, ConnectedState, WaitingForConnectState);
                ret = true;
            } catch (Exception e) {
                _logger.Error(e.ToString());
            }
            finally {
                // Reports exactly one outcome. The early return for a null _client also ends here
                // with ret false, so it reports a disconnect.
                if(ret) {
                    NotifyConnected();
                    
                } else {
                    NotifyDisconnected();
                }
            }
        }

        /// <summary>
        /// Completes one read, passes the bytes to OnReceive and issues the next read while the
        /// socket stays connected.
        /// </summary>
        private void OnRead(IAsyncResult asr) {
            if (_client  == null || _netStream == null) {
                return;
            }
            int bytesRead = 0;

            try {
                bytesRead = _netStream.EndRead(asr);
                // A read of 0 bytes means the peer closed the connection gracefully.
                if (bytesRead < 1) {
                    // if no bytes were read server has closed.
                    Close();
                    return;
                }

                // interlocked add length of byte buffer
                Interlocked.Add(ref _bytesReceived, bytesRead);
                OnReceive(_byteBuffer, bytesRead);

                // Safe to clear because OnReceive has already copied the bytes into _recvStream.
                Array.Clear(_byteBuffer, 0, _byteBuffer.Length);
                if (_client.Connected) {
                    _netStream.BeginRead(_byteBuffer, 0, MaxRead, OnRead, null);
                }
            }
            catch (IOException) {
                _logger.Debug("Connection closed (read IOException)");
                // Calls Close without forcing, so the disconnect is reported only if the state was
                // ConnectedState.
                Close();
            }
            catch (ObjectDisposedException) {
                _logger.Debug("Connection closed (read ObjectDisposedException)");
            }
            catch (Exception e) {
                _logger.Error(e.ToString());
                Close();
            }
        }

        /// <summary>
        /// Appends the new bytes at the end, rewinds, and deserializes messages while the
        /// serializer reports a whole one is present. Unread bytes are then moved to the front.
        /// </summary>
        private void OnReceive(byte[] bytes, int length) {
            _recvStream.Seek(0, SeekOrigin.End);
            _recvStream.Write(bytes, 0, length);
            _recvStream.Seek(0, SeekOrigin.Begin);
            while (_messageSerializer.ReadyToDeserialize(_recvStream)) {
                try {
                    IMessage msg = _messageSerializer.Deserialize(_recvStream);
                    NotifyDataReceived(msg);
                } catch (Exception e) {
                    _logger.Error(e.ToString());
                }
            }

            // Position 0 means nothing was consumed, so the partial data stays as it is.
            if (_recvStream.Position > 0) {
                int bytesLeft = (int)(_recvStream.Length - _recvStream.Position);
                if (bytesLeft > 0) {
                    // Example: 100 buffered bytes of which 70 were consumed. The remaining 30 move
                    // to offset 0, and the length and position both become 30.
                    Buffer.BlockCopy(_recvStream.GetBuffer(), (int)_recvStream.Position, _recvStream.GetBuffer(), 
                                     0, bytesLeft);
                    _recvStream.SetLength(bytesLeft);
                    _recvStream.Seek(bytesLeft, SeekOrigin.Begin);
                } else {
                    _recvStream.SetLength(0);
                }
            }
        }
        
        /// <summary>
        /// Closes and clears the socket, which stops the read and send loops. forceNotify covers
        /// failures before ConnectedState. Otherwise the notification runs only for the transition
        /// from connected to DisconnectedState, so repeated Close calls report once.
        /// </summary>
        private void Close(bool forceNotify = false) {
            if (_client != null) {
                _client.Close();
                _client = null;
                // A null item wakes the sending thread blocked in TryTake so that it exits.
                _waitingMessages.Add(null);
            }

            if (forceNotify || Interlocked.CompareExchange(ref _state, DisconnectedState, ConnectedState) == ConnectedState) {
                _logger.Debug("connection close.");
                try {
                    NotifyDisconnected();
                } catch (Exception e) {
                    _logger.Error(e.ToString());
                }
            }

        }

        private void NotifyConnected() {
            if (OnConnected != null) {
                // Handlers are pushed to the thread dispatcher instead of being invoked on the
                // network thread.
                _threadDispatcher.Push(OnConnected);
            }
        }

        private void NotifyDisconnected() {
            // Only the first call after each Connect gets past this exchange.
            if (Interlocked.CompareExchange(ref _disconnectedNotified, 1, 0) == 0) {
                if (OnDisconnected != null) {
                    // True only when the connection had been established. It is captured now
                    // rather than when the handler runs.
                    var state = _state;
                    // Example: a DNS failure leaves ResolveDnsState or TimeoutState, which gives
                    // false. A drop after connecting gives DisconnectedState through Close, which
                    // gives true.
                    var connected = state == ConnectedState || state == DisconnectedState;
                    _threadDispatcher.Push(()=>OnDisconnected(connected));
                }
            }
        }

        private void NotifyDataReceived(IMessage msg) {
            if (OnDataReceived != null) {
                // Each message is pushed as its own closure, which captures that message.
                _threadDispatcher.Push(() => OnDataReceived(msg));
            }
        }
    }
}
