// Stand-in for UniWebViewUtil: whether a web view can be shown on this device (showTip: tell the
// user when not). The UniWebView stand-in runs everywhere, so it always can.
public static class UniWebViewUtil
{
	public static bool CheckSupported (bool showTip) { return true; }
}
