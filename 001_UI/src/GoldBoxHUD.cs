/*
 * Right-anchored HUD button for the gold box activity. Init wires the click and subscribes to the
 * per-second tick, the activity-data response and activity updates, and Dispose removes them. Each
 * tick hides the button in Alliance1v1Mode and otherwise shows it only while the activity is open,
 * with a countdown. A click opens the introduction popup or requests activity data, and the
 * response opens the main dialog.
 */
using UnityEngine;

[HUDDetail("GoldBoxHUD", "Prefab/UI/Huds/PublicHudEntrance/GoldBoxHUD", ENUM_HUDAnchor.Right)]
public class GoldBoxHUD : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private UILabel _labelRemainTime;
    [SerializeField]
    private GameObject _redPointObj;
    [SerializeField]
    private Color _colorNormal = Color.white;
    [SerializeField]
    private Color _colorWillEnd = Color.red;

    public GameObject Go { get { return gameObject; } }

    public void Init()
    {
        UIEventListener.Get(gameObject).onClick = go => OnHUDClicked();
        Oscillator.Instance.secondEvent += OnSecond;
        GoldBoxManager.Instance.OnResponseGetGoldBoxActivityData += OnResponseGetGoldBoxActivityData;
        ActivityManager.Instance.onActivityDataUpdate += OnActivityDataUpdate;
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecond;
        GoldBoxManager.Instance.OnResponseGetGoldBoxActivityData -= OnResponseGetGoldBoxActivityData;
        ActivityManager.Instance.onActivityDataUpdate -= OnActivityDataUpdate;
    }

    /// <summary>
    /// Uses activeInHierarchy, so a hidden parent also reads as not visible; the value is compared
    /// before toggling so _root changes only when needed.
    /// </summary>
    public bool Visible { get { return _root.activeInHierarchy; } }

    private void OnSecond(int second)
    {
        bool bShow = false;
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            if (Visible != bShow)
                NGUITools.SetActive(_root, bShow);
            return;
        }

        // Open means the data is non-empty, started and within its limit.
        var activityData = ActivityManager.Instance.goldBoxActivityData;
        if (IsOpen())
        {
            bShow = true;
            Color color = _colorNormal;
            // Counts down to showEndTime in the normal colour, or to EndTime in the warning colour
            // once isShow() is true. For example, EndTime 1000 at server time 940 shows 60
            // seconds.
            long time = activityData.showEndTime;
            if (activityData.isShow())
            {
                time = activityData.EndTime;
                color = _colorWillEnd;
            }
            NGUITools.SetActive(_redPointObj, GoldBoxManager.Instance.IsHUDRed);
            long remainTime = time - NetServerTime.inst.ServerTimestamp;
            var remainTimeFormat = Utils.FormatTime(remainTime, true, false, true);
            _labelRemainTime.text = remainTimeFormat;
            _labelRemainTime.color = color;
        }

        if (Visible != bShow)
            NGUITools.SetActive(_root, bShow);
    }

    public void OnHUDClicked()
    {
        if (IsOpen())
        {
            var activityData = ActivityManager.Instance.goldBoxActivityData;
            // The introduction popup shows during the isShow phase or on first open; otherwise
            // data is requested and the main dialog opens from OnResponseGetGoldBoxActivityData.
            if (activityData.isShow() || GoldBoxManager.Instance.IsFirstOpen)
            {
                UI.UIManager.inst.OpenPopup("GoldBox/GoldBoxIntroducePopup", null);
                GoldBoxManager.Instance.TraceClick("MainBtn", "PublicHUD", "IndroducePopup");
            }
            else
            {
                GoldBoxManager.Instance.SendRequestGetGoldBoxActivityData();
                GoldBoxManager.Instance.TraceClick("MainBtn", "PublicHUD", "GoldBoxMainDialog");
            }
            if (GoldBoxManager.Instance.IsHUDRed)
            {
                // Keyed by season, so clicking while the red point is shown is recorded once per
                // season.
                string key = $"{activityData.seasonId}_GoldBoxShowRed";
                PlayerPrefsEx.SetInt(key, 1);
            }
        }
    }

    private bool IsOpen()
    {
        var activityData = ActivityManager.Instance.goldBoxActivityData;
        return !activityData.IsEmpty() && activityData.IsStart() && activityData.IsLimit();
    }

    /// <summary>
    /// Checks IsOpen again, since the activity may have closed while the request was pending.
    /// </summary>
    private void OnResponseGetGoldBoxActivityData()
    {
        if (IsOpen())
        {
            UI.UIManager.inst.OpenDlg("GoldBox/GoldBoxMainDialog", null, true, true, true);
        }
    }

    private void OnActivityDataUpdate()
    {
        // Removing every handler before adding it back keeps each one registered once. The -1
        // argument is ignored by OnSecond, which redraws at once instead of waiting for the next
        // tick.
        Dispose();
        Init();
        OnSecond(-1);
    }
}
