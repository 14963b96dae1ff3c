using UnityEngine;

/// <summary>
/// The game's log: formats its message (string.Format when arguments are given) and hands it to the
/// engine's Debug log at the matching level.
/// </summary>
public static class D
{
    static string Format(string format, object[] args)
    {
        if (format == null)
            return string.Empty;
        return (args == null || args.Length == 0) ? format : string.Format(format, args);
    }

    public static void Log(string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void Log(Color color, string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void Trace(string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void Warn(string format, params object[] args)
    {
        Debug.LogWarning(Format(format, args));
    }

    public static void Error(string format, params object[] args)
    {
        Debug.LogError(Format(format, args));
    }

    public static void error(string format, params object[] args)
    {
        Error(format, args);
    }
}
