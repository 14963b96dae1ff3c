namespace WatcherSDK
{
    /// <summary>
    /// Message ids of the Watcher layer itself, above the ids of the services it carries.
    /// Handshake: the client's first message; the server answers it with the connection id in N64
    /// and the fingerprint as a string payload. ErrorReply: the server's answer to a request that
    /// failed, with the request's ReqId and the error text as payload.
    /// </summary>
    public enum WatcherMessageId : uint
    {
        Handshake = 0xFFFF00,
        ErrorReply = 0xFFFF01,
    }
}
