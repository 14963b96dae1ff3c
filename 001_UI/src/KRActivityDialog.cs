/*
 * Shows a task-and-chest activity panel driven by KRActivityManager. OnShow caches the chest and
 * task lists, wires the list callbacks, subscribes to the close, claim and stage-claim events and
 * the per-second tick, then draws everything. OnHide removes the same handlers and disposes both
 * lists, so the two methods must stay paired. Chests are placed along the progress bar in
 * proportion to the task count they require, and the completed count drives both the bar and each
 * chest's state. The per-second update refreshes the remaining and reset timers and closes the
 * dialog when the day's reset time reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class KRActivityDialog : Dialog
{
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelRemainTime;
    [SerializeField]
    private UILabel _labelResetTime;
    [SerializeField]
    private UITexture _texBanner;

    [SerializeField]
    private UIProgressBar _progressBar;
    [SerializeField]
    private UILabel _labelTaskNum;

    [SerializeField]
    private UIComponentList _chestComponentList;
    [SerializeField]
    private UIComponentList _taskComponentList;

    /// <summary>
    /// The chest list is fetched once per show, while the task list is fetched again on every
    /// UpdateTask.
    /// </summary>
    private List<ActivitySevenDayQuestChest> _chestInfoList;
    private List<ActivitySevenDayQuestMain> _taskInfoList;
    /// <summary>
    /// Written by UpdateTask and passed to each chest by SetChest; RequestClaimHandler updates
    /// tasks before chests so the chests draw with the new count.
    /// </summary>
    private long _completedCount;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _chestInfoList = KRActivityManager.Instance.GetChestList();
        _taskInfoList = KRActivityManager.Instance.GetTaskList();

        // Chests only bind data and use a custom reposition callback; tasks also get per-item
        // initialize and dispose hooks.
        _chestComponentList.Initialize(SetChest, null, null);
        _chestComponentList.SetReposition(RepositionChest);

        _taskComponentList.Initialize(SetTask, InitializeTask, DisposeTask);


        KRActivityManager.Instance.OnActivityClose += OnActivityClose;
        KRActivityManager.Instance.OnRequestClaim += RequestClaimHandler;
        KRActivityManager.Instance.OnRequestClaimStage += RequestClaimStageHandler;

        if(Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        if(Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        KRActivityManager.Instance.OnRequestClaimStage -= RequestClaimStageHandler;
        KRActivityManager.Instance.OnRequestClaim -= RequestClaimHandler;
        KRActivityManager.Instance.OnActivityClose -= OnActivityClose;

        _chestComponentList.Dispose();
        _taskComponentList.Dispose();
    }

    private void OnSecond(int second)
    {
        //剩余时间
        string time = Utils.FormatTime(ActivityManager.Instance.krData.RemainTime, true, false, true);
        _labelRemainTime.text = Utils.XLAT("event_prove_strength_time_remaining", "0", time);

        //重置时间
        long todayLeftTime = NetServerTime.inst.TodayLeftTimeUTC();
        time = Utils.FormatTime(todayLeftTime, false, false, true);
        _labelResetTime.text = Utils.XLAT("event_prove_strength_reset_time_remaining", "0", time);

        // Once the time left until the daily reset reaches zero, all popups and this dialog are
        // closed.
        if(todayLeftTime <= 0)
        {
            //刷新界面
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        }
    }

    private void OnActivityClose()
    {
        //活动关闭，刷新界面
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        UIManager.inst.toast.Show(Utils.XLAT("event_already_closed_name"), null);
    }

    private void RequestClaimHandler()
    {
        UpdateTask();
        UpdateChest();
    }

    private void RequestClaimStageHandler()
    {
        UpdateChest();
    }

    private void UpdateUI()
    {
        _labelTitle.text = KRActivityManager.Instance.Tab.LocalDesc;

        string path = "Texture/Events/" + KRActivityManager.Instance.Tab.banner;
        BuilderFactory.Instance.HandyBuild(_texBanner, path, null);

        UpdateChest();
        UpdateTask();

        // Runs the tick once directly so both timer labels are filled before the first second
        // event arrives.
        OnSecond(0);
    }

    private void UpdateChest()
    {
        _chestComponentList.SetData(_chestInfoList.Count, false);
    }

    private void UpdateTask()
    {
        _taskInfoList = KRActivityManager.Instance.GetTaskList();
        _taskComponentList.SetData(_taskInfoList.Count, true);

        _completedCount = KRActivityManager.Instance.GetCompletedTaskCount();
        // Fraction of tasks done; for example, 3 completed of 12 gives 0.25.
        _progressBar.value = _completedCount * 1.0f / _taskInfoList.Count;

        // The completed and total counts are joined into one "3 / 12" style string for the
        // placeholder.
        _labelTaskNum.text = Utils.XLAT("event_prove_strength_task_num_completed", "0", _completedCount.ToString() + " / " + _taskInfoList.Count.ToString());
    }

    private void SetChest(int index, GameObject go)
    {
        var cpn = go.GetComponent<KRChestComponent>();
        cpn.SetData(_chestInfoList[index], _completedCount);
    }

    private void RepositionChest(int index, Transform child)
    {
        long taskNum = _taskInfoList.Count;
        var data = _chestInfoList[index];
        // The x offset scales the bar's foreground width by the chest's task requirement over the
        // total; for example, width 600 and 3 of 12 tasks gives x 150.
        float num = _progressBar.foregroundWidget.width * data.quest_num_req / taskNum;
        child.localPosition = new Vector3(num, 0, 0);
    }

    private void InitializeTask(int index, GameObject go)
    {
        var cpn = go.GetComponent<KRTaskComponent>();
        // Each task item gets its own Initialize and Dispose through the list hooks, so items set
        // up in one show are torn down in OnHide.
        cpn.Initialize();
    }

    private void DisposeTask(int index, GameObject go)
    {
        var cpn = go.GetComponent<KRTaskComponent>();
        cpn.Dispose();
    }

    private void SetTask(int index, GameObject go)
    {
        var cpn = go.GetComponent<KRTaskComponent>();
        cpn.SetData(_taskInfoList[index]);
    }
}
