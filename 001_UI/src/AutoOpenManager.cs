/*
 * Runs a chain of checks after StartWork, each of which may open a popup or dialog. Before each
 * check it waits until no popup, dialog or native window is showing. RegisterAll fills three
 * queues. In the prerequisite and CheckOne queues, the first check that returns true stops the
 * rest of that queue, while every CheckAll check runs. Between the prerequisite and CheckOne
 * groups a tutorial check runs, and a running tutorial ends the chain. Leaving city mode or a
 * cloud screen stops the chain early; otherwise the complete callback fires and the CMS window is
 * tried last.
 */
using Ixnelix;

using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UI;

public class AutoOpenManager : MonoBehaviour
{
    /// <summary>
    /// The coroutine handles the groups in the order they are declared here.
    /// </summary>
    enum CheckGroup
    {
        CheckPrerequisite,
        CheckOne,
        CheckAll,
    }

    /// <summary>
    /// Set by StartWork and invoked only if the coroutine reaches its end while still in city mode.
    /// </summary>
    Action _completeCallback;

    delegate bool ConditionDelegate();

    /// <summary>
    /// Wraps a check delegate, which returns true when it opened something or handled its case.
    /// </summary>
    class CheckOperation
    {
        ConditionDelegate _conditionFunc;
        string _debugName;
        public CheckOperation(ConditionDelegate conditionFunc, string debugName)
        {
            _conditionFunc = conditionFunc;
        }

        public ConditionDelegate ConditionFunc { get { return _conditionFunc; } }
        public string DebugName { get { return _debugName; } }
    }

    /// <summary>
    /// One queue per group, created on demand. RegisterAll clears the dictionary, so each run
    /// starts from fresh queues.
    /// </summary>
    Dictionary<CheckGroup, Queue<CheckOperation>> _allCheckOperation = new Dictionary<CheckGroup, Queue<CheckOperation>>();

    Queue<CheckOperation> GetAllCheckOperation(CheckGroup checkGroup)
    {
        // Creates the queue on first request, so callers never get null for a group.
        if (!_allCheckOperation.ContainsKey(checkGroup))
        {
            _allCheckOperation.Add(checkGroup, new Queue<CheckOperation>());
        }
        return _allCheckOperation[checkGroup];
    }

    void Register(CheckGroup checkGroup, ConditionDelegate conditionFunc, string debugName = "")
    {
        Queue<CheckOperation> checkOperationQueue = GetAllCheckOperation(checkGroup);
        // Enqueued in call order, so the order of Register calls is the order in which the checks
        // run.
        checkOperationQueue.Enqueue(new CheckOperation(conditionFunc, debugName));
    }


    public static AutoOpenManager Instance
    {
        get
        {
            // Unity's bool test on an Object is also false for a destroyed component, so a
            // destroyed instance is replaced with a new persistent GameObject.
            if (!_instance)
            {
                GameObject go = new GameObject("AutoOpenManager");
                GameObject.DontDestroyOnLoad(go);
                _instance = go.AddComponent<AutoOpenManager>();
            }
            return _instance;
        }
    }

    private static AutoOpenManager _instance = null;

    Coroutine _checkCoroutine;

    /// <summary>
    /// Can be called again to restart: the callback is replaced and the queues are rebuilt before
    /// the new run starts.
    /// </summary>
    public void StartWork(Action completeCallback)
    {
        _completeCallback = completeCallback;
        StopAllCoroutines();
        if (_checkCoroutine != null)
        {
            GameEngine.Instance.StopCoroutine(_checkCoroutine);
        }
        RegisterAll();
        // The coroutine runs on GameEngine, so a run started by an earlier call is stopped there
        // through its stored handle.
        _checkCoroutine = GameEngine.Instance.StartCoroutine(CheckCoroutine());
    }

    bool UIClear
    {
        get
        {
            // The gate that every check waits on: popups and dialogs must be clear and the native
            // window count must be zero or less.
            return UIManager.inst.IsPopupClear && UIManager.inst.IsDialogClear && 
                Ixnelix.IxnelixSdk.Instance.GetNativeWindowCount () <= 0;
        }
    }

    bool ShouldTerminate
    {
        get
        {
            // Any mode other than CityMode, or a cloud screen that is up, makes the coroutine end
            // without running later checks or the callback.
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            {
                return true;
            }

            CloudScreen cs = UIManager.inst.Cloud;
            if (cs && cs.HadCloud)
            {
                return true;
            }

            return false;
        }
    }

