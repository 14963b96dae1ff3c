using System;
using System.Diagnostics;

/// <summary>
/// The server's clock: set from the login reply, then kept by the local clock. Once StartSyncTime
/// has run, every request reply's "time" sets it again.
/// </summary>
public class NetServerTime
{
    public static NetServerTime inst = new NetServerTime();

    private double _serverTime;
    private readonly Stopwatch _sinceSet = Stopwatch.StartNew();

    public bool IsSyncing { get; private set; }

    /// <summary>The server time in seconds, with its fraction.</summary>
    public double UpdateTime
    {
        get { return _serverTime + _sinceSet.Elapsed.TotalSeconds; }
    }

    public int ServerTimestamp
    {
        get { return (int)UpdateTime; }
    }

    public void SetServerTime(double seconds)
    {
        _serverTime = seconds;
        _sinceSet.Restart();
    }

    public void StartSyncTime()
    {
        IsSyncing = true;
    }

    /// <summary>Whether the time falls on the server's current UTC day.</summary>
    public bool IsToday(double seconds)
    {
        return (long)seconds / 86400 == ServerTimestamp / 86400;
    }

    /// <summary>Seconds left until the next UTC midnight on the server's clock.</summary>
    public long TodayLeftTimeUTC()
    {
        return 86400 - ServerTimestamp % 86400;
    }
}
