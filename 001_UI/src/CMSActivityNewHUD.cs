/*
 * HUD entrance for one CMS activity, chosen by the serialized _cmsActivityType. Init subscribes to
 * the manager's data update, a per-second tick, tutorial completion and two server push actions,
 * then draws the UI; Dispose removes the same handlers and destroys the effect. Activity data is
 * looked up lazily by type and cached; the cache is dropped on each manager update. Visibility,
 * red point, name label, countdown and a looped effect instance are all derived from that data and
 * the server time. A click opens the matching SDK window, or for the anniversary type may first
 * run a one-time tutorial.
 */
using UnityEngine;

public class CMSActivityNewHUD : MonoBehaviour, SimpleContainer.IElement
{
    [SerializeField] private GameObject _rootNode;
    [SerializeField] private GameObject _redPointNode;
    [SerializeField] private UILabel _labelNames;
    [SerializeField] private UILabel _labelTime;
    [SerializeField] private string _cmsActivityType;
    
    //活动数据
    private bool _initialize = false;
    private string _vfxName = string.Empty;
    private CMSActivityData _activityData;
    /// <summary>
    /// Cached lookup; stays null while the manager has no entry of this type, and is retried on
    /// each access until one appears.
    /// </summary>
    protected CMSActivityData ActivityData
    {
        get
        {
            if (_activityData == null)
            {
                _activityData = CMSActivityManager.Instance.GetDataByType(_cmsActivityType);
            }
            return _activityData;
        }
    }
    
    private GameObject _vfxObj;
    const string _vfxPath = "Prefab/IAP/";
    /// <summary>
    /// Set when the click starts the tutorial, so OnTutotialFinished opens the anniversary window
    /// only after a tutorial this HUD started.
    /// </summary>
    bool _tutorialTriggered = false;

    void Start()
    {
        // Init may already have been run by the container through the IElement interface; the flag
        // keeps handlers from being added twice.
        if (!_initialize)
        {
            Init();
        }
    }

    void OnDestroy()
    {
        if (_initialize)
        {
            Dispose();
        }
    }

    public GameObject Go { 
        get { return this.gameObject; }
    }
    
    public void Init()
    {
        if (_initialize)
            return;

        CMSActivityManager.Instance.OnCMSActivityDataUpdate += OnCMSActivityDataUpdate;
        Oscillator.Instance.secondEvent += OnSecond;
        TutorialManager.Instance.onTutotialFinished += OnTutotialFinished;
        
        MessageHub.inst.GetPortByAction("cms_operation_quest_update_level").AddEvent(OnCMSActivityUpdated);
        MessageHub.inst.GetPortByAction("cms_operation_quest_close_activity").AddEvent(OnCMSQuestCloseActivity);

        UpdateUI();
        _initialize = true;
    }

    /// <summary>
    /// Removes the handlers added in Init; OnDestroy also calls it once Init has run.
    /// _initialize is not reset here.
    /// </summary>
    public void Dispose()
    {
        CMSActivityManager.Instance.OnCMSActivityDataUpdate -= OnCMSActivityDataUpdate;
        Oscillator.Instance.secondEvent -= OnSecond;
        TutorialManager.Instance.onTutotialFinished -= OnTutotialFinished;
        
        MessageHub.inst.GetPortByAction("cms_operation_quest_update_level").RemoveEvent(OnCMSActivityUpdated);
        MessageHub.inst.GetPortByAction("cms_operation_quest_close_activity").RemoveEvent(OnCMSQuestCloseActivity);
        DeleteVFX();
    }
    
    public bool Visible
    {
        get
        {
            // Shown while the activity is on and the server time is before either the end time or
            // the reward end time. Example: endTime 1000, rewardEndTime 1600, server time 1200
            // gives true because 1200 < 1600.
            return ActivityData != null && 
                   ActivityData.status &&
                   (NetServerTime.inst.ServerTimestamp < ActivityData.endTime ||
                    NetServerTime.inst.ServerTimestamp < ActivityData.rewardEndTime);
        }
    }

    private void OnCMSActivityDataUpdate()
    {
        // Manager Decode replaced the data objects, so the cached one is cleared and fetched again
        // through ActivityData.
        _activityData = null;
        UpdateUI();
    }

    private void OnCMSActivityUpdated(object obj)
    {
        // Only the framework activity reacts to level updates, by raising its red point.
        if (ActivityData != null && CMSActivityType.FRAMEWORK_ACTIVITY == _cmsActivityType)
        {
            ActivityData.HasRedPoint = true;
            UpdateUI();
        }
    }

    //收到活动结束推送
    private void OnCMSQuestCloseActivity(object obj)
    {
        if (ActivityData != null && CMSActivityType.FRAMEWORK_ACTIVITY == _cmsActivityType)
        {
            // Zeroing both times makes Visible false and turns the countdown negative.
            ActivityData.endTime = 0;
            ActivityData.rewardEndTime = 0;
            UpdateUI();
        }
    }

