using System;

namespace Network
{
    /// <summary>
    /// Log sink of the network layer.
    /// </summary>
    public interface ILogger
    {
        void Debug(string format, params object[] args);
        void Error(string format, params object[] args);
        void Exception(Exception e);
    }
}
