using System;
using System.Net;

namespace Network
{
    /// <summary>
    /// A client connection to one server: its events are raised through the thread dispatcher it
    /// was given.
    /// </summary>
    public interface IConnection : IDisposable
    {
        int Delay { get; set; }
        bool Connected { get; }
        IPAddress ResolvedIPAddress { get; }
        event Action OnConnected;
        event Action<bool> OnDisconnected;
        event Action<IMessage> OnDataReceived;
        void Connect(int timeout);
        void Disconnect();
        void Send(IMessage msg);
    }
}
