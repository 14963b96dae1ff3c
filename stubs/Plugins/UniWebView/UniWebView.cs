// Stand-in for the UniWebView plug-in (a native web view over the game): there is no browser here;
// the view keeps its settings, its page address, its frame and whether it is shown.
using UnityEngine;

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top,
	Left,
	Bottom,
	Right,
}

public class UniWebView : MonoBehaviour
{
	public delegate void TransitionCompletedDelegate ();

	static public bool JavaScriptEnabled { get; private set; }
	static public bool AllowInlinePlay { get; private set; }
	static public bool AllowAutoPlay { get; private set; }

	public static void SetJavaScriptEnabled (bool enabled) { JavaScriptEnabled = enabled; }
	public static void SetAllowInlinePlay (bool flag) { AllowInlinePlay = flag; }
	public static void SetAllowAutoPlay (bool flag) { AllowAutoPlay = flag; }

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public Rect Frame { get; set; }

	public bool UseWideViewPort { get; private set; }
	public bool LoadWithOverviewMode { get; private set; }
	public bool ShowSpinnerWhileLoading { get; private set; }
	public bool ZoomEnabled { get; private set; }
	public bool VerticalScrollBarEnabled { get; private set; }
	public bool HorizontalScrollBarEnabled { get; private set; }

	public void SetUseWideViewPort (bool flag) { UseWideViewPort = flag; }
	public void SetLoadWithOverviewMode (bool flag) { LoadWithOverviewMode = flag; }
	public void SetShowSpinnerWhileLoading (bool flag) { ShowSpinnerWhileLoading = flag; }
	public void SetZoomEnabled (bool enabled) { ZoomEnabled = enabled; }
	public void SetVerticalScrollBarEnabled (bool enabled) { VerticalScrollBarEnabled = enabled; }
	public void SetHorizontalScrollBarEnabled (bool enabled) { HorizontalScrollBarEnabled = enabled; }

	public void Load (string url, bool skipEncoding = false) { Url = url; }

	public bool Show (bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, TransitionCompletedDelegate completionHandler = null)
	{
		Visible = true;
		if (completionHandler != null) completionHandler();
		return true;
	}

	public bool Hide (bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, TransitionCompletedDelegate completionHandler = null)
	{
		Visible = false;
		if (completionHandler != null) completionHandler();
		return true;
	}

	/// <summary>
	/// Drops the pages the view cached; the page on show stays loaded.
	/// </summary>
	public void CleanCache () { }
}
