/*
 * Runs the third-anniversary login popup. Every day except the last gets an item card; the last
 * day is shown by a separate hero slot. The popup also has a days-left label and a progress bar
 * that follows the current day. Claims for ordinary days go through
 * ThreeYearSuperLoginRewardPopup, whose callback refreshes the claimed card. On show, an unclaimed
 * last-day reward is claimed automatically, and the hero claim animation plays from Update once
 * that request succeeds. On close, a finish popup opens once per user after the last day's reward
 * is received, and PlayerPrefsEx remembers that it was shown.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using System.Linq;

public class ThreeYearSuperLoginPopup : Popup
{
    [SerializeField]
    protected ThreeYearSuperLoginHeroSlot _heroSlot;
    [SerializeField]
    protected UIScrollView _scrollView;
    [SerializeField]
    protected UIGrid       _grid;
    [SerializeField]
    protected ThreeYearSuperLoginItemSlot _itemSlot;
    [SerializeField]
    protected UILabel      _labelCurrentData;
    [SerializeField]
    protected UISprite _spriteProgress;

    private List<ThreeYearSuperLoginItemSlot> _allItems = new List<ThreeYearSuperLoginItemSlot>();
    /// <summary>
    /// Set by the reward callback and consumed on the next Update, so the animation starts from the
    /// frame loop rather than inside the callback.
    /// </summary>
    private bool _requestPlayGetHeroAnimation;
    private int _currentDay;

    #region override
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        _itemSlot.gameObject.SetActive(false);
        // Sets the group type that the claim requests and OnClose read back from
        // SuperLoginPayload.
        SuperLoginPayload.Instance.AnniversaryGroupType = "super_log_in_anniversary_3";
        _currentDay = SuperLoginPayload.Instance.Current3AnniDay;

        CreateItems();
        UpdateUI();

        var dayList = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup("super_log_in_anniversary_3");
        if(dayList == null)
        {
            return;
        }

        // The last entry of the group is the day represented by the hero slot.
        var lastDay = dayList[dayList.Count - 1];
        if(lastDay.RewardState == SuperLoginPayload.DailyRewardState.NOT_CLAIMED)
        {
            //如果第15天没有领奖励，神将再获得后没有领取奖励应该给第15天奖励
            SuperLoginPayload.Instance.ReceiveDailyReward(15, SuperLoginPayload.Instance.AnniversaryGroupType, (result, o) =>
            {
                if (result)
                {
                    _requestPlayGetHeroAnimation = true;
                }
            });
        }
    }

    void Update()
    {
        if(_requestPlayGetHeroAnimation)
        {
            _requestPlayGetHeroAnimation = false;
            _heroSlot.PlayClaimAnimation();
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        // Skips the finish-popup check while the UI manager is being torn down.
        if (UIManager.inst.Disposing)
        {
            return;
        }

        string spkey = "Three_Year_Tutorial";
        // Per-user flag. Once it is set to 1 below, the finish popup does not open again for this
        // user.
        var showed = PlayerPrefsEx.GetIntByUid(spkey, 0);

        if(showed > 0)
        {
            return;
        }

        var allLoginInfo = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup (SuperLoginPayload.Instance.AnniversaryGroupType);
        if (allLoginInfo == null)
        {
            return;
        }

        // The last day is the entry whose day equals the number of entries, for example day 15 in
        // a 15-entry group.
        var last = allLoginInfo.Find (x => x.day == allLoginInfo.Count);
        if(last == null)
        {
            return;
        }

        if (last.RewardState != SuperLoginPayload.DailyRewardState.HAS_GOT)
        {
            return;
        }

        UIManager.inst.OpenPopup ("SuperLogin/SuperLoginThreeYearFinishPopup", null);

        PlayerPrefsEx.SetIntByUid(spkey, 1);
    }
    #endregion

    #region button callback
    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
    #endregion
    private void CreateItems()
    {
        // Cards persist between showings, so they are created only once; UpdateUI refreshes them
        // on each show.
        if(_allItems.Count > 0)
        {
            return;
        }


        var group = ConfigManager.inst.DB_SuperLoginGroup.Get("super_log_in_anniversary_3");
        if (group != null)
        {
            var lst = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup("super_log_in_anniversary_3");
            // Cards cover days 1 to Count-1. For example, 15 entries give 14 cards, and the hero
            // slot takes day 15.
            for (int i = 1; i <= lst.Count-1; i++)
            {
                var obj = NGUITools.AddChild(_grid.gameObject, _itemSlot.gameObject);
                obj.SetActive(true);
                var script = obj.GetComponent<ThreeYearSuperLoginItemSlot>();
                script.CurrentDay = i;

                _allItems.Add(script);
            }
            _heroSlot.CurrentDay = lst.Count;
        }

        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    private int DayCount
    {
        get
        {
            var dayCount = 0;
            var dayList = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup("super_log_in_anniversary_3");
            if(dayList != null)
            {
                dayCount = dayList.Count;
            }

            return dayCount;
        }
    }

    private void UpdateUI()
    {
        // Shows the days left; for example, 15 days with current day 3 displays 12.
        _labelCurrentData.text = string.Format("{0}", DayCount - _currentDay);

        foreach(var one in _allItems)
        {
            one.OnCardPressed = OnDailyCardPressed;
            one.UpdateUI();
        }

        _heroSlot.UpdateUI();

        FocusCurrentDay();

        UpdateProgress();
    }

    private void FocusCurrentDay()
    {
        // The progress bar tracks the current day's card, or the hero slot when no card has that
        // day, as on the last day.
        var current = _allItems.Find(p => p.CurrentDay == _currentDay);
        if (current != null)
        {
            _progressTraceTransform = current.transform;
        }
        else
        {
            _progressTraceTransform = _heroSlot.transform;
        }

        // The scroll view centres on the latest claimable card, or on the final card when none can
        // be claimed.
        var lastCanGet = _allItems.FindLast(p => p.RewardState == SuperLoginPayload.DailyRewardState.CAN_GET);
        if(lastCanGet == null)
        {
            lastCanGet = _allItems.Last();
        }
        Utils.FocusOnCertainChild(_scrollView,lastCanGet.transform);
    }

    private Transform _progressTraceTransform;

    /// <summary>
    /// Recomputed every frame so the bar keeps up with scrolling and layout changes.
    /// </summary>
    private void LateUpdate()
    {
        UpdateProgress();
    }

    /// <summary>
    /// The width is the tracked transform's x in the sprite's local space, capped at the hero
    /// slot's x so the bar never runs past the hero. FocusCurrentDay must set
    /// _progressTraceTransform before this runs.
    /// </summary>
    private void UpdateProgress()
    {
        var globalPos = _heroSlot.transform.TransformPoint(Vector3.zero);
        var localPos = _spriteProgress.transform.InverseTransformPoint(globalPos);

        var globalPos2 = _progressTraceTransform.TransformPoint(Vector3.zero);
        var localPos2 = _spriteProgress.transform.InverseTransformPoint(globalPos2);
        _spriteProgress.width = (int)Mathf.Min(localPos2.x, localPos.x);
    }

    #region card callback
    private void OnDailyCardPressed(SuperLoginMainInfo mainInfo)
    {
        if(mainInfo == null)
        {
            return;
        }

        UIManager.inst.OpenPopup("SuperLogin/SuperLoginThreeYearClaimRewardPopup",
            new ThreeYearSuperLoginRewardPopup.Parameter()
            {
                mainInfo = mainInfo,
                onGiftReceived = OnGiftClaimed
            });
    }

    private void OnGiftClaimed(int day)
    {
        // Days are 1-based, so card i sits at index i-1. With 14 cards, day 15 (the hero day) is
        // beyond the list and is not refreshed here.
        if(day <= _allItems.Count)
        {
            _allItems[day - 1].UpdateUI();
        }
    }
    #endregion
}
