/*
 * Routes messages arriving on a WatcherConnection to callbacks kept in two maps: one-shot reply
 * handlers keyed by request id, and standing functions keyed by message id. A sender takes an id
 * from GetNextRequestId and registers its reply handler under that id before the request goes out,
 * so the reply can find it. Dispatch tries the reply map first, then the function map, and
 * otherwise logs the message and raises UnhandledMessage.
 */
using System;
using System.Collections.Generic;
using Network;
using WatcherSDK;

namespace Wrpc
{
    /// <summary>
    /// Hands each received message to its handler: a reply (RetIndetify set) to the one-shot
    /// handler registered for its request id, any other message to the function registered for its
    /// message id. A message that neither takes raises UnhandledMessage.
    /// </summary>
    public class MessageDispatcher : IDisposable
    {
        private readonly ILogger _logger;
        private readonly Dictionary<uint, Action<WatcherConnection, IMessage>> _functions =
            new Dictionary<uint, Action<WatcherConnection, IMessage>>();
        private readonly Dictionary<uint, Action<WatcherConnection, IMessage>> _replies =
            new Dictionary<uint, Action<WatcherConnection, IMessage>>();
        private uint _lastRequestId;

        public event Action<IMessage> UnhandledMessage;

        public MessageDispatcher(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Pre-increments, so the ids run 1, 2, 3 and onward; in an unchecked context the counter
        /// wraps to 0 after uint.MaxValue.
        /// </summary>
        public uint GetNextRequestId()
        {
            return ++_lastRequestId;
        }

        /// <summary>
        /// Registering a message id that is already present replaces the earlier function.
        /// </summary>
        public void RegisterFunction(uint msgId, Action<WatcherConnection, IMessage> function)
        {
            _functions[msgId] = function;
        }

        /// <summary>
        /// Registering a request id that is already present replaces the earlier handler.
        /// </summary>
        public void RegisterReplyMessage(uint reqId, Action<WatcherConnection, IMessage> handler)
        {
            _replies[reqId] = handler;
        }

        public void Dispatch(WatcherConnection connection, IMessage message)
        {
            // Throws InvalidCastException if the message is not a WatcherMessageBase.
            var header = ((WatcherMessageBase)message).Header;
            Action<WatcherConnection, IMessage> handler;
            // A reply whose request id has no registered handler falls through to the message-id
            // lookup below.
            if ((header.ComFlag & (uint)WatcherComFlag.RetIndetify) != 0 && _replies.TryGetValue(header.ReqId, out handler))
            {
                // Removed before the call, so each reply handler runs at most once, and a handler
                // that registers again under the same id keeps its new entry.
                _replies.Remove(header.ReqId);
                handler(connection, message);
            }
            else if (_functions.TryGetValue(header.MsgId, out handler))
            {
                handler(connection, message);
            }
            else
            {
                _logger.Error("No handler for message {0} (request {1})", header.MsgId, header.ReqId);
                // The error is logged either way; the event is raised only when something has
                // subscribed.
                if (UnhandledMessage != null)
                {
                    UnhandledMessage(message);
                }
            }
        }

        /// <summary>
        /// Only empties the two maps; UnhandledMessage subscribers stay attached.
        /// </summary>
        public void Dispose()
        {
            _functions.Clear();
            _replies.Clear();
        }
    }
}
