/*
 * Sends a WatcherConnection's incoming messages to its own MessageDispatcher, and passes the
 * payload of any message the dispatcher does not handle to an optional error handler. Dispose
 * removes both subscriptions.
 */
using System.IO;
using Network;
using WatcherSDK;

namespace Wrpc {
	public class ClientStubBase : System.IDisposable {
		protected WatcherConnection _connection;
		protected ILogger _logger;
		protected MessageDispatcher _dispatcher;
		protected IErrorHandler _handler;

		public System.Action<IMessage> OnSend;
		/// <summary>
		/// One 1 KB buffer that subclasses share through the MemoryStream property.
		/// </summary>
		private MemoryStream _ms = new MemoryStream(1024);

		public ClientStubBase(WatcherConnection conn, IErrorHandler handler, ILogger logger) {
			_connection = conn;
			_logger = logger;
			_handler = handler;
			_dispatcher = new MessageDispatcher(logger);
			_dispatcher.UnhandledMessage += OnUnhandledMessage;
			conn.OnDataReceived += OnDataReceived;
		}

		protected MemoryStream MemoryStream
		{
			get {
				return _ms;
			}
		}

		public WatcherConnection Connection
		{
			get {
				return _connection;
			}
		}

		void OnUnhandledMessage(IMessage msg) {
			if (_handler != null) {
				// Unhandled messages must be WatcherMessage<string>. Any other type makes this
				// cast throw InvalidCastException.
				_handler.OnError(((WatcherMessage<string>)msg).Payload);
			}
		}

		void OnDataReceived(IMessage message) {
			_dispatcher.Dispatch(_connection, message);
		}

		/// <summary>
		/// Removes the handlers added in the constructor, so the connection no longer reaches this
		/// object.
		/// </summary>
		public void Dispose()
		{
			if (_dispatcher != null) {
				_dispatcher.UnhandledMessage -= OnUnhandledMessage;
				_dispatcher.Dispose();
			}

			if (_connection != null) {
				_connection.OnDataReceived -= OnDataReceived;
			}
		}
	}
}
