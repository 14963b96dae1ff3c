namespace WatcherSDK
{
    /// <summary>
    /// Flags of the top byte of WatcherHeader.ComFlagsAndMsgId, already shifted into place.
    /// RetIndetify marks a request that waits for a reply, and the reply to it: both carry the
    /// request id in ReqId.
    /// </summary>
    public enum WatcherComFlag : uint
    {
        RetIndetify = 1U << 30,
    }
}
