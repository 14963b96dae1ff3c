/*
 * Plays a story video in a UniWebView placed over an NGUI widget. Check2Play asks for confirmation
 * when the device is not on Wi-Fi. Play then stops the background music, works out an on-screen
 * and an off-screen rect from the widget's screen corners, and loads a player URL built from
 * static versions that DecodeParameters sets. Each frame, Update keeps the view on screen only
 * when this object's UIControler is the top controller and no blocker or cloud covers it.
 * Otherwise the view moves off screen. OnDisable hides the view, clears its cache and restarts the
 * city music.
 */
using System.Collections;
using UnityEngine;
using UI;
using DB;

public class UniWebviewAutoPlay : MonoBehaviour
{
    [SerializeField]
    private UIWidget _widgeFrame;
    [SerializeField]
    private string _videoName;
    /// <summary>
    /// Set again on every Check2Play call.
    /// </summary>
    private bool _withSubtitle;

    private UIControler _cachedParentController;
    private UniWebView _webView;
    private string _playerVersion;

    private Rect _rectOnScreen;
    private Rect _rectOutOfScreen;
    /// <summary>
    /// Holds the last visibility applied, so WebView.Frame is written only when it changes.
    /// </summary>
    private bool _visibleOnScreen;

    /// <summary>
    /// Static and shared by every instance; DecodeParameters fills these and Play puts them into
    /// the URL.
    /// </summary>
    private static string PLAYER_VERSION;
    private static string SUBTITLE_VERSION;


    private UIControler CachedParentController
    {
        get
        {
            if (_cachedParentController == null)
            {
                // Walks up from this transform to the first ancestor that has a UIControler. If
                // none is found, the search runs again on every access.
                for (Transform t = this.transform; t != null && !_cachedParentController; t = t.parent)
                {
                    _cachedParentController = t.GetComponent<UIControler>();
                }
            }

            return _cachedParentController;
        }
    }

    protected UniWebView WebView
    {
        get
        {
            if (_webView == null)
            {
                // The UniWebView component is added on first access and reused afterwards.
                _webView = gameObject.AddComponent<UniWebView>();
            }

            return _webView;
        }
    }

    public string PlayerVersion
    {
        get
        {
            // While the value is empty, each read sends a request and returns what _playerVersion
            // holds at that moment. The callback later sets it to "1", or to the server's
            // player_version on success.
            if (string.IsNullOrEmpty(_playerVersion))
            {
                MessageHub.inst.GetPortByAction("Quest:storyVideoInfo").SendRequest(null, (bool ret, object obj) =>
                {
                    _playerVersion = "1";
                    if (ret) {
                        Hashtable data = obj as Hashtable;
                        if (data != null) {
                            _playerVersion = data["player_version"].ToString();
                        }
                    }
                }, true);
                
            }
            return _playerVersion;
        }
    }
    #region MonoBehaviour

    private void OnDisable()
    {
        if (!UniWebViewUtil.CheckSupported(false))
            return;

        AudioManager.Instance.PlayBGM("bgm_city2");
		if (_webView)
		{
			_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
		    _webView.CleanCache();
		}
	}
	#endregion

	public void Check2Play(string videoName = null, bool withSubtitle = false, bool autoPlay = true)
	{
		if (!UniWebViewUtil.CheckSupported(true))
			return;

		// A null videoName keeps the serialized or previously set name.
		if (videoName != null)
		{
			_videoName = videoName;
		}
		_withSubtitle = withSubtitle;

		NetWorkDetector.NetWorkState networkState = NetWorkDetector.Instance.GetNetWorkState();

		// Off Wi-Fi with autoPlay, a confirm popup appears: the left button plays with autoplay,
		// the right without. Off Wi-Fi without autoPlay, the video plays at once without autoplay.
		// On Wi-Fi, the autoPlay value is passed straight through.
		if (networkState != NetWorkDetector.NetWorkState.WIFI)
		{
			if (autoPlay)
			{
				MessageBoxWith2ButtonsPopup.Parameter popupParam = new MessageBoxWith2ButtonsPopup.Parameter();
				popupParam.titleString = Utils.XLAT("id_uppercase_confirm");
				popupParam.contentString = I2.Loc.ScriptLocalization.Get("toast_video_play_not_wifi", true);
				popupParam.leftLabelString = Utils.XLAT("id_uppercase_confirm");
				popupParam.rightLabelString = Utils.XLAT("id_uppercase_cancel");
				popupParam.onLeftBtnClick = () => 
				{
				    Play(true);
				};
				popupParam.onRightBtnClick = () =>
				{
					Play(false);
				};
				
				UIManager.inst.OpenPopup("MessageBoxWith2ButtonsPopup", popupParam);
			}
			else
			{
				Play(false);
			}
		}
		else 
		{
	    	Play(autoPlay);
		}
	}

