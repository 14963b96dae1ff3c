/// <summary>
/// Logs how long each step of a screen's state chain took, in seconds.
/// </summary>
public static class ClientPerformanceTracer
{
    /// <summary>
    /// Every public method routes here with its step word; {2:0.000} prints seconds to three
    /// decimals, so 0.25 becomes "0.250s".
    /// </summary>
    static void Trace(string step, string ui, float seconds)
    {
        D.Trace("[Performance] {0} {1}: {2:0.000}s", step, ui, seconds);
    }

    /// <summary>
    /// Callers measure the duration themselves and pass it in seconds; these methods only log it.
    /// </summary>
    public static void TraceTimeCreateUI(string ui, float seconds) { Trace("Create", ui, seconds); }
    public static void TraceTimeOpenUI(string ui, float seconds) { Trace("Open", ui, seconds); }
    public static void TraceTimeShowUI(string ui, float seconds) { Trace("Show", ui, seconds); }
    public static void TraceTimeHideUI(string ui, float seconds) { Trace("Hide", ui, seconds); }
    public static void TraceTimeCloseUI(string ui, float seconds) { Trace("Close", ui, seconds); }
    public static void TraceTimeDestroyUI(string ui, float seconds) { Trace("Destroy", ui, seconds); }
}
