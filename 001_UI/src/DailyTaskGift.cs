/*
 * Shows collectable gifts in the daily task popup: the daily gift, a timed gift from
 * merlinGiftData, wish well gems, and a magic ladder daily reward. Each source that is present
 * sets _haveGift, and the whole panel is hidden when no source has anything. While the timed gift
 * is active, OnSeconde counts it down each second and calls SetData again once it expires.
 */
using UnityEngine;
using System.Collections;
using UI;

public class DailyTaskGift : MonoBehaviour {

    public GameObject m_giftObj;
    public GameObject m_merlinGiftObj;
    public UILabel m_descText;
    public UISlider m_slider;
    public UITable m_uitable;
    public DailyTaskMerlinTrials _merlinTrials;
    public GameObject wishWellObj;
    public GameObject magicLadderObj;


    /// <summary>
    /// Server timestamp at which the timed gift expires. OnSeconde reads it each second.
    /// </summary>
    long _endTime;
    bool _haveGift;

    public void Init()
    {
        _merlinTrials.Init();
        SetData(1, 1);
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSeconde;
        _merlinTrials.Dispose();
    }

    /// <summary>
    /// Works from a 1800-second window. For example, 600 seconds left gives a slider value of
    /// (1800-600)/1800 ≈ 0.67. At zero or below, it detaches itself and calls SetData(0, 0), which
    /// skips the timed gift, so the row disappears.
    /// </summary>
    void OnSeconde(int time)
    {
        long remainTime = _endTime - NetServerTime.inst.ServerTimestamp;
        m_descText.text = Utils.XLATParam("tutorial_daily_deed_daily_disappear", Utils.FormatTime(remainTime, false, false, true));
        m_slider.value = (1800 - remainTime) / 1800f;
        if(remainTime <= 0)
        {
            Oscillator.Instance.secondEvent -= OnSeconde;
            SetData(0, 0);
        }
    }

    /// <summary>
    /// The arguments act mainly as a switch. Init passes (1, 1) so the timed gift is checked, and
    /// (0, 0) skips it. When the gift is checked, both values are replaced by the "expiration" and
    /// "endtime" entries from merlinGiftData.
    /// </summary>
    public void SetData(long remainTime, long endtime)
    {
        // Reset before the checks, so the panel stays visible only if at least one source below
        // sets it again.
        _haveGift = false;

        if (DailyTaskManager.Instance.IsGiftGet())
        {
            m_giftObj.SetActive(true);
            _haveGift = true;
        }
        else
        {
            m_giftObj.SetActive(false);
        }

        NGUITools.SetActive(m_merlinGiftObj, false);

        if (remainTime > 0 && DailyTaskManager.Instance.merlinGiftData != null)
        {
            Hashtable data = DailyTaskManager.Instance.merlinGiftData;
            remainTime = Utils.TryParseLong(data, "expiration", 0);
            endtime = Utils.TryParseLong(data, "endtime", 0);

            if (endtime - NetServerTime.inst.ServerTimestamp > 0)
            {
                // Each call that finds an unexpired timed gift adds the countdown handler.
                // OnSeconde removes it on expiry, and Dispose removes it otherwise.
                Oscillator.Instance.secondEvent += OnSeconde;
                m_merlinGiftObj.SetActive(true);
                m_descText.text = Utils.XLATParam("tutorial_daily_deed_daily_disappear", Utils.FormatTime(remainTime, false, false, true));
                m_slider.value = (1800 - remainTime) / 1800f;
                _endTime = endtime;

                _haveGift = true;
            }
        }

        bool hasPayload = WishWellPayload.Instance.gems > 0;
        NGUITools.SetActive(wishWellObj, hasPayload);
        if (hasPayload)
            _haveGift = true;

        // Must run before the panel visibility is set, because the ladder check also sets
        // _haveGift.
        NGUITools.SetActive(magicLadderObj, IsMagicLadderCanReceiveReward());

        NGUITools.SetActive(gameObject, _haveGift);

        m_uitable.repositionNow = true;
        m_uitable.onReposition = () => { DailyTaskManager.Instance.DlgRefreshPositionEvent(); };
    }

    /// <summary>
    /// True when the season is open, the player has a ladder record, and its season refresh time is
    /// non-zero and not today, and the last daily claim was not today.
    /// </summary>
    private bool IsMagicLadderCanReceiveReward()
    {
        if (MagicLadderManager.Instance.IsSeasonOpened)
        {
            var data = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
            if (data != null && !NetServerTime.inst.IsToday(data.SeasonRefreshTime)
                && data.SeasonRefreshTime != 0 && !NetServerTime.inst.IsToday(data.LastDailyTime))
            {
                _haveGift = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decodes a wish well payload when the request succeeded, then updates the wish well row and
    /// the panel visibility. The layout is redone only when gems are present.
    /// </summary>
    private void OnHandlePayload(bool ret, object data)
    {
        if (ret)
        {
            WishWellPayload.Instance.Decode(data);
            bool hasPayload = WishWellPayload.Instance.gems > 0;
            NGUITools.SetActive(wishWellObj, hasPayload);
            if (hasPayload)
            {
                _haveGift = true;
                m_uitable.repositionNow = true;
                m_uitable.onReposition = () => { DailyTaskManager.Instance.DlgRefreshPositionEvent(); };
            }

            NGUITools.SetActive(gameObject, _haveGift);
        }
    }

    public void OnGiftGoToBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        // Opens the citadel's post building if it exists under the city, and records the click
        // only in that case.
        BuildingControllerPost citadel = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerPost>();
        if (citadel)
        {
            citadel.OnBuildingClick();

            DailyTaskManager.Instance.TraceClick("Gift", 1, 1);
        }
    }

    public void OnMerlinGiftGoToBtnClick()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        var reception = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerReception>();
        reception.OpenCollectionPopup();

        DailyTaskManager.Instance.TraceClick("Gift", 2, 1);
    }

    public void OnClickWishWellGoToBtn()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        UIManager.inst.OpenPopup("WishWell/WishWellPopup", null);

        DailyTaskManager.Instance.TraceClick("Gift", 3, 1);
    }

    public void OnClickMagicLadderGoToBtn()
    {
        DailyTaskManager.Instance.FireCloseDailyTaskPopupEvent();
        if (MagicLadderManager.Instance.IsSeasonOpened)
        {
            UIManager.inst.OpenDlg("MagicLadder/MagicLadderMainDlg", null, true, true, true);

            DailyTaskManager.Instance.TraceClick("Gift", 4, 1);
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"), null, 3f, false);
        }
    }
}
