/*
 * HUD entry for the three-year activity. Its GameObject is active only while the activity is on,
 * and it shows the time left, updated every second. Init subscribes to activity data updates and
 * the once-per-second tick, and Dispose removes both subscriptions. Clicking it opens the activity
 * list popup.
 */
using UnityEngine;

public class ThreeYearHud : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField]
    private UILabel _labelLeftTime;

    /// <summary>
    /// Holds the HUD GameObject while it is initialized and null after Dispose.
    /// ThreeYearSuperLoginFinishPopup reads it to attach a hint.
    /// </summary>
    public static GameObject CurrentInstance;
    private bool _activityOn;

    /// <summary>
    /// Setting this also activates or deactivates the HUD's GameObject, so visibility always
    /// follows the flag.
    /// </summary>
    private bool ActivityOn
    {
        get { return _activityOn; }
        set
        {
            _activityOn = value;
            gameObject.SetActive(_activityOn);
        }
    }

    public GameObject Go
    {
        get { return gameObject; }
    }

    /// <summary>
    /// Dispose must be called to undo both subscriptions. The active state is set from the current
    /// data at once, without waiting for an event.
    /// </summary>
    public void Init()
    {
        ActivityManager.Instance.onActivityDataUpdate += OnActivityDataUpdated;
        Oscillator.Instance.secondEvent += OnSecondTick;
        CurrentInstance = gameObject;
        ActivityOn = ActivityManager.Instance.threeYearActivityData.IsActivityOn;
    }

    public void Dispose()
    {
        ActivityManager.Instance.onActivityDataUpdate -= OnActivityDataUpdated;
        Oscillator.Instance.secondEvent -= OnSecondTick;
        CurrentInstance = null;
    }

    public bool Visible
    {
        get { return ActivityOn; }
    }

    private void OnActivityDataUpdated()
    {
        ActivityOn = ActivityManager.Instance.threeYearActivityData.IsActivityOn;
    }

    /// <summary>
    /// The tick only hides the HUD or refreshes the timer. Once hidden, the HUD comes back only
    /// through an activity data update.
    /// </summary>
    private void OnSecondTick(int delta)
    {
        if (ActivityOn)
        {
            var data = ActivityManager.Instance.threeYearActivityData;

            if (!data.IsActivityOn)
            {
                ActivityOn = false;
            }
            else
            {
                UpdateTime();
            }
        }
    }

    private void UpdateTime()
    {
        var data = ActivityManager.Instance.threeYearActivityData;
        _labelLeftTime.text = Utils.FormatTime(data.LeftTime, true, false, true);
    }

    public void OnClicked()
    {
        D.Log("ThreeYearHud.OnClicked");
        UI.UIManager.inst.OpenPopup("ThreeYearActivityListPopup");
        // Clears the hint attached to this HUD, such as the one mounted when
        // ThreeYearSuperLoginFinishPopup closes.
        LinkerHub.Instance.DisposeHint(transform);
    }
}
