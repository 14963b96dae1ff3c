namespace WatcherSDK
{
    /// <summary>
    /// Lowest level that a Logger writes.
    /// </summary>
    public enum LogLevel
    {
        DEBUG = 0,
        INFO = 1,
        ERROR = 2,
    }
}
