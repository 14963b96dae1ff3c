namespace WatcherSDK
{
    /// <summary>
    /// How much of its traffic a WatcherConnection logs: from MEDIUM on, the header of every
    /// message sent and received; from HIGH on, the payload too.
    /// </summary>
    public enum DebugLevel
    {
        NONE = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3,
    }
}
