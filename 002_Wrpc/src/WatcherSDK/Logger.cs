using System;
using Network;

namespace WatcherSDK
{
    /// <summary>
    /// Writes the network layer's log to the engine's log, from the given LogLevel up.
    /// </summary>
    public class Logger : ILogger
    {
        private readonly int _level;

        public Logger(int level)
        {
            _level = level;
        }

        public void Debug(string format, params object[] args)
        {
            if (_level <= (int)LogLevel.DEBUG)
            {
                UnityEngine.Debug.Log("[WatcherSDK] " + Format(format, args));
            }
        }

        public void Error(string format, params object[] args)
        {
            if (_level <= (int)LogLevel.ERROR)
            {
                UnityEngine.Debug.LogError("[WatcherSDK] " + Format(format, args));
            }
        }

        public void Exception(Exception e)
        {
            Error(e.ToString());
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
