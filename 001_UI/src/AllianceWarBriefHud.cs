/*
 * Drives the alliance war HUD button. On each server second tick, activity data update and game
 * mode change it decides whether the button shows, refreshes its title and icon, and writes a
 * countdown. The button is shown only while the player has a nonzero AcAllianceId and server time
 * has not passed the war's fight end time. The title comes from the current peak battle round when
 * that activity is open, otherwise from a localized generic name. The countdown follows either the
 * whole fight window or the current step, and is tinted by whether it waits for a start or an end.
 */
using UnityEngine;

public class AllianceWarBriefHud : MonoBehaviour, SimpleContainer.IElement
{
    /// <summary>
    /// 按钮显示隐藏
    /// </summary>
    [SerializeField] GameObject _root;

    /// <summary>
    /// 联盟战名称
    /// </summary>
    [SerializeField] UILabel _labelAllianceWarName;

    /// <summary>
    /// 联盟战图标
    /// </summary>
    [SerializeField] UISprite _spriteAllianceWarIcon;

    /// <summary>
    /// 剩余时间
    /// </summary>
    [SerializeField] UILabel _labelLeftTime;

    #region 联盟战

    /// <summary>
    /// Countdown tint while waiting for a start; the parsed hex value is only a default that the
    /// Inspector can override.
    /// </summary>
    [SerializeField] Color _colorWaitForStart = NGUIText.ParseColor32("FD8900FF", 0);

    [SerializeField] Color _colorWaitForEnd = NGUIText.ParseColor32("43E024FF", 0);

    #endregion

    #region SimpleContainer.IElement

    public GameObject Go
    {
        get
        {
            return base.gameObject;
        }
    }