	private void Play(bool auto)
	{
		AudioManager.Instance.StopCurrentBGM();

		UniWebView.SetJavaScriptEnabled(true);
		UniWebView.SetAllowInlinePlay(true);
		UniWebView.SetAllowAutoPlay(auto);
		
		Vector3[] corners = _widgeFrame.worldCorners;
		// NGUI's worldCorners are ordered bottom-left, top-left, top-right, bottom-right, so index
		// 1 is the top-left corner and index 3 the bottom-right.
		Vector3 tl = corners[1];
		Vector3 br = corners[3];
		
		tl = UIManager.inst.ui2DOverlayCamera.WorldToScreenPoint(tl);
		br = UIManager.inst.ui2DOverlayCamera.WorldToScreenPoint(br);
		
		float sx = tl.x;
		// Unity screen y counts up from the bottom; subtracting from Screen.height makes y count
		// down from the top.
		float sy = Screen.height - tl.y;
		float sw = br.x - tl.x;
		float sh = tl.y - br.y;
		// Scales from the current screen to the original resolution. For example, oriScreenHeight
		// 2160 gives a ratio of 0.5, so an x of 100 becomes 200.
		if (PlatformAdaptor.oriScreenHeight >= 1080)
		{
			float ratio = 1080f / PlatformAdaptor.oriScreenHeight;
	        sx /= ratio;
	        sy /= ratio;
	        sw /= ratio;
	        sh /= ratio;
		}
		
		// The off-screen rect keeps the same size but is shifted 10000 units left and up, so
		// hiding moves the view out of sight instead of closing it.
		int offset = 10000;
		_rectOnScreen = new Rect(sx, sy, sw, sh);
		_rectOutOfScreen = new Rect(sx - offset, sy - offset, sw, sh);
		
		// Applies the frame for the current visibility right away; SetVisibleOnScreen writes the
		// frame only when the visibility flag changes.
		Update();
		
		string _url = string.Empty;
		
		// The subtitle version goes into the query only when subtitles were asked for.
		if (_withSubtitle)
		{
			_url = string.Format("{0}/assets/story_video/player/{1}/index.html?name={2}&version={3}&lang={4}", NetApi.inst.AssetsAddrs[0], PLAYER_VERSION, _videoName, SUBTITLE_VERSION, PlayerData.inst.userData.language);
		}
		else
		{
			_url = string.Format("{0}/assets/story_video/player/{1}/index.html?name={2}&lang={3}", NetApi.inst.AssetsAddrs[0], PLAYER_VERSION, _videoName, PlayerData.inst.userData.language);
		}
		
		WebView.SetUseWideViewPort(true);
		WebView.SetLoadWithOverviewMode(true);
		WebView.SetShowSpinnerWhileLoading(false);
		WebView.SetZoomEnabled(true);
		WebView.SetVerticalScrollBarEnabled(true);
		WebView.SetHorizontalScrollBarEnabled(false);
		D.Log("WebView.Play({0})", _url);
		WebView.Load(_url, false);
		WebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}
	
	public void SetVisibleOnScreen(bool visible)
	{
		if (!UniWebViewUtil.CheckSupported(false))
			return;
		
		if (_visibleOnScreen != visible)
		{
			_visibleOnScreen = visible;
	        WebView.Frame = visible ? _rectOnScreen : _rectOutOfScreen;
	        D.Log("UniWebviewAutoPlay.SetVisibleOnScreen({0})", visible);
	    }
	}
	
	void Update()
	{
		if (!UniWebViewUtil.CheckSupported(false))
			return;

		bool visible = false;

		// While the rewards blocker is active, visible stays false and the view moves off screen.
		if (RewardsCollectionAnimator.Instance.blocker.activeInHierarchy)
		{

		}
		else
		{
			UIControler cachedController = UIManager.inst.GetTopController();
			if (cachedController == CachedParentController)
			{
				CloudScreen screen = UIManager.inst.Cloud;
				// The view shows when no cloud screen exists or the cloud screen has no cloud.
				if (!screen || !screen.HadCloud)
				{
					visible = true;
				}
			}
		}

		SetVisibleOnScreen(visible);
	}

	public static void DecodeParameters(System.Collections.Hashtable param)
	{
		if (param == null)
			return;
		
		// Null input is ignored; these statics apply to every later Play call.
		DatabaseTools.UpdateData(param, "player_version", ref PLAYER_VERSION);
		DatabaseTools.UpdateData(param, "subtitle_version", ref SUBTITLE_VERSION);
	}
}
