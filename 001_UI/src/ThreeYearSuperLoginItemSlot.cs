/*
 * One day's gift card in the three-year super login calendar. UpdateUI looks up that day's entry
 * in the anniversary group, shows its day number, date and reward icon, and then shows exactly one
 * of the claimed, expired or claimable overlays, or none. The active or inactive day text is
 * chosen the same way. Presses on days that cannot be claimed yet show a toast, and other presses
 * go to OnCardPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ThreeYearSuperLoginItemSlot : MonoBehaviour
{
    /// <summary>
    /// A 1-based day: day 1 is the event's StartTime.
    /// </summary>
    [SerializeField] private int _currentDay = 0;
    [SerializeField] private UILabel _dayDeActiveText;
    [SerializeField] private UILabel _dayActivedText;
    [SerializeField] private UILabel _dayDeActiveDetailText;
    [SerializeField] private UILabel _dayActiveDetailText;
    [SerializeField] private UISprite _giftSprite =null;
    [SerializeField] private GameObject _dailyCardClaimed;
    [SerializeField] private GameObject _dailyCardExpired;
    [SerializeField] private GameObject _dailyCardActived;

    public Action<SuperLoginMainInfo> OnCardPressed;
    private SuperLoginMainInfo _mainInfo = null;

    public int CurrentDay
    {
        get
        {
            return _currentDay;
        }
        set
        {
            _currentDay = value;
        }
    }

    /// <summary>
    /// Reads straight from the stored entry, so it can only be used after UpdateUI has found one.
    /// </summary>
    public SuperLoginPayload.DailyRewardState RewardState
    {
        get
        {
            return _mainInfo.RewardState;
        }
    }

    public void UpdateUI()
    {
        List<SuperLoginMainInfo> listMainInfo =  ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup(SuperLoginPayload.Instance.AnniversaryGroupType);
        if (listMainInfo != null)
        {
            _mainInfo = listMainInfo.Find(x => x.day == _currentDay);
        }
        // With no entry for this day, the method returns before touching any label or overlay.
        if (_mainInfo == null)
            return;

        long startTime = SuperLoginPayload.Instance.StartTime;
        // Adds whole days to the start time. For example, day 2 is startTime + 86400.
        long _time = startTime + (_currentDay - 1) * 24 * 3600;

        _dayActivedText.text = _dayDeActiveText.text = _mainInfo.day.ToString();
        _dayActiveDetailText.text = _dayDeActiveDetailText.text =
            string.Format("{0}.{1}", GetMonth(_time), GetDay(_time));

        if (_giftSprite != null)
            _giftSprite.spriteName = _mainInfo.rewardIcon;
        // Everything is hidden first, so only the objects chosen for the current state stay
        // visible after a refresh.
        NGUITools.SetActive(_dayActivedText.gameObject, false);
        NGUITools.SetActive(_dayDeActiveText.gameObject, false);
        NGUITools.SetActive(_dailyCardClaimed, false);
        NGUITools.SetActive(_dailyCardExpired, false);
        NGUITools.SetActive(_dailyCardActived, false);
        switch (_mainInfo.RewardState)
        {
            case SuperLoginPayload.DailyRewardState.HAS_GOT:
                NGUITools.SetActive(_dailyCardClaimed, true);
                NGUITools.SetActive(_dayDeActiveText.gameObject, true);
                break;
            case SuperLoginPayload.DailyRewardState.EXPIRED:
                NGUITools.SetActive(_dailyCardExpired, true);
                NGUITools.SetActive(_dayDeActiveText.gameObject, true);
                break;
            case SuperLoginPayload.DailyRewardState.CAN_GET:
                NGUITools.SetActive(_dailyCardActived, true);
                NGUITools.SetActive(_dayActivedText.gameObject, true);
                break;
            // Covers CANT_GET and any other state: no overlay, only the active-style day text.
            default:
                NGUITools.SetActive(_dayActivedText.gameObject, true);
                break;
        }
    }

    private int GetDay(long time)
    {
        DateTime _timeDetail = Utils.ServerTime2UTCDateTime(time);
        return _timeDetail.Day;
    }

    private int GetMonth(long time)
    {
        DateTime _timeDetail = Utils.ServerTime2UTCDateTime(time);
        return _timeDetail.Month;
    }

    public void OnDailyCardPressed()
    {
        // Days that cannot be claimed yet show a localized toast instead of calling the callback.
        if(_mainInfo != null && _mainInfo.RewardState == SuperLoginPayload.DailyRewardState.CANT_GET)
        {
            UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_event_3_year_celebration_calendar_gift_can_not_claim", true));
            return;
        }

        if (OnCardPressed != null)
        {
            OnCardPressed(_mainInfo);
        }
    }
}
