/*
 * Drives the season ticket dialog. On open it subscribes to the manager's status, reward-claim and
 * exp-claim responses, the pay-success push and item changes. It then loads the activity, the
 * player's season data and the season config, and renders through RefreshView. Two tabs share one
 * view: tab 0 shows level rewards and tab 1 shows challenges, and each builds its config data on
 * first selection and caches it in a field. Button handlers send requests through
 * SeasonTicketManager, and the response handlers refresh the view and play animations or the
 * level-up popup. OnClose removes each subscription made in OnOpen before disposing the view.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;
using System;

public class SeasonTicketMainDialog : Dialog
{
    public SeasonTicketMainView mainView;
    /// <summary>
    /// Reward-tab data built from the season's pass groups the first time tab 0 is selected, then
    /// reused; null until then.
    /// </summary>
    private Dictionary<long, List<HonorPassMainInfo>> _seasonRewardLevelDic;
    /// <summary>
    /// Challenge list for the season's challenge group, loaded the first time tab 1 is selected and
    /// reused afterwards.
    /// </summary>
    private List<HonorPassChallengeInfo> _seasonChallengeInfoList;
    private SeasonTicketActivityInfo _activityInfo;
    private DB.UserSeasonTicketData _userSeasonTicketData; // new season data
    private HonorPassSeasonInfo _seasonInfo; // new season info
    /// <summary>
    /// Where the exp fly animation starts. The claim buttons set it before sending a request, and
    /// OnResponseClaimSeasonTicketExp reads it when the response arrives.
    /// </summary>
    private Transform _flyStartTrans;
    /// <summary>
    /// Index of the last rendered tab, 0 for rewards and 1 for challenges; it defaults to 0, so the
    /// reward tab is shown first.
    /// </summary>
    private int _curTab;
    /// <summary>
    /// Set when tab 1 renders and cleared in the next LateUpdate, so the third tutorial step fires
    /// after the challenge content has been set up.
    /// </summary>
    private bool _tabChallenge;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        mainView.tab.OnSelectedHandler += OnSelectedHandler;
        SeasonTicketManager.Instance.OnResponseSetSeasonTicketStatus += OnResponseSetSeasonTicketStatus;
        SeasonTicketManager.Instance.OnResponseClaimSeasonTicketReward += OnResponseClaimSeasonTicketReward;
        SeasonTicketManager.Instance.OnResponseClaimSeasonTicketExp += OnResponseClaimSeasonTicketExp;
        MessageHub.inst.GetPortByAction("honor_pass_pay_success").AddEvent(this.OnPushHonorPassGroupPackage);
        DB.DBManager.inst.DB_Item.onDataChanged += this.OnItemDataChanged;
        // The activity must load first, because the player data is looked up by its id and the
        // season config by its seasonId. RefreshView and the handlers read all three fields.
        _activityInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        _userSeasonTicketData = DB.DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(_activityInfo.id);
        _seasonInfo = ConfigManager.inst.DB_HonorPassSeason.GetData(_activityInfo.seasonId);
        // The same firstFte, everyFte and status condition gates the third tutorial step in
        // LateUpdate, once the challenge tab has rendered.
        if (_activityInfo.firstFte == 1)
        {
            NewTutorial.Instance.TriggerSeasonTicketAllFirst();
            if (_activityInfo.everyFte == 0 || _userSeasonTicketData.status == 2)
            {
                NewTutorial.Instance.TriggerSeasonTicketAllSecond();
            }
        }
        // Status 0 opens the start popup, and the dialog below it is still activated and rendered.
        if (_userSeasonTicketData.status == 0)
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketStartPopup", null);
        }
        NGUITools.SetActive(gameObject, true);
        RefreshView();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        SeasonTicketManager.Instance.OnResponseSetSeasonTicketStatus -= OnResponseSetSeasonTicketStatus;
        SeasonTicketManager.Instance.OnResponseClaimSeasonTicketReward -= OnResponseClaimSeasonTicketReward;
        SeasonTicketManager.Instance.OnResponseClaimSeasonTicketExp -= OnResponseClaimSeasonTicketExp;
        MessageHub.inst.GetPortByAction("honor_pass_pay_success").RemoveEvent(this.OnPushHonorPassGroupPackage);
        DB.DBManager.inst.DB_Item.onDataChanged -= this.OnItemDataChanged;
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    /// <summary>
    /// Re-renders the current tab and then the shared header. When the bar already has _curTab
    /// selected, the handler is called directly. Otherwise the index is set on the bar, relying on
    /// the bar's OnSelectedHandler event to render the tab.
    /// </summary>
    private void RefreshView()
    {
        if (mainView.tab.SelectedIndex == _curTab)
        {
            OnSelectedHandler(_curTab);
        }
        else
        {
            mainView.tab.SelectedIndex = _curTab;
        }
        // The header is set after the tab handler, so on tab 0 the reward dictionary passed to
        // HaveCanReward has already been built.
        mainView.SetData(_activityInfo, _seasonInfo, SeasonTicketManager.Instance.HaveCanReward(_seasonRewardLevelDic, _userSeasonTicketData), SeasonTicketManager.Instance.HaveComplete());
        mainView.tutorialView.SetData(_activityInfo, _userSeasonTicketData);
    }

    /// <summary>
    /// Records the tab and renders it, building its data on first use. An index other than 0 or 1
    /// only updates _curTab.
    /// </summary>
    private void OnSelectedHandler(int index)
    {
        _curTab = index;
        switch (index)
        {
            case 0:
                if (_seasonRewardLevelDic == null)
                {
                    var curSeasonPassGroupInfoList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(_activityInfo.seasonId);
                    _seasonRewardLevelDic = SeasonTicketManager.Instance.GetSeasonRewardDicLevel(curSeasonPassGroupInfoList);
                }
                mainView.SetData(_activityInfo, _seasonRewardLevelDic, _userSeasonTicketData, OnClickRewardItem);
                break;
            case 1:
                if (_seasonChallengeInfoList == null)
                {
                    _seasonChallengeInfoList = ConfigManager.inst.DB_HonorPassChallenge.GetSeasonChallengeInfoListByGroupId(_seasonInfo.challengeGroupId);
                }
                // The first argument is true in the Show state; the view then hides the claim-all
                // button for this tab.
                mainView.SetData(SeasonTicketActivityInfo.Statue.Show == _activityInfo.statue, _userSeasonTicketData, _seasonChallengeInfoList, DB.DBManager.inst.DB_UserSeasonTicketQuest, OnClickChallengeGetBtn);
                _tabChallenge = true;
                break;
        }
    }

    /// <summary>
    /// Plays the third tutorial step one LateUpdate after the challenge tab rendered, then clears
    /// the flag so it fires once per selection.
    /// </summary>
    private void LateUpdate()
    {
        if (_tabChallenge)
        {
            if (_activityInfo.firstFte == 1)
            {
                if (_activityInfo.everyFte == 0 || _userSeasonTicketData.status == 2)
                {
                    NewTutorial.Instance.TriggerSeasonTicketAllThird();
                }
            }
            _tabChallenge = false;
        }
    }

    /// <summary>
    /// Remembers the button's transform for the fly animation, then claims exp of type 1 for this
    /// single quest.
    /// </summary>
    private void OnClickChallengeGetBtn(HonorPassChallengeInfo challengeInfo, DB.UserSeasonTicketQuestData questData, Transform flyStartTrans)
    {
        _flyStartTrans = flyStartTrans;
        SeasonTicketManager.Instance.SendRequestClaimSeasonTicketExp(1, questData.questId, false);
    }

    /// <summary>
    /// Opens the exp help view for the player's current season group and does nothing if the player
    /// has no season data. The last flag is true only when a GameObject is passed in.
    /// </summary>
    public void OnClickExpBtn(GameObject obj)
    {
        var activityId = _activityInfo.seasonId;
        var myData = DB.DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(_activityInfo.id);
        if (null == myData) return;
        var seasonGroupId = myData.seasonGroupId;
        SeasonTicketEvent.Listen_OnShowExpHelpView(activityId, seasonGroupId, (null != obj));
    }

    /// <summary>
    /// Picks the details popup by the bonus item's Param2. Empty or whitespace opens
    /// SeasonTicketRewardDetailsPopup, and any other text opens the old popup. Both receive the
    /// bonus item id.
    /// </summary>
    public void OnClickRewardDetailsBtn()
    {
        ItemStaticInfo staticInfo = ConfigManager.inst.DB_Items.GetItem(_seasonInfo.bonusIitemInternalId);
        string chestNameLocaKey = staticInfo.Param2;
        if (String.IsNullOrEmpty(chestNameLocaKey) || chestNameLocaKey.IsNullOrWhiteSpace())
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketRewardDetailsPopup", new SeasonTicketRewardDetailsPopup.OpenParameter()
            {
                m_chestInternalID = _seasonInfo.bonusIitemInternalId
            });
        }
        else
        {
            UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketOldRewardDetailsPopup", new SeasonTicketOldRewardDetailsPopup.OpenParameter()
            {
                m_chestInternalID = _seasonInfo.bonusIitemInternalId
            });
        }
    }

    public void OnOpenChestClicked()
    {
        SeasonTicketEvent.Listen_OnShowOpenChestView();
    }

    /// <summary>
    /// Claims a single level reward with both flags false; OnClickAllClaimBtn passes a null reward
    /// with the first flag true instead.
    /// </summary>
    public void OnClickRewardItem(HonorPassMainInfo mainInfo)
    {
        SeasonTicketManager.Instance.SendRequestClaimSeasonTicketReward(mainInfo, false, false);
    }

    public void OnClickAdvance()
    {
        SeasonTicketManager.Instance.OpenIAPSpecial();
        SeasonTicketManager.Instance.BI.TraceClick("UnLock", "SeasonTicketMainDialog", "IAPSpecialDialog");
    }

    /// <summary>
    /// Claims exp of type 0 with quest id -1, keeping the transform so the response can play the
    /// fly animation from it.
    /// </summary>
    public void OnClickAllClaimExp(Transform flyStartTrans)
    {
        _flyStartTrans = flyStartTrans;
        SeasonTicketManager.Instance.SendRequestClaimSeasonTicketExp(0, -1, false);
    }

    /// <summary>
    /// Opens the compose popup for the recipe named in the key chip item's Param1; nothing opens if
    /// that item is not in config.
    /// </summary>
    public void OnClickComposeBtn()
    {
        var itemInfo = ConfigManager.inst.DB_Items.GetItem("item_chip_honor_pass_chest_treasure_key");
        if (null != itemInfo)
        {
            var composeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(itemInfo.Param1);
            var itemcomposeid = composeInfo.internalId;
            UIManager.inst.OpenPopup("ItemComposePopup", new ItemComposePopup.Parameter()
            {
                itemcomposeid = itemcomposeid
            });
        }
    }

    /// <summary>
    /// What gets claimed depends on the tab. Tab 0 claims every reward with a null reward, and tab
    /// 1 claims exp of type 1 for quest -1 with the all flag true.
    /// </summary>
    public void OnClickAllClaimBtn()
    {
        switch (_curTab)
        {
            case 0:
                SeasonTicketManager.Instance.SendRequestClaimSeasonTicketReward(null, true, false);
                break;
            case 1:
                SeasonTicketManager.Instance.SendRequestClaimSeasonTicketExp(1, -1, true);
                break;
        }
    }

    /// <summary>
    /// Status 1 runs a full refresh and, when firstFte is 1 and everyFte is 0, the second tutorial
    /// step; any other status re-renders only the current tab.
    /// </summary>
    private void OnResponseSetSeasonTicketStatus(int status)
    {
        if (1 == status)
        {
            RefreshView();
            if (_activityInfo.everyFte == 0 && _activityInfo.firstFte == 1)
            {
                NewTutorial.Instance.TriggerSeasonTicketAllSecond();
            }
        }
        else
        {
            OnSelectedHandler(_curTab);
        }
    }

    /// <summary>
    /// Refreshes first, then turns the server's hashtable into reward-collection entries, parsing
    /// each key as an item id and each value as a count.
    /// </summary>
    private void OnResponseClaimSeasonTicketReward(HonorPassMainInfo mainInfo, bool all, bool tutorial, object data)
    {
        RefreshView();
        if (tutorial && _activityInfo.firstFte == 1)
        {
            NewTutorial.Instance.TriggerSeasonTicketAllSecond();
        }

        Hashtable hash = data as Hashtable;
        // A payload that is not a hashtable, or is empty, ends here, so no collection animation
        // plays.
        if (hash == null || hash.Count == 0) return;
        var isShowTreasure = false;
        var enumerator = hash.GetEnumerator();
        // The animator's list is cleared first so only this response's items are collected.
        RewardsCollectionAnimator.Instance.Clear();

        while (enumerator.MoveNext())
        {
            try
            {
                long itemId = 0;
                int count = 0;
                // If parsing throws a FormatException, only that entry is logged and skipped.
                // Items missing from config are skipped without a log.
                DatabaseTools.UpdateData(enumerator.Key.ToString(), ref itemId);
                DatabaseTools.UpdateData(enumerator.Value.ToString(), ref count);
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
                if (info != null)
                {
                    var itemData = new ItemRewardInfo.Data();
                    itemData.count = count;
                    itemData.icon = info.ImagePath;
                    RewardsCollectionAnimator.Instance.items.Add(itemData);
                    // Either treasure item type makes the chest animation play after the
                    // collection starts.
                    if (info.Type == ItemBag.ItemType.honor_pass_treasure || info.Type == ItemBag.ItemType.honor_pass_treasure_time_limited)
                    {
                        isShowTreasure = true;
                    }
                }
            }
            catch (FormatException e)
            {
                D.Error("{0}: item_id = {1}, count = {2}", e.Message, enumerator.Key, enumerator.Value);
            }
        }
        RewardsCollectionAnimator.Instance.CollectItems(true);
        if (isShowTreasure)
        {
            mainView.animation.PlayHaveTreasureItem();
        }
    }

    /// <summary>
    /// With the all flag, or with no fly transform, the view refreshes at once. Otherwise the
    /// refresh and the level-up popup wait for the fly animation's callback, so the bar updates
    /// when the exp lands.
    /// </summary>
    private void OnResponseClaimSeasonTicketExp(int type, long questInternalId, bool all, bool isLevelUp)
    {
        if (all)
        {
            RefreshView();
            if (isLevelUp)
            {
                UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketLevelUpPopup", null);
            }
        }
        else
        {
            if (null != _flyStartTrans)
            {
                mainView.animation.PlayExpFlyAnimation(_flyStartTrans, delegate ()
                {
                    RefreshView();
                    if (isLevelUp)
                    {
                        UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketLevelUpPopup", null);
                    }
                });
            }
            else
            {
                RefreshView();
                if (isLevelUp)
                {
                    UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketLevelUpPopup", null);
                }
            }
        }
    }

    /// <summary>
    /// On tab 0 the player's season group is looked up in the season's group list. Index 1 and
    /// index 2 each play their own animator and refresh in its callback, and any other index does
    /// nothing. For example, groups [g0, g1, g2] with the player in g2 give index 2 and
    /// PlayTwoAnimator. Tab 1 refreshes at once.
    /// </summary>
    private void OnPushHonorPassGroupPackage(object data)
    {
        D.Log("honor_pass_pay_success PUSH");
        switch (_curTab)
        {
            case 0:
                var curSeasonPassGroupInfoList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(_activityInfo.seasonId);
                var index = curSeasonPassGroupInfoList.FindIndex(x => x.internalId == _userSeasonTicketData.seasonGroupId);
                if (1 == index)
                {
                    //激活一号礼包
                    mainView.animation.PlayOneAnimator(delegate ()
                    {
                        RefreshView();
                        PaySuccessLevelUp(data);
                    });
                }
                else if (2 == index)
                {
                    //激活二号礼包
                    mainView.animation.PlayTwoAnimator(delegate ()
                    {
                        RefreshView();
                        PaySuccessLevelUp(data);
                    });
                }
                break;
            case 1:
                RefreshView();
                PaySuccessLevelUp(data);
                break;
        }
    }

    /// <summary>
    /// Opens the level-up popup only when the push carries prev_level and the player's level is now
    /// higher. For example, prev_level 4 with level 6 opens it, while prev_level 6 or a missing key
    /// does not.
    /// </summary>
    private void PaySuccessLevelUp(object data)
    {
        var hash = data as Hashtable;
        if (null != hash)
        {
            long prevLevel = 0;
            if (DatabaseTools.UpdateData(hash, "prev_level", ref prevLevel) && _userSeasonTicketData.level > prevLevel)
            {
                UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketLevelUpPopup", null);
            }
        }
    }

    /// <summary>
    /// Refreshes only the chest and key display, and only when the changed item is the season bonus
    /// chest, the treasure key or the key chip.
    /// </summary>
    private void OnItemDataChanged(long internalId)
    {
        var update = false;
        if (internalId == _seasonInfo.bonusIitemInternalId)
        {
            update = true;
        }
        else
        {
            var item_treasure_key = ConfigManager.inst.DB_Items.GetItem("item_honor_pass_chest_treasure_key_1");
            if (null != item_treasure_key && item_treasure_key.internalId == internalId)
            {
                update = true;
            }
            else
            {
                var item_treasure_key2 = ConfigManager.inst.DB_Items.GetItem("item_chip_honor_pass_chest_treasure_key");
                if (null != item_treasure_key2 && item_treasure_key2.internalId == internalId)
                {
                    update = true;
                }
            }
        }
        if (update)
        {
            mainView.UpdateTreasureAndKey(_seasonInfo);
        }
    }
}