    void OnSecond(int time)
    {
        UpdateTime();
    }

    private void UpdateUI()
    {
        if (ActivityData != null)
        {
            if (_labelNames)
            {
                _labelNames.text = CMSActivityManager.Instance.GetNameByType(_cmsActivityType);                
            }
            
            // Visible, applied at the end of UpdateUI, sets the root's final state.
            Utils.SetActive(_rootNode, NetServerTime.inst.ServerTimestamp < ActivityData.rewardEndTime);
            Utils.SetActive(_redPointNode, ActivityData.HasRedPoint);
            // The same type gives the same name, so after the first call SetVFX leaves the effect
            // in place.
            SetVFX(CMSActivityManager.Instance.GetVfxNameByType(_cmsActivityType));
        }
        Utils.SetActive(_rootNode, Visible);
        UpdateTime();
    }
    
    private void UpdateTime()
    {
        // Without data or a time label there is nothing to update.
        if (ActivityData == null || !_labelTime)
        {
            return;
        }

        long serverTime = NetServerTime.inst.ServerTimestamp;
        
        //活动结束
        if (serverTime < ActivityData.endTime)
        {
            _labelTime.text = Utils.FormatTime(ActivityData.endTime - serverTime, true, false, true);
        }
        //兑换
        else
        {
            _labelTime.text = Utils.FormatTime(ActivityData.rewardEndTime - serverTime, true, false, true);
        }
    }
    
    private void SetVFX(string vfxUsedName)
    {
        // Loads and instantiates only when the name changes. The name is stored even if loading
        // fails, so a missing prefab is not retried until DeleteVFX clears the name.
        if (_vfxName != vfxUsedName)
        {
            DeleteVFX();
            _vfxName = vfxUsedName;

            _vfxObj = AssetManager.Instance.HandyLoad(_vfxPath + _vfxName, typeof(GameObject)) as GameObject;

            if (_vfxObj != null)
            {
                _vfxObj = Instantiate(_vfxObj);
                // The effect is parented to the root node, so it shows and hides with the
                // entrance.
                _vfxObj.transform.parent = _rootNode.transform;
                _vfxObj.transform.localPosition = Vector3.zero;
                _vfxObj.transform.localScale = Vector3.one;
            }
        }
    }

    private void DeleteVFX()
    {
        // Clearing the name lets the next SetVFX call load again.
        _vfxName = string.Empty;
        
        if (_vfxObj != null)
        {
            Destroy (_vfxObj);
            _vfxObj = null;
        }
    }

    public void OnEntranceClick()
    {
        if (ActivityData != null)
        {
            switch (_cmsActivityType)
            {
                case CMSActivityType.FRAMEWORK_ACTIVITY:
                    //跳转到CMS活动
                    Ixnelix.IxnelixSdkUtils.Instance.sendMessageToCmsSDK(
                        Utils.Object2Json(Utils.Hash(
                            "method", "showGameActivityWindow", 
                            "parameters", null)));
                    CMSManager.Instance.SendActivityEntryBI("Framework");
                    break;
                case CMSActivityType.ANNIVERSARY:
                    // The tutorial runs while the per-user flag is 0 or less; it stores 1, which
                    // fails that test on later clicks.
                    if (!_redPointNode && PlayerPrefsEx.GetIntByUid("cms_little_girl_tutorial",0) <= 0)
                    {
                        _tutorialTriggered = true;
                        NewTutorial.Instance.TriggerLittleGirlTutorial();
                        PlayerPrefsEx.SetIntByUid("cms_little_girl_tutorial", 1);
                    }
                    else
                    {
                        //跳转到周年庆活动
                        Ixnelix.IxnelixSdkUtils.Instance.sendMessageToCmsSDK(
                            Utils.Object2Json(Utils.Hash(
                                "method", "showAnniversaryWindow", 
                                "parameters", null)));
                    }
                    CMSManager.Instance.SendActivityEntryBI("Anniversary");
                    break;
                default:
                    break;
            }
            
            // Any click on an existing activity clears the red point locally and redraws.
            ActivityData.HasRedPoint = false;
            UpdateUI();
        }
    }

    private void OnTutotialFinished()
    {
        // Opens the anniversary window that the click deferred in favor of the tutorial; the flag
        // is reset so it happens once per triggered tutorial.
        if (_tutorialTriggered && _cmsActivityType == CMSActivityType.ANNIVERSARY && !_redPointNode)
        {
            Ixnelix.IxnelixSdkUtils.Instance.sendMessageToCmsSDK(
                Utils.Object2Json(Utils.Hash(
                    "method", "showAnniversaryWindow",
                    "parameters", null)));
            _tutorialTriggered = false;
        }
    }
}