    /// <summary>
    /// No refresh runs here, so the button's state is first set by whichever subscribed event fires
    /// first, at the latest the next second tick.
    /// </summary>
    public void Init ()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
        ActivityManager.Instance.onActivityDataUpdate += OnActivityDataLoaded;
        GameEngine.Instance.OnGameModeChanged += OnGameModeChanged;
    }

    public void Dispose ()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        ActivityManager.Instance.onActivityDataUpdate -= OnActivityDataLoaded;
        GameEngine.Instance.OnGameModeChanged -= OnGameModeChanged;
    }

    /// <summary>
    /// Follows _root rather than this component's own GameObject; SimpleContainer lays the buttons
    /// out again when this value changes.
    /// </summary>
    public bool Visible
    {
        get
        {
            return _root.activeInHierarchy;
        }
    }

    #endregion

    #region

    /// <summary>
    /// 游戏状态更新
    /// </summary>
    private void OnGameModeChanged(GameEngine.GameMode currentMode)
    { 
        UpdateAllianceWarButtons();
    }

    /// <summary>
    /// 活动数据更新
    /// </summary>
    private void OnActivityDataLoaded()
    {
        UpdateAllianceWarButtons();
    }

    /// <summary>
    /// 每秒脉冲
    /// </summary>
    /// <param name="delta"></param>
    private void OnSecondEvent(int delta)
    {
        UpdateAllianceWarButtons();
    }

    public void OnButtonAllianceWarBriefClicked()
    {
        // OperationTrace
        OperationTrace.TraceClick(ClickArea.PersonalChest);

        // 打开对话框
        UI.UIManager.inst.OpenDlg("AllianceWarBriefDlg", null, true, true, false);
    }
    #endregion

    #region 联盟战相关

    private void UpdateAllianceWarButtons()
    {
        // Example: with FightEndTime 5000 the button shows through timestamp 5000 and hides from
        // 5001; an AcAllianceId of 0 hides it at any time.
        bool acvitiy = PlayerData.inst.userData.AcAllianceId != 0 && NetServerTime.inst.ServerTimestamp <= ActivityManager.Instance.allianceWar.FightEndTime;

        _root.SetActive(acvitiy);

        if (acvitiy)
        {
            PeakednessBattleActivityData acpb = ActivityManager.Instance.PeakednessBattle;
            // If no round matches the current time, the title and icon keep what they showed
            // before.
            if (acpb != null && acpb.IsOpend)
            {
                var currData = acpb.GetRoundDataByTime(NetServerTime.inst.ServerTimestamp);
                if (currData != null)
                {
                    _labelAllianceWarName.text = currData.RoundName;
                    _spriteAllianceWarIcon.spriteName = "icon_ann_alliance_wars";
                }
            }
            else
            {
                _labelAllianceWarName.text = I2.Loc.ScriptLocalization.Get("alliance_warfare_name", true);
                _spriteAllianceWarIcon.spriteName = "icon_alliance_wars";
            }
        }

        // Checked after SetActive, so no countdown is written while hidden, including when a
        // hidden parent keeps _root out of the hierarchy.
        if (_root.activeInHierarchy)
        {
            UpdateAllianceWarLeftTime();
        }
    }

    private void UpdateAllianceWarLeftTime()
    {
        if (!_labelLeftTime)
        {
            return;
        }

        AllianceWarActivityData acAW = ActivityManager.Instance.allianceWar;
        if (acAW != null)
        {
            if (acAW.IsDevicedToMultiSteps)
            {
                UpdateMultiStepAlliancewarLeftTime();
            }
            else
            {
                UpdateSingleStepAlliancewarLeftTime();
            }
        }
    }

    /// <summary>
    /// 计算单步的联盟战相关信息
    /// </summary>
    private void UpdateSingleStepAlliancewarLeftTime()
    {
        AllianceWarActivityData acAW = ActivityManager.Instance.allianceWar;
        if (acAW == null)
        { return; }

        int serverNow = NetServerTime.inst.ServerTimestamp;
        long startAt = acAW.FightStartTime;
        long endAt = acAW.FightEndTime;

        // Example: start 1000, end 4600; at 400 the label shows 600 to the start in the start
        // color, and at 2000 it shows 2600 to the end in the end color.
        if (serverNow < startAt)
        {
            long leftTime = startAt - serverNow;
            _labelLeftTime.text = Utils.FormatTime(leftTime, true, true, true);

            // 设置各种颜色
            _labelLeftTime.color = _colorWaitForStart;
        }
        else
        {
            long leftTime = endAt - serverNow;
            _labelLeftTime.text = Utils.FormatTime(leftTime, true, true, true);

            // 设置各种颜色
            _labelLeftTime.color = _colorWaitForEnd;
        }

    }

    /// <summary>
    /// 多段式的联盟战计算
    /// </summary>
    private void UpdateMultiStepAlliancewarLeftTime()
    {
        AllianceWarActivityData acAW = ActivityManager.Instance.allianceWar;
        if (acAW == null)
        { return; }

        int serverNow = NetServerTime.inst.ServerTimestamp;
        long startAt = acAW.FightStartTime;
        long endAt = acAW.FightEndTime;

        // Multi-step wars count against the current step's own start and end times, not the
        // overall fight window.
        AllianceWarStepData stepData = acAW.CurrentStepData;
        switch (stepData.CurrentStatus)
        {
            case AllianceWarStepData.Status.Unopend:
                {
                    long leftTime = stepData.StartTime - serverNow;
                    _labelLeftTime.text = Utils.FormatTime(leftTime, true, true, true);

                    _labelLeftTime.color = _colorWaitForStart;
                }
                break;
            // Open and completed steps both count down to the step's end time in the end color.
            case AllianceWarStepData.Status.Opening:
            case AllianceWarStepData.Status.Completed:
                {
                    long leftTime = stepData.EndTime - serverNow;
                    _labelLeftTime.text = Utils.FormatTime(leftTime, true, true, true);

                    _labelLeftTime.color = _colorWaitForEnd;
                }
                break;
        }
    }

    #endregion
}