    IEnumerator CheckCoroutine()
    {
        D.Log(Color.blue, "AutoOpenManager.CheckCoroutine");

        var checkPrerequisiteQueue = GetAllCheckOperation(CheckGroup.CheckPrerequisite);
        while (checkPrerequisiteQueue.Count > 0)
        {
            // Waits again on each pass, so a popup opened by the previous check must close before
            // the next check runs.
            yield return new WaitUntil(() => UIClear);

            if (ShouldTerminate)
            {
                yield break;
            }

            CheckOperation checkOp = checkPrerequisiteQueue.Dequeue();
            // AutoOpen is raised only while the check delegate runs and is lowered right after it
            // returns.
            UIManager.inst.AutoOpen = true;
            bool checkResult = checkOp.ConditionFunc();
            UIManager.inst.AutoOpen = false;
            D.Log("AutoOpenManager.Check Group:{0} Name:{1} CheckResult:{2}", CheckGroup.CheckPrerequisite, checkOp.DebugName, checkResult);
            if (checkResult)
            {
                // Clearing the queue ends the loop. For example, if CheckMovingAccount returns
                // true, CheckCertify never runs in this pass.
                checkPrerequisiteQueue.Clear();
            }
        }

        yield return new WaitUntil(() => UIClear);

        // If this starts a tutorial, the chain stops here and neither the later popups nor the
        // complete callback run.
        CitadelSystem.inst.CheckTutorial();
        if (TutorialManager.Instance.IsRunning)
        {
            yield break;
        }

        var checkOneQueue = GetAllCheckOperation(CheckGroup.CheckOne);
        while (checkOneQueue.Count > 0)
        {
            yield return new WaitUntil(() => UIClear);

            if (ShouldTerminate)
            {
                yield break;
            }

            CheckOperation checkOp = checkOneQueue.Dequeue();
            UIManager.inst.AutoOpen = true;
            bool checkResult = checkOp.ConditionFunc();
            UIManager.inst.AutoOpen = false;
            D.Log("AutoOpenManager.Check Group:{0} Name:{1} CheckResult:{2}", CheckGroup.CheckOne, checkOp.DebugName, checkResult);
            if (checkResult)
            {
                // At most one CheckOne popup opens per run. If CheckBackFlow returns false and
                // CheckDeepLink returns true, the seven-day, sign, activity, monthly and IAP
                // checks are dropped.
                checkOneQueue.Clear();
            }
        }

        var checkAllQueue = GetAllCheckOperation(CheckGroup.CheckAll);
        while (checkAllQueue.Count > 0)
        {
            yield return new WaitUntil(() => UIClear);

            if (ShouldTerminate)
            {
                yield break;
            }

            CheckOperation checkOp = checkAllQueue.Dequeue();
            UIManager.inst.AutoOpen = true;
            bool checkResult = checkOp.ConditionFunc();
            UIManager.inst.AutoOpen = false;
            // The result is only logged, so every CheckAll check runs, each after the screen
            // clears.
            D.Log("AutoOpenManager.Check Group:{0} Name:{1} CheckResult:{2}", CheckGroup.CheckAll, checkOp.DebugName, checkResult);
        }

        yield return new WaitUntil(() => UIClear);

        // Only the game mode is tested here; the cloud screen is not checked at this point.
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield break; }
        if (_completeCallback != null)
        {
            _completeCallback();
        }
        // CMS runs outside the queues, and its result is ignored.
        if (UIClear && !TutorialManager.Instance.IsRunning)
        {
            CheckCMS();
        }
        else
        {
            D.Log("Skip Cms.");
        }
    }

    //需要检测的弹窗照此方式构建可减少代码量

    bool CheckBackFlow()
    {
        if (BackFlowManager.Instance.ShowBackFlow)
        {
            // Goes through the priority popup queue with the AUTO_OPEN sub-priority instead of
            // opening directly.
            UI.UIManager.inst.priorityPopupQueue.OpenPopup("BackFlowLoginMainPopup", null, (int)IxnelixSubPriority.AUTO_OPEN);
            return true;
        }
        return false;
    }

    bool CheckCMS()
    {
        return CMSManager.Instance.ShowWindow();
    }

    bool CheckMovingAccount()
    {
        if (AccountMovePayload.Instance.IsMovingAccount)
        {
            AccountMovePayload.Instance.ShowAccountMove();
            return true;
        }
        return false;
    }

    bool CheckDeepLink()
    {
        return AccountManager.Instance.CheckDeepLink();
    }

    bool CheckCertify()
    {
        if (AccountManager.Instance.NeedToShowCertifying())
        {
            AccountManager.Instance.ShowCertifying();
            return true;
        }
        return false;
    }

    bool CheckSevenDay()
    {
        if (Utils.IsShowSevenDay())
        {
            UIManager.inst.OpenDlg("Activity/SevenDaysEventDlg", null, true, true, true);
            // Records the server time of this showing under a uid-scoped key, and saves it at
            // once.
            PlayerPrefsEx.SetIntByUid("seven_days_show_time", NetServerTime.inst.ServerTimestamp);
            PlayerPrefsEx.Save();
            return true;
        }
        return false;
    }

    bool CheckThreeYearSuperLogin()
    {
        if (SuperLoginPayload.Instance.CanClaimRewardToday("super_log_in_anniversary_3"))
        {
            UIManager.inst.OpenPopup("SuperLogin/SuperLoginThreeYearPopup", null);
            return true;
        }

        return false;
    }

    bool CheckThreeYearActivityList()
    {
        if (!SuperLoginPayload.Instance.IsThreeYearSuperLoginOn && ActivityManager.Instance.threeYearActivityData.IsActivityOn)
        {
            UIManager.inst.OpenPopup("ThreeYearActivityListPopup", null);
            return true;
        }

        return false;
    }

    bool CheckSeasonTicket()
    {
        if (SeasonTicketManager.Instance.IsOpen() && SeasonTicketManager.Instance.IsStrongHoldLevel() && SeasonTicketManager.Instance.HaveNotOpenActivatePopup())
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketActivatePopup", null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true at most once per 86400 seconds for a key, saving the current server time when
    /// it does. With a stored 1000, a server time of 87401 gives a gap of 86401, which is over the
    /// limit, so it returns true; at 87400 it returns false.
    /// </summary>
    bool CheckIsShownToday(string key)
    {
        int tsOld = PlayerPrefsEx.GetIntByUid(key);
        if (NetServerTime.inst.ServerTimestamp - tsOld > 86400)
        {
            //一天显示一次的话
            PlayerPrefsEx.SetIntByUid(key, NetServerTime.inst.ServerTimestamp);
            PlayerPrefsEx.Save();
            return true;
        }
        return false;
    }

    bool CheckSignPopup()
    {
        if (!Utils.IsSignedIn())
        {
            // Queued with priority 2 and flagged as coming from the first loading.
            UIManager.inst.priorityPopupQueue.OpenPopup("Sign/SignPopup", new SignPopup.Parameter() { isFromFirstLoading = true }, 2);
            return true;
        }
        return false;
    }

    bool CheckActivityCenter()
    {
        // Opens when more than 86400 seconds have passed since ActivityManager's stored time. The
        // current time is written under a uid-scoped key before the dialog opens.
        if (NetServerTime.inst.ServerTimestamp - ActivityManager.Instance.loc_knightShowTime > 86400)
        {
            PlayerPrefsEx.SetIntByUid("activity_kngith_start_show_time", NetServerTime.inst.ServerTimestamp);
            PlayerPrefsEx.Save();

            UIManager.inst.OpenDlg("Activity/CalendarMainDlg", new CalendarMainDlg.Parameter() { isFromFirstLoading = true }, true, true, true);
            return true;
        }
        return false;
    }

    bool CheckMonthlySpecialPackage()
    {
        // Same 86400-second gate as the activity center, using its own stored time and key.
        if (NetServerTime.inst.ServerTimestamp - ActivityManager.Instance.loc_monthlySpecialTime > 86400)
        {
            PlayerPrefsEx.SetIntByUid("monthly_special_show_time", NetServerTime.inst.ServerTimestamp);
            PlayerPrefsEx.Save();

            Utils.ShowMonthlySpecialStore(new IAPStoreMonthlySpecialDlg.Parameter() { groupId = null, enterSource = null, displayType = IAPStoreMonthlySpecialDlg.Parameter.DisplayType.MonthlySpecial, isFromFirstLoading = true }) ;
            return true;
        }
        return false;
    }

    bool CheckIapRecommand()
    {
        // Cities below level 6 never get the recommendation.
        if (PlayerData.inst.playerCityData.level < 6)
        {
            return false;
        }

        return Utils.ShowRecommendIAPPackagePopupByPolicy(true);
    }

    bool CheckAnnouncement()
    {        
        return GameLoggedonAnnouncementPayload.Instance.CheckToShow();
    }

    public void RegisterAll()
    {
        // Clearing first keeps a repeated StartWork from queueing each check twice. The order
        // below sets which popup wins within each group.
        _allCheckOperation.Clear();

        //Prerequsite
        Register(CheckGroup.CheckPrerequisite, CheckMovingAccount);
        Register(CheckGroup.CheckPrerequisite, CheckCertify);

        //Only One Popup Display
        Register(CheckGroup.CheckOne, CheckBackFlow);
        Register(CheckGroup.CheckOne, CheckDeepLink);
        Register(CheckGroup.CheckOne, CheckSevenDay); 
        Register(CheckGroup.CheckOne, CheckSignPopup);
        Register(CheckGroup.CheckOne, CheckActivityCenter);
        Register(CheckGroup.CheckOne, CheckMonthlySpecialPackage);
        Register(CheckGroup.CheckOne, CheckIapRecommand);

        //More Than One Popup Display    
        Register(CheckGroup.CheckAll, CheckThreeYearSuperLogin);
        Register(CheckGroup.CheckAll, CheckThreeYearActivityList);
        Register(CheckGroup.CheckAll, CheckSeasonTicket);
        Register(CheckGroup.CheckAll, CheckAnnouncement);
    }
}
