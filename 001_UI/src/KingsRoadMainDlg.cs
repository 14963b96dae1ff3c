/*
 * Main dialog of the seven-day quest activity. It shows the title, countdowns, the stash coin
 * count, overall progress, up to three mission tabs, seven day slots and the quest list for the
 * chosen day and tab. The selection lives in mCurrentShowDay and mCurrentMissionGroup, and
 * RefreshView redraws every part from KingsRoadMgr using them. OnOpen subscribes RefreshView to
 * quest data updates, the time labels to a per-second tick and OnActivityState to activity
 * messages; _Close removes the same three. The claim button picks its action from where the server
 * time lies relative to the mission end and the award end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KingsRoadMainDlg : UI.Dialog
{
    [SerializeField]
    private UILabel mLabelTitle;
  
    [SerializeField]
    private UILabel mLabelEndTime;

    [SerializeField]
    private UILabel mLabelTips;

    [SerializeField]
    private UIButton mBtnDuiHuan;
    [SerializeField]
    private UILabel mLabelCoinNum;
    [SerializeField]
    private UILabel mLabelCoinTime;

    [SerializeField]
    private UISlider mSliderProgress;
    [SerializeField]
    private UILabel mLabelProgress;

    [SerializeField]
    private GameObject mBtnMissionBtnNormal_1;
    [SerializeField]
    private UILabel mBtnMissionLabelNormal_1;
    [SerializeField]
    private GameObject mBtnMissionBtnSelect_1;
    [SerializeField]
    private UILabel mBtnMissionLabelSelect_1;
    [SerializeField]
    private GameObject mGoRedPoint_1;

    [SerializeField]
    private GameObject mBtnMissionBtnNormal_2;
    [SerializeField]
    private UILabel mBtnMissionLabelNormal_2;
    [SerializeField]
    private GameObject mBtnMissionBtnSelect_2;
    [SerializeField]
    private UILabel mBtnMissionLabelSelect_2;
    [SerializeField]
    private GameObject mGoRedPoint_2;

    [SerializeField]
    private GameObject mBtnMissionBtnNormal_3;
    [SerializeField]
    private UILabel mBtnMissionLabelNormal_3;
    [SerializeField]
    private GameObject mBtnMissionBtnSelect_3;
    [SerializeField]
    private UILabel mBtnMissionLabelSelect_3;
    [SerializeField]
    private GameObject mGoRedPoint_3;

    [SerializeField]
    private KingsRoadMainDlgQuestView mQuestView;
    /// <summary>
    /// Fetched from the quest view on the first list refresh and cached afterwards.
    /// </summary>
    private UIScrollView mQuestScrollView = null;

    [SerializeField]
    private GameObject mCoinFx_Low;
    [SerializeField]
    private GameObject mCoinFx_High;

    private int mCurrentMissionGroup = 0;

    [SerializeField]
    private KingsRoadMainDlgDaySelectSlot[] mDaySelectList = new KingsRoadMainDlgDaySelectSlot[7];
    /// <summary>
    /// Replaced by the current day index in OnOpen before anything is drawn.
    /// </summary>
    private int mCurrentShowDay = 1;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        // Opens on today's day so the day list, tabs and quests start on it.
        mCurrentShowDay = KingsRoadMgr.Instance.GetCurrentDayIdx();

        RefreshView();
        // RefreshView above used the stored tab; this selects the first tab and reloads the quest
        // list for it.
        SwitchMissionGroup(0);

        // 数据
        KingsRoadMgr.Instance.OnKingsRoadQuestDBUpdate += this.RefreshView;
        // 倒计时
        Oscillator.Instance.secondEvent += this.OnSecond;
        // message
        MessageHub.inst.GetPortByAction("kings_road_activity").AddEvent(this.OnActivityState);

        // 发一个检测auto弹窗的消息
        int nAwardEndTime = KingsRoadMgr.Instance.GetAwardEndTime();
        // The automatic popup is only considered strictly after the mission end and strictly
        // before the award end.
        int nMissionEndTime = KingsRoadMgr.Instance.GetMissionEndTime();
        if (NetServerTime.inst.ServerTimestamp > nMissionEndTime && NetServerTime.inst.ServerTimestamp < nAwardEndTime)
        {
            // 这里做一个兼容，当在任务停止活动活动结束前都没领取宝箱时，会一直弹框！为了交互的厚好，当有可领取的宝箱的时候，就不弹框！
            int nStashesState = 0;
            int nStashesCoin = 0;
            // Only the second value, the stash coin, is used here; the return value is ignored.
            if (DB.DBManager.inst.DB_KingsRoad.Data.GetStashesItem(ref nStashesState, ref nStashesCoin))
            { }
            if(nStashesCoin == 0)
            {
                // With no stash coin and at least one quest in the done state, the quest item
                // popup is opened right after the dialog.
                var list = KingsRoadMgr.Instance.GetQuestList_ByState(DB.KingsRoadQuestData.EQuestState.QUEST_STATE_DONE);
                if(list.Count > 0)
                {
                    UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadQuestItemPopup", null);
                    return;
                }
   
            }
        }
    }

    /// <summary>
    /// Removes exactly the three handlers OnOpen added; a handler added there must also be removed
    /// here, or it keeps firing after the dialog closes.
    /// </summary>
    protected override void _Close(UI.UIControler.UIParameter orgParam)
    {
        base._Close(orgParam);

        KingsRoadMgr.Instance.OnKingsRoadQuestDBUpdate -= this.RefreshView;

        Oscillator.Instance.secondEvent -= this.OnSecond;

        MessageHub.inst.GetPortByAction("kings_road_activity").RemoveEvent(this.OnActivityState);
    }

    /// <summary>
    /// Called once per second by the Oscillator tick so the countdowns and counts stay current.
    /// </summary>
    protected void OnSecond(int serverTime)
    {
        RefreshTimeLabel();
    }

    protected void OnActivityState(object data)
    {
        // Only "pause" and "close" act: both close the dialog and clear the manager's activity
        // data. "init", "resume" and any other action are ignored, as are messages without an
        // "action" key.
        Hashtable ht = data as Hashtable;
        if(ht.ContainsKey("action"))
        {
            var eAction = ht["action"] as string;
            switch(eAction)
            {
                case "init":
                    break;
                case "resume":
                    break;
                case "pause":
                case "close":
                    UI.UIManager.inst.CloseDlg();
                    KingsRoadMgr.Instance.ClearAllData();
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Redraws every section for the stored day and tab. UpdateRedPoint has to run after
    /// RefeshDayList, because the day slots' HideAllObj calls there also hide each slot's red
    /// point.
    /// </summary>
    protected void RefreshView()
    {
        ActivitySevenDayGroup group = KingsRoadMgr.Instance.GetCurrentActivityGroup();
        if (group != null)
        {
            mLabelTitle.text = Utils.XLAT(group.activity_title);
        }

        RefreshTimeLabel();
        RefeshMissionGroup(mCurrentShowDay, mCurrentMissionGroup);
        RefeshDayList(mCurrentShowDay);
        RefreshQuestListView();
        UpdateRedPoint();
    }

    /// <summary>
    /// Besides the countdowns, this also writes the coin count, the progress label and slider, the
    /// tips label and the coin effects, so all of them update every second. For example, 3 rewarded
    /// quests out of 12 give "3/12" and a slider value of 0.25.
    /// </summary>
    protected void RefreshTimeLabel()
    {
        int nStashesState = 0;
        int nStashesCoin = 0;
        DB.DBManager.inst.DB_KingsRoad.Data.GetStashesItem(ref nStashesState, ref nStashesCoin);
        mLabelCoinNum.text = string.Format("x{0}", nStashesCoin);

        mLabelProgress.text = string.Format("{0}/{1}", KingsRoadMgr.Instance.GetRewardQuestCnt(), KingsRoadMgr.Instance.GetTotalQuestCnt());
        // A total of 0 logs an error and leaves the slider at its previous value instead of
        // dividing by zero.
        if(KingsRoadMgr.Instance.GetTotalQuestCnt() > 0)
        {
            mSliderProgress.value = (float)KingsRoadMgr.Instance.GetRewardQuestCnt() / KingsRoadMgr.Instance.GetTotalQuestCnt();
        }
        else
        {
            D.Error("任务的总数为0!!!");
        }

        int nAwardEndTime = KingsRoadMgr.Instance.GetAwardEndTime();
        int nMissionEndTime = KingsRoadMgr.Instance.GetMissionEndTime();

        mLabelTips.text = Utils.XLAT("event_king_road_complete_quest");

        // Once the award end has passed, the end time label keeps whatever text it last had.
        if(NetServerTime.inst.ServerTimestamp < nAwardEndTime)
        {
            int nLastTime = nAwardEndTime - NetServerTime.inst.ServerTimestamp;
            mLabelEndTime.text = Utils.XLATParam("event_king_road_time_remaining", Utils.FormatTime1(nLastTime));
        }
        // Before the mission end, the coin label shows its countdown with the low effect.
        // Afterwards it shows the can-claim text with the high effect when coins remain, or the
        // claimed text with no effect.
        if(NetServerTime.inst.ServerTimestamp < nMissionEndTime)
        {
            int nLastTime = nMissionEndTime - NetServerTime.inst.ServerTimestamp;
            mLabelCoinTime.text = Utils.XLATParam("event_king_road_claim_phase", Utils.FormatTime1(nLastTime));

            NGUITools.SetActive(mCoinFx_Low, true);
            NGUITools.SetActive(mCoinFx_High, false);
        }
        else
        {
            int nState = 0, nCoin = 0;
            if(DB.DBManager.inst.DB_KingsRoad.Data.GetStashesItem(ref nState, ref nCoin))
            { }

            if(nCoin > 0)
            {
                mLabelCoinTime.text = Utils.XLAT("event_king_road_can_claim");
                NGUITools.SetActive(mCoinFx_Low, false);
                NGUITools.SetActive(mCoinFx_High, true);
            }
            else
            {
                mLabelCoinTime.text = Utils.XLAT("id_claimed");
                NGUITools.SetActive(mCoinFx_Low, false);
                NGUITools.SetActive(mCoinFx_High, false);
            }
   
        }
    }

    /// <summary>
    /// All six tab buttons are hidden first, so only the tabs the day's TabShowList provides, at
    /// most three, are shown again. For example, two tabs with nDefaultSelectedTab 1 show tab 0 as
    /// normal and tab 1 as selected, and leave tab 2 hidden.
    /// </summary>
    protected void RefeshMissionGroup(int nDayIndex, int nDefaultSelectedTab)
    {
        GameObject[] BtnNormalArray = new GameObject[3] {
            mBtnMissionBtnNormal_1, mBtnMissionBtnNormal_2, mBtnMissionBtnNormal_3
        };
        GameObject[] BtnSelectedArray = new GameObject[3]{
            mBtnMissionBtnSelect_1, mBtnMissionBtnSelect_2, mBtnMissionBtnSelect_3
        };
        UILabel[] LabelNormalArray = new UILabel[3] {
            mBtnMissionLabelNormal_1, mBtnMissionLabelNormal_2, mBtnMissionLabelNormal_3
        };
        UILabel[] LabelSelectedArray = new UILabel[3] {
            mBtnMissionLabelSelect_1, mBtnMissionLabelSelect_2, mBtnMissionLabelSelect_3
        };

        for(int i = 0; i < BtnNormalArray.Length; i++)
        {
            NGUITools.SetActive(BtnNormalArray[i], false);
            NGUITools.SetActive(BtnSelectedArray[i], false);
        }

        KingRoad_SomeDayQuestList sDayData = KingsRoadMgr.Instance.GetQuestList(nDayIndex);
        List<ActivitySevenDayQuestTab> ShowList = sDayData.TabShowList;
        for(int i = 0; i < ShowList.Count && i < 3; i++)
        {
            var btnNormalLabel = LabelNormalArray[i];
            string localDesc = ShowList[i].LocalDesc;
            var btnSelectedLabel = LabelSelectedArray[i];

            btnSelectedLabel.text = localDesc;
            btnNormalLabel.text = localDesc;

            if(i == nDefaultSelectedTab)
            {
                NGUITools.SetActive(BtnSelectedArray[i], true);
            }
            else
            {
                NGUITools.SetActive(BtnNormalArray[i], true);
            }
        }
    }

    /// <summary>
    /// Slots at or beyond MaxDayCnt_DispatchQuest stay hidden. Each filled slot shows the selected
    /// look when its data's DayIndex equals nSelecteDay, and the normal look otherwise.
    /// </summary>
    protected void RefeshDayList(int nSelecteDay)
    {
        int nCurDayIdx = KingsRoadMgr.Instance.GetCurrentDayIdx();

        for(int i = 0; i < 7; i++)
        {
            mDaySelectList[i].HideAllObj();
        }

        for(int i =0; i < KingsRoadMgr.Instance.MaxDayCnt_DispatchQuest && i < mDaySelectList.Length; i++)
        {
            KingRoad_SomeDayQuestList data = KingsRoadMgr.Instance.GetQuestList(i);
            mDaySelectList[i].SetData(data);

            if(nSelecteDay == data.DayIndex)
            {
                mDaySelectList[i].SetLabelSelect();
            }
            else
            {
                mDaySelectList[i].SetLabelNormal();
            }
        }
    }

    /// <summary>
    /// A null list leaves the previously shown items in place; the scroll view is reset to its
    /// start after every refresh.
    /// </summary>
    protected void RefreshQuestListView()
    {
        var list = KingsRoadMgr.Instance.GetQuestList_DayIdx_MissonTabIdx(mCurrentShowDay, mCurrentMissionGroup);
        if(list != null)
        {
            mQuestView.SetData(list);
        }

        if(mQuestScrollView == null)
        {
            mQuestScrollView = mQuestView.GetComponent<UIScrollView>();
        }
        if(mQuestScrollView != null)
        {
            mQuestScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Clears the three tab red points, then checks each day from 0 to today. For the shown day,
    /// every flagged tab gets its red point; for other days the first flagged tab is enough and the
    /// tab loop stops there. Day slot red points are only switched on here, relying on
    /// RefeshDayList having hidden them. For example, with today at 2 and day 1 shown, a flag on
    /// day 0 tab 2 lights only the day 0 slot.
    /// </summary>
    protected void UpdateRedPoint()
    {
        GameObject[] redPointArray = new GameObject[3] { mGoRedPoint_1, mGoRedPoint_2, mGoRedPoint_3 };
        for(int i = 0; i < redPointArray.Length; i++)
        {
            NGUITools.SetActive(redPointArray[i], false);
        }

        for(int nDayIdx = 0; nDayIdx <= KingsRoadMgr.Instance.GetCurrentDayIdx(); nDayIdx++)
        {
            bool bShow = false;
            for(int nTabIdx = 0; nTabIdx < 3; nTabIdx++)
            {
                if(KingsRoadMgr.Instance.IsShowRedPoint_Tab(nDayIdx, nTabIdx))
                {
                    bShow = true;

                    if(nDayIdx == mCurrentShowDay)
                    {
                        NGUITools.SetActive(redPointArray[nTabIdx], true);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if(bShow)
            {
                mDaySelectList[nDayIdx].ShowRedPoint(bShow);
            }
        }
    }
        
    public void OnClickDuiHuanBtn()
    {
        UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadExchangePopup", null);
    }

    public void OnClickHelpBtn()
    {
        // The four day counts fill the numbered placeholders "0" to "3" of the help text.
        Dictionary<string, string> descParam = new Dictionary<string, string>()
        {
            {"0", KingsRoadMgr.Instance.DayCnt_Open.ToString()},
            {"1", KingsRoadMgr.Instance.MaxDayCnt_DispatchQuest.ToString()},
            {"2", KingsRoadMgr.Instance.MaxDayCnt_DoQuest.ToString()},
            {"3", KingsRoadMgr.Instance.DayCnt_CanRecvAward.ToString()},
        };

        string helpJsonID = "help_seven_day";
        UI.UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter()
        {
            id = helpJsonID,
            descParam = descParam,
        });
    }

    public void OnClickMissionGroupBtn_1()
    {
        SwitchMissionGroup(0);
    }
    public void OnClickMissionGroupBtn_2()
    {
        SwitchMissionGroup(1);
    }
    public void OnClickMissionGroupBtn_3()
    {
        SwitchMissionGroup(2);
    }

    /// <summary>
    /// Chooses by server time. Before the mission end, and in every case not handled below, it
    /// opens the get-more popup. From the mission end up to the award end, both inclusive,
    /// unclaimed done quests take precedence and open the quest item popup; otherwise a stash with
    /// both values above 0 is animated and claimed.
    /// </summary>
    public void OnClickConBtn()
    {
        int nAwardEndTime = KingsRoadMgr.Instance.GetAwardEndTime();
        int nMissionEndTime = KingsRoadMgr.Instance.GetMissionEndTime();

        //任务结束前领取
        if(NetServerTime.inst.ServerTimestamp < nMissionEndTime)
        {
            UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadGetMorePopup", null);
            return;
        }

        if(NetServerTime.inst.ServerTimestamp >= nMissionEndTime && NetServerTime.inst.ServerTimestamp <= nAwardEndTime)
        {
            //任务奖励没领取
            var list = KingsRoadMgr.Instance.GetQuestList_ByState(DB.KingsRoadQuestData.EQuestState.QUEST_STATE_DONE);
            if(list.Count > 0)
            {
                UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadQuestItemPopup", null);
                return;
            }

            //宝箱能领取
            int nState = 0, nStashesCoin = 0;
            // Here the first value written goes to nStashesCoin and is used below as the item id,
            // and the second goes to nState and is used as the count.
            if(DB.DBManager.inst.DB_KingsRoad.Data.GetStashesItem(ref nStashesCoin, ref nState))
            { }

            if(nState > 0 && nStashesCoin > 0)
            {
                // Clearing first makes the collect animation show only this stash item.
                RewardsCollectionAnimator.Instance.Clear();
                try
                {
                    //add items before collecting them. some rewards value may changed in collecting items.
                    long item_id = nStashesCoin;
                    int count = nState;
                    ItemStaticInfo staticInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
                    // An item id with no config adds nothing, but the animation and the claim
                    // request still run.
                    if (staticInfo != null)
                    {
                        ItemRewardInfo.Data itemData = new ItemRewardInfo.Data();
                        itemData.count = count;
                        itemData.icon = staticInfo.ImagePath;
                        RewardsCollectionAnimator.Instance.items.Add(itemData);
                    }
                }
                catch (System.FormatException e)
                {
                    D.Error("{0}: item_id = {1}, count = {2}", e.Message, nStashesCoin, nState);
                }

                RewardsCollectionAnimator.Instance.CollectItems(true);

                RequestManager.inst.SendRequest("kingsRoad:questReceiveStashItems", null, null, true);

                 return;  
            }
        }

        //其他的状态都跳活动主界面。
        UI.UIManager.inst.OpenPopup("KingsRoad/KingsRoadGetMorePopup", null);
    }

    public void OnClickDayBtn_1()
    {
        SwitchDayTab(0);
    }
    public void OnClickDayBtn_2()
    {
        SwitchDayTab(1);
    }
    public void OnClickDayBtn_3()
    {
        SwitchDayTab(2);
    }
    public void OnClickDayBtn_4()
    {
        SwitchDayTab(3);
    }
    public void OnClickDayBtn_5()
    {
        SwitchDayTab(4);
    }
    public void OnClickDayBtn_6()
    {
        SwitchDayTab(5);
    }
    public void OnClickDayBtn_7()
    {
        SwitchDayTab(6);
    }

    /// <summary>
    /// An out-of-range index skips the button toggling but is still stored and used to reload the
    /// quest list.
    /// </summary>
    protected void SwitchMissionGroup(int nSelectedGroup)
    {
        GameObject[] BtnNormalArray = new GameObject[3] {
            mBtnMissionBtnNormal_1, mBtnMissionBtnNormal_2, mBtnMissionBtnNormal_3
        };
        GameObject[] BtnSelectedArray = new GameObject[3]{
            mBtnMissionBtnSelect_1, mBtnMissionBtnSelect_2, mBtnMissionBtnSelect_3
        };
        
        if(nSelectedGroup >= 0 && nSelectedGroup < 3)
        {
            for(int i = 0; i < 3; i++)
            {
                if(i == nSelectedGroup)
                {
                    NGUITools.SetActive(BtnNormalArray[i], false);
                    NGUITools.SetActive(BtnSelectedArray[i], true);
                }
                else
                {
                    NGUITools.SetActive(BtnNormalArray[i], true);
                    NGUITools.SetActive(BtnSelectedArray[i], false);
                }
            }
        }

        mCurrentMissionGroup = nSelectedGroup;

        RefreshQuestListView();
    }

    /// <summary>
    /// Days after today and the day already shown are ignored. For example, with today at index 3,
    /// tapping day index 5 does nothing, while tapping index 2 switches to it and keeps the current
    /// tab.
    /// </summary>
    protected void SwitchDayTab(int nDayIndex)
    {
        if(nDayIndex > KingsRoadMgr.Instance.GetCurrentDayIdx())
        {
            return;
        }
        if(mCurrentShowDay == nDayIndex)
        {
            return;
        }

        mCurrentShowDay = nDayIndex;
        // Only the iteration where i equals nDayIndex does work, so the tabs and day list are
        // redrawn here only for indexes below MaxDayCnt_DispatchQuest; RefreshView below redraws
        // them again either way.
        for(int i = 0; i < KingsRoadMgr.Instance.MaxDayCnt_DispatchQuest; i++)
        {
            if(nDayIndex == i)
            {
                RefeshMissionGroup(i, mCurrentMissionGroup);

                RefeshDayList(i);
            }
        }

        RefreshView();
    }
}
