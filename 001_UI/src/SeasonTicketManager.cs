/*
 * Singleton for the season ticket feature. It holds the current SeasonTicketActivityInfo, sends
 * each server request through MessageHub and reports results through its public Action fields. It
 * also answers UI queries from config tables, the item bag and player stats. Init subscribes to
 * OnGameModeReady, Dispose unsubscribes, and both reset SeasonTicketAllFirst. Queries such as
 * HaveCanReward, HaveComplete and IsOpen return false when no activity info is set, while others
 * such as OpenIAPSpecial and SendRequestSetSeasonTicketStatus need it set before they run. Chest
 * helpers pair each chest with its key recipe and free recipe, and reward checks walk a per-level
 * dictionary built once and then reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;

public class SeasonTicketManager
{
    public const string TREASURE_KEY = "item_honor_pass_chest_treasure_key_1";
    public const string TREASURE_KEY_CHIP = "item_chip_honor_pass_chest_treasure_key";    
    private static SeasonTicketManager _instance;

    public SeasonTicketBI BI = new SeasonTicketBI();
    /// <summary>
    /// Reward rows keyed by level, filled on the first GetSeasonRewardDicLevel call and reused by
    /// every later call and by HaveCanReward.
    /// </summary>
    private Dictionary<long, List<HonorPassMainInfo>> _seasonRewardLevelDic;

    public SeasonTicketManager()
    {
        
    }

    public static SeasonTicketManager Instance
    {
        get
        {
            // The first access creates the instance; every later access returns that same object.
            if (_instance == null)
            {
                _instance = new SeasonTicketManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
        SeasonTicketEvent.Init();
        // Each Init should be paired with Dispose, because a second Init without a Dispose in
        // between adds the handler to the event twice.
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
        
        SeasonTicketAllFirst= false;
    }

    public void Dispose()
    {
        SeasonTicketEvent.Dispose();
        // Removes the same handler Init added; removing a handler that is not subscribed leaves
        // the event unchanged.
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
        
        SeasonTicketAllFirst= false;
    }

    private void OnGameModeReady()
    {
    }
    
    /// <summary>
    /// 根据宝箱钥匙id，根据合成数据找出宝箱id
    /// </summary>
    public long GetChestIdByKeyId(long keyId)
    {
        var keyInfo = ConfigManager.inst.DB_Items.GetItem(keyId);
        var keyComposeId = keyInfo.Param1;
        var keyComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(keyComposeId);
        // Except removes the key from the recipe's ingredient ids, so for ingredients {key, chest}
        // only the chest remains; First throws InvalidOperationException if the recipe lists no
        // other item.
        var chestId = keyComposeInfo.ComposeItems.Keys.Except(new List<long>(){keyInfo.internalId}).First();
        return chestId;
    }
    
    public ItemStaticInfoHashWrapper[] GetChestAndKeyDataInBag()
    {
        // Builds one wrapper per chest to list: ordinary chests the player owns, plus the current
        // season's time-limited chest whether owned or not. Only chests whose Usable is 2 or 3 get
        // a wrapper. The result is null, not an empty array, when nothing qualifies.
        long limitedChestId = 0;
        if (SeasonTicketActivityInfo != null)
        {
            // The season row is read without a null check, so the season id must exist in the
            // config.
            var seasonInfo = ConfigManager.inst.DB_HonorPassSeason.GetData(SeasonTicketActivityInfo.seasonId);
            limitedChestId = seasonInfo.bonusIitemInternalId;
        }

        var ret = new List<ItemStaticInfoHashWrapper>();
        var it = ConfigManager.inst.DB_Items.AllItemInfo.GetEnumerator();
        while (it.MoveNext())
        {
            var item = it.Current;
            if (item == null)
            {
                continue;
            }

            if (item.Type != ItemBag.ItemType.honor_pass_treasure && item.Type != ItemBag.ItemType.honor_pass_treasure_time_limited )
            {
                continue;
            }
            
            // Ordinary chests with a count of zero are skipped; the time-limited branch below has
            // no count test.
            if (item.Type == ItemBag.ItemType.honor_pass_treasure && ItemBag.Instance.GetItemCount(item.internalId) == 0)
            {
                continue;
            }

            if (item.Type == ItemBag.ItemType.honor_pass_treasure_time_limited)
            {
                // current season has limited chest
                if (limitedChestId != item.internalId)
                {
                    continue;
                }    
            }
                        
            var chestCnt = ItemBag.Instance.GetItemCount(item.internalId);
            
            
            // These defaults stay in the wrapper when a recipe, key or result is missing: null
            // infos, zero ids and zero key count.
            ItemStaticInfo keyInfo = null;
            var keyCnt = 0l;
            var keyComposeChest1 = 0l;
            ItemStaticInfo composedChestInfo1 = null;
            long composeId1 = 0;
            var keyComposeChest2 = 0l;
            ItemStaticInfo composedChestInfo2 = null;
            long composeId2 = 0;
            if (item.Usable == 2 || item.Usable == 3)
            {
                // 钥匙合成chest
                var keyComposeId = item.Param1;
                // Param1 holds the id of the recipe that combines this chest with its key; that
                // recipe's result becomes composed chest 1.
                var keyComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(keyComposeId);
                if (keyComposeInfo == null)
                {
                    D.Error($"SeasonTicket Chest {item.internalId}, compose info is null");
                }
                else
                {
                    // If the recipe does not list this chest, no key is looked up, yet the
                    // recipe's result and id are still recorded below.
                    if (!keyComposeInfo.ComposeItems.ContainsKey(item.internalId))
                    {
                        D.Error($"SeasonTicket Chest {item.internalId}, compose need items exclude me");                    
                    }
                    else
                    {
                        // The key is the first ingredient left after removing the chest itself,
                        // the same rule GetChestIdByKeyId applies from the key's side.
                        var keyId = keyComposeInfo.ComposeItems.Keys.Except(new List<long>(){item.internalId}).First();
                        keyInfo = ConfigManager.inst.DB_Items.GetItem(keyId);
                        if (keyInfo == null)
                        {
                            D.Error($"SeasonTicket Chest {item.internalId}, compose do not have key");
                        }
                        else
                        {
                            keyCnt = ItemBag.Instance.GetItemCount(keyId);
                        }
                    }
                    keyComposeChest1 = keyComposeInfo.compose_result_item_id;
                    composedChestInfo1 = ConfigManager.inst.DB_Items.GetItem(keyComposeChest1);
                    composeId1 = keyComposeInfo.internalId;
                }
                
                
                // 免费合成chest
                var freeComposeId = item.Param2;
                // An empty or blank Param2 means the chest has no free recipe, so composed chest 2
                // keeps its defaults; a free recipe id that finds no recipe is skipped without a
                // log.
                if (!string.IsNullOrEmpty(freeComposeId) && !freeComposeId.IsNullOrWhiteSpace())
                {
                    var info = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(freeComposeId);
                    if (info != null)
                    {
                        // Unlike the key recipe, a free recipe that omits this chest is only
                        // logged; its result and id are still used.
                        if (!info.ComposeItems.ContainsKey(item.internalId))
                        {
                            D.Error($"SeasonTicket Chest {item.internalId}, compose need items exclude me");                    
                        }
                        keyComposeChest2 = info.compose_result_item_id;
                        composedChestInfo2 = ConfigManager.inst.DB_Items.GetItem(keyComposeChest2);
                        composeId2 = info.internalId;
                    }
                }
            
                var data = new ItemStaticInfoHashWrapper()
                {
                    m_chestInfo = item,
                    m_keyInfo = keyInfo,
                    m_keyCount = keyCnt,
                    m_composedChestInternalId1 = keyComposeChest1,
                    MComposedChestInfo1 = composedChestInfo1,
                    m_composeId1 = composeId1,
                    m_composedChestInternalId2 = keyComposeChest2,
                    MComposedChestInfo2 = composedChestInfo2,
                    m_composeId2 = composeId2,
                };
            
                ret.Add(data);
            }
        }
        
        // 放最上面，时间限定的宝箱
        ret.Sort((x, y) =>
        {
            // Moves the time-limited chest ahead of the others; List.Sort is unstable, so ordinary
            // chests need not keep their config order.
            if (x.m_chestInfo.Type == ItemBag.ItemType.honor_pass_treasure_time_limited)
            {
                return -1;
            }

            if (y.m_chestInfo.Type == ItemBag.ItemType.honor_pass_treasure_time_limited)
            {
                return 1;
            }
            
            return 0;
        });

        if (ret.Count > 0)
        {
            return ret.ToArray();
        }
        else
        {
            return null;
        }
    }

    public bool IsChestBelongCurSeason(ItemStaticInfo item)
    {
        // True only for a time-limited chest whose id equals the current season's bonus item;
        // ordinary chests always give false.
        long limitedChestId = 0;
        if (SeasonTicketActivityInfo != null)
        {
            var seasonInfo = ConfigManager.inst.DB_HonorPassSeason.GetData(SeasonTicketActivityInfo.seasonId);
            limitedChestId = seasonInfo.bonusIitemInternalId;
        }

        if (item.Type == ItemBag.ItemType.honor_pass_treasure_time_limited)
        {
            // current season has limited chest
            if (limitedChestId == item.internalId)
            {
                return true;
            }    
        }

        return false;
    }
    
    public Dictionary<long, List<HonorPassMainInfo>> GetSeasonRewardDicLevel(List<HonorPassGroupInfo> passGroupInfoList)
    {
        // Groups every reward row of the given pass groups by level, so each level maps to one
        // list of rows across groups. Example: if groups A and B both define level 5, key 5 holds
        // A's row then B's row, in group-list order. Built only on the first call; later calls
        // return the cached dictionary and ignore the argument.
        if (_seasonRewardLevelDic == null)
        {
            _seasonRewardLevelDic = new Dictionary<long, List<HonorPassMainInfo>>();

            for (int i = 0, iMax = passGroupInfoList.Count; i < iMax; i++)
            {
                long group_id = passGroupInfoList[i].internalId;
                List<HonorPassMainInfo> showList = ConfigManager.inst.DB_HonorPassMain.GetMainInfoListByGroupInternalId(group_id);

                for (int j = 0; j < showList.Count; j++)
                {
                    HonorPassMainInfo info = showList[j];
                    

                    if (_seasonRewardLevelDic.ContainsKey(info.level))
                    {
                        List<HonorPassMainInfo> listreward = _seasonRewardLevelDic[info.level];
                        listreward.Add(info);
                    }
                    else
                    {
                        List<HonorPassMainInfo> listreward = new List<HonorPassMainInfo>();
                        listreward.Add(info);
                        _seasonRewardLevelDic.Add(info.level, listreward);
                    }
                }
            }
        }

        return _seasonRewardLevelDic;
    }
    

    //turoial use
    public bool SeasonTicketAllFirst
    {
        // Reset to false by Init, Dispose and every SeasonTicketActivityInfo.Decode call; neither
        // class shown sets it to true.
        get;
        set;
    }
    
    
    /// <summary>
    /// Set from outside this class; SendRequestGetSeasonTicketActivity only decodes into an
    /// existing instance and never creates one.
    /// </summary>
    public SeasonTicketActivityInfo SeasonTicketActivityInfo { get; set; }

    public Action<SeasonTicketActivityInfo> OnSetSeasonTicketActivityInfo;
    public Action<SeasonTicketActivityInfo> OnResponseGetSeasonTicketActivity;

    public void SendRequestGetSeasonTicketActivity()
    {
        // Asks the server for the activity config. On success the reply's conf table is decoded
        // into the existing info and OnResponseGetSeasonTicketActivity fires; if conf is absent or
        // no info object exists, a closed-challenge toast shows instead. A failed request, or a
        // reply that is not a Hashtable, does nothing.
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        MessageHub.inst.GetPortByAction("Activity:getSeasonTicketActivity").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable orginData = data as Hashtable;
                if (orginData != null)
                {
                    Hashtable root = new Hashtable();
                    if (DatabaseTools.UpdateData(orginData, "conf", ref root) && SeasonTicketActivityInfo != null)
                    {
                        // The listener fires whenever the condition above holds, whatever Decode
                        // returns.
                        SeasonTicketActivityInfo.Decode(root);
                        if (OnResponseGetSeasonTicketActivity != null)
                        {
                            OnResponseGetSeasonTicketActivity(SeasonTicketActivityInfo);
                        }
                    }
                    else
                    {
                        UI.UIManager.inst.toast.Show(Utils.XLAT("toast_season_pass_challenge_close"));
                    }
                }
            }
        }, true);
    }

    public SeasonTicketComposeAndUseInfo SeasonTicketComposeAndUseInfo { get; private set; }

    public Action<long, long, SeasonTicketComposeAndUseInfo> OnResponseGetSeasonTicketComposeAndUse;

    public void SendRequestGetSeasonTicketComposeAndUse(long composedId_, long count_)
    {
        // Cleared first so a result from an earlier request is not read while this one is pending.
        // The listener always receives the id and count, with the decoded info on success and null
        // on a failed request or failed decode.
        SeasonTicketComposeAndUseInfo = null;
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        var param = new Hashtable();
        // The request maps the recipe id to how many times to compose it, for example
        // {composedId_: 3} for three compositions.
        param[composedId_] = count_;
        postData["compose_ids"] = param;
        MessageHub.inst.GetPortByAction("Item:composeAndUse").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                // The new info object stays stored even when Decode fails, though the listener is
                // then given null.
                SeasonTicketComposeAndUseInfo = new SeasonTicketComposeAndUseInfo();
                if (SeasonTicketComposeAndUseInfo.Decode(data as ArrayList))
                {
                    if (OnResponseGetSeasonTicketComposeAndUse != null)
                    {
                        OnResponseGetSeasonTicketComposeAndUse(composedId_, count_, SeasonTicketComposeAndUseInfo);
                    }
                }
                else
                {
                    if (OnResponseGetSeasonTicketComposeAndUse != null)
                    {
                        OnResponseGetSeasonTicketComposeAndUse(composedId_, count_, null);
                    }
                }
            }
            else
            {
                if (OnResponseGetSeasonTicketComposeAndUse != null)
                {
                    OnResponseGetSeasonTicketComposeAndUse(composedId_, count_, null);
                }
            }
        }, true);
    }

    public SeasonTicketHUD SeasonTicketHud { get; set; }

    public Action<int> OnResponseSetSeasonTicketStatus;

    public long GetOpenChestCount() {
       // Reads the season_ticket_bought_times stat; a missing stat counts as 0.
       var info =  DB.DBManager.inst.DB_Stats.Get("season_ticket_bought_times");
       return info == null ? 0:  info.count;
    }

	public void SendRequestSetSeasonTicketStatus(int status)
	{
		// Only Open (1) and Show (2) are sent; other values return at once. A missing user record,
		// or a status equal to the stored one, also returns without a request.
		if (status != (int)SeasonTicketActivityInfo.Statue.Open && status != (int)SeasonTicketActivityInfo.Statue.Show)
		{
			return;
		}

		// Needs SeasonTicketActivityInfo set; its id selects the player's ticket record.
		var seasonTicketInfo = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketActivityInfo.id);
        if (seasonTicketInfo == null)
		{
			return;
		}
        if (seasonTicketInfo.status == status)
        {
            return;
        }

        Hashtable postData = new Hashtable();
		postData["uid"] = PlayerData.inst.uid;
		postData["status"] = status;
		// The last SendRequest argument is true only when the requested status is Open, so Show
		// goes out with it false.
		MessageHub.inst.GetPortByAction("Activity:setSeasonTicketStatus").SendRequest(postData, (bool ret, object data) =>
		{
			if (ret)
			{
				if (OnResponseSetSeasonTicketStatus != null)
				{
					OnResponseSetSeasonTicketStatus(status);
				}
			}
			else
			{
				// A failed request is only logged; the listener is not called.
				D.Error("SendRequestSetSeasonTicketStatus error :{0}", status);
			}
		}, status == (int)SeasonTicketActivityInfo.Statue.Open);
	}

    public Action<HonorPassMainInfo, bool, bool, object> OnResponseClaimSeasonTicketReward;

    /// <summary>
    /// 直接领取奖励接口
    /// </summary>
    public void SendRequestClaimSeasonTicketReward(HonorPassMainInfo mainInfo, bool all = false, bool tutorial = false)
    {
        // With all set, every claimable reward is requested and mainInfo may be null; otherwise a
        // null mainInfo returns early and reward_id carries its id. The listener gets the original
        // arguments plus the raw reply, and nothing happens on failure.
        if (all  == false && (mainInfo == null))
        {
            return;
        }

        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["all"] = all;
        if (!all)
        {
            postData["reward_id"] = mainInfo.internalId;
        }
        MessageHub.inst.GetPortByAction("Activity:claimSeasonTicketReward").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                if (OnResponseClaimSeasonTicketReward != null)
                {
                    OnResponseClaimSeasonTicketReward(mainInfo, all, tutorial, data);
                }
            }
        }, true);
    }

    public Action<int, long, bool, bool> OnResponseClaimSeasonTicketExp;

    public void SendRequestClaimSeasonTicketExp(int type, long questInternalId = -1, bool all = false)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["type"] = type;
        // Charge requests send only uid and type; other types send all and, when all is false,
        // quest_id.
        if (type == (int)Season_Ticket_Type.Charge)
        {
            
        }
        else
        {
            postData["all"] = all;
            if (!all)
            {
                postData["quest_id"] = questInternalId;
            }
        }
        
        // The player's record is read before sending and again in the callback to see whether the
        // claim raised the level; the record must exist for this read.
        var seasonTicketInfo = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketActivityInfo.id);
        var beforLevel = seasonTicketInfo.level;

        MessageHub.inst.GetPortByAction("Activity:claimSeasonTicketExp").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                seasonTicketInfo = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketActivityInfo.id);
                // Example: level 4 before and 5 after passes true; a claim that adds exp without
                // crossing a level passes false.
                var afterLevel = seasonTicketInfo.level;
                if (OnResponseClaimSeasonTicketExp != null)
                {
                    OnResponseClaimSeasonTicketExp(type, questInternalId, all, afterLevel > beforLevel);
                }
            }
        }, true);
    }

    public Action<long> OnResponseClaimBonusTimes;

    public void SendRequestClaimBonusTimes(long openRewardInternalId)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["id"] = openRewardInternalId;
        MessageHub.inst.GetPortByAction("Activity:claimBonusTimes").SendRequest(postData, (bool ret, object data) =>
        {
            // On success the reward animation plays before the listener is notified.
            if (ret)
            {
                OnClaimBonusTimesCallBack(openRewardInternalId);
                if (OnResponseClaimBonusTimes != null)
                {
                    OnResponseClaimBonusTimes(openRewardInternalId);
                }
            }
        }, true);
    }
    
    private void OnClaimBonusTimesCallBack(long openRewardInternalId)
    {
        // The open-reward row is looked up twice, once for the item id and once for the amount.
        var rewardId = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetData(openRewardInternalId).RewardId;
        var rewardCount = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetData(openRewardInternalId).RewardAmount;
        var itemInfo = ConfigManager.inst.DB_Items.GetItem(rewardId);
        //显示获得
        var data = new ItemRewardInfo.Data()
        {
            icon = itemInfo.ImagePath,
            count = rewardCount
        };
        // Clear drops any items already queued, so only this reward is shown.
        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.items.Add(data);
        RewardsCollectionAnimator.Instance.CollectItems(true);
    }

    public void OpenIAPSpecial()
    {
        var seasonTicketInfo = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketActivityInfo.id);
        var seasonGroupList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(SeasonTicketActivityInfo.seasonId);
        // Locates the player's current pass group within the season's group list. Index 2 shows a
        // maxed-out toast; a lower index opens a purchase popup for the next group's IAP special.
        // Example: at index 0 the popup offers group 1's special.
        var seasonGroupIndex = seasonGroupList.FindIndex(x => x.internalId == seasonTicketInfo.seasonGroupId);
        if (seasonGroupIndex == 2)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_season_pass_maxed_out"));
        }
        else
        {
            var parameter = new DragonPhantomUsePopup.Parameter();
            var iapInfoId = seasonGroupList[seasonGroupIndex+1].ipaSpecialInternalId;
            var iapData = ConfigManager.inst.DB_IapSpecial.Get(iapInfoId);
            parameter.iapInfo = iapData;
            UI.UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup", parameter);
        }
    }

	public bool HaveCanReward() {
	    if (SeasonTicketActivityInfo == null)
	    {
	        return false;
	    }

	    // Builds or reuses the level dictionary for the current season, then checks it against the
	    // player's ticket record.
	    var passGroupInfoList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(SeasonTicketActivityInfo.seasonId);

	    _seasonRewardLevelDic = GetSeasonRewardDicLevel(passGroupInfoList);

	    var seasonTicketData = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(SeasonTicketActivityInfo.id);

	    return HaveCanReward(_seasonRewardLevelDic, seasonTicketData);
	}

	public bool HaveCanReward(Dictionary<long, List<HonorPassMainInfo>> seasonRewardDicLevel, UserSeasonTicketData userSeasonTicketData)
	{
	    // Returns true as soon as some level at or below the player's level holds a row in an
	    // unlocked group with no recorded claim. Example: at level 7, an unclaimed level 5 row in
	    // an unlocked group gives true, while a level 8 row is never counted. A null record gives
	    // false.
	    if (userSeasonTicketData != null)
	    {
	        var it = seasonRewardDicLevel.GetEnumerator();
            int index = 0;
	        while (it.MoveNext())
	        {
	            var isReach = userSeasonTicketData.level >= it.Current.Key;
                var heroPair = it.Current.Value;
	           
	            for (int ii = 0, iMax = heroPair.Count; ii < iMax; ii++)
	            {
	                var info = heroPair[ii];
	                if (info != null)
	                {
	                    var isUnlock = userSeasonTicketData.IsUnLock(info.groupInternalId);
	                    if (isReach && isUnlock)
	                    {
	                        if (!userSeasonTicketData.HaveReward(info.groupInternalId, info.internalId))
	                        {
	                            return true;
	                        }
	                    }
	                }
	            }

                index++;
	        }
	        // The dictionary enumerator is disposed only when the loop runs to its end without an
	        // early return.
	        it.Dispose();
	    }

	    return false;
	}

	public bool HaveComplete()
	{
	    if (SeasonTicketActivityInfo == null)
	    {
	        return false;
	    }

	    var seasonInfo = ConfigManager.inst.DB_HonorPassSeason.GetData(SeasonTicketActivityInfo.seasonId);
		// The season row is read without a null check, so the season id must exist in the config.
		var challengeInfoList = ConfigManager.inst.DB_HonorPassChallenge.GetSeasonChallengeInfoListByGroupId(seasonInfo.challengeGroupId);

        return HaveComplete(challengeInfoList);
	}

	public bool HaveComplete(List<HonorPassChallengeInfo> challengeInfoList)
	{
	    // True if any quest entry for these challenges is in Complete state; null entries are
	    // skipped.
	    var questDataList = DBManager.inst.DB_UserSeasonTicketQuest.GetQuestDataList(challengeInfoList);

	    for (int i = 0, iMax = questDataList.Count; i < iMax; i++)
	    {
	        var info = questDataList[i];
	        if (info != null && info.status == UserSeasonTicketQuestData.Statue.Complete)
	        {
	            return true;
	        }
	    }

	    return false;
	}

	/// <summary>
	/// HaveCompleteCount + HaveRewardCount  =  challengeCount
	/// </summary>
	/// <param name="challengeCount"> challengeCount</param>
	public int HaveCompleteRewardCount(List<HonorPassChallengeInfo> challengeInfoList, out int challengeCount)
	{
		// Counts entries in either Complete or Reward state; challengeCount is the number of
		// returned entries, null ones included. Example: 5 entries with 2 Complete, 1 Reward and 2
		// others give 3, with challengeCount 5.
		var questDataList = DBManager.inst.DB_UserSeasonTicketQuest.GetQuestDataList(challengeInfoList);
		challengeCount = questDataList.Count;
		int count = 0;
		for (int i = 0; i < challengeCount; ++i)
		{
			var info = questDataList[i];
			if (info == null)
			{
				continue;
			}

			if (info.status == UserSeasonTicketQuestData.Statue.Complete || info.status == UserSeasonTicketQuestData.Statue.Reward)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	///  HaveRewardCount
	/// </summary>
	/// <param name="challengeCount"> challengeCount</param>
	public int HaveRewardCount(List<HonorPassChallengeInfo> challengeInfoList, out int challengeCount)
	{
		// Counts only entries in Reward state. With the same 5 entries as above this gives 1, with
		// challengeCount 5.
		var questDataList = DBManager.inst.DB_UserSeasonTicketQuest.GetQuestDataList(challengeInfoList);
		challengeCount = questDataList.Count;
		int count = 0;
		for (int i = 0; i < challengeCount; ++i)
		{
			var info = questDataList[i];
			if (info == null)
			{
				continue;
			}

			if (info.status == UserSeasonTicketQuestData.Statue.Reward)
			{
				count++;
			}
		}
		return count;
	}

	// 计算宝箱里可能会出现的物品种类
	public void GetAllDropItemIDs(long chestInternalID, bool isFree, out long[] highDropItemIds, out long[] middleDropItemIds, out long[] highDropItemCounts, out long[] middleDropItemCounts)
	{
		// Resolves the chest's key recipe (Param1) or free recipe (Param2), takes that recipe's
		// result item and gathers the drop groups named in its Param1 to Param4. Keyed chests
		// split drops into high and middle quality; free chests put all drops in the high arrays
		// and leave the middle arrays empty. A free request on a chest without Param2 sets all
		// four outputs to null.
		var chestItemInfo = ConfigManager.inst.DB_Items.GetItem(chestInternalID);
		ItemComposeInfo itemComposeInfo;
		if (!isFree)
		{
			var composeID = chestItemInfo.Param1;
			itemComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(composeID);		
		}
		else
		{
			if (string.IsNullOrEmpty(chestItemInfo.Param2) || chestItemInfo.Param2.IsNullOrWhiteSpace())
			{
				highDropItemIds = null;
				middleDropItemIds = null;
				highDropItemCounts = null;
				middleDropItemCounts = null;
				return;
			}
			var composeID = chestItemInfo.Param2;
			itemComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(composeID);
		}
		var chestResultItemID = itemComposeInfo.compose_result_item_id;
		var chestResultItemInfo = ConfigManager.inst.DB_Items.GetItem(chestResultItemID);
		// The set reads a group id named in several params only once.
		var compoundInfoIDs = new HashSet<string>();
		if (!string.IsNullOrEmpty(chestResultItemInfo.Param1))
		{
			compoundInfoIDs.Add(chestResultItemInfo.Param1);
		}
		if (!string.IsNullOrEmpty(chestResultItemInfo.Param2))
		{
			compoundInfoIDs.Add(chestResultItemInfo.Param2);
		}
		if (!string.IsNullOrEmpty(chestResultItemInfo.Param3))
		{
			compoundInfoIDs.Add(chestResultItemInfo.Param3);
		}
		if (!string.IsNullOrEmpty(chestResultItemInfo.Param4))
		{
			compoundInfoIDs.Add(chestResultItemInfo.Param4);
		}

		// The sets also keep a drop row that appears in several groups only once.
		var highDropInfoSet = new HashSet<HornorPassTreasureDropInfo>();
		var middleDropInfoSet = new HashSet<HornorPassTreasureDropInfo>();
		foreach (var id in compoundInfoIDs)
		{
			if (!isFree)
			{
				var dropInfos = ConfigManager.inst.DB_HonorPassTreasure.GetHighQualityDropInfosByGroupId(id);
				if (dropInfos != null && dropInfos.Count > 0)
				{
					highDropInfoSet.UnionWith(dropInfos);
				}
				dropInfos = ConfigManager.inst.DB_HonorPassTreasure.GetMiddleQualityDropInfosByGroupId(id);
				if (dropInfos != null && dropInfos.Count > 0)
				{
					middleDropInfoSet.UnionWith(dropInfos);
				}	
			}
			else
			{
				var dropInfos = ConfigManager.inst.DB_HonorPassTreasure.GetAllDropInfosByGroupId(id);
				if (dropInfos != null && dropInfos.Count > 0)
				{
					highDropInfoSet.UnionWith(dropInfos);
				}
			}
		}
        
		// Ids and counts are sorted by m_orderPriority in separate queries over the same unchanged
		// set, and OrderBy is stable, so entries at the same index describe the same drop row.
		highDropItemIds = highDropInfoSet.OrderBy(e => e.m_orderPriority).Select(e => e.m_internalId).ToArray();
		middleDropItemIds = middleDropInfoSet.OrderBy(e => e.m_orderPriority).Select(e => e.m_internalId).ToArray();
		highDropItemCounts = highDropInfoSet.OrderBy(e => e.m_orderPriority).Select(e => e.m_count).ToArray();
		middleDropItemCounts = middleDropInfoSet.OrderBy(e => e.m_orderPriority).Select(e => e.m_count).ToArray();

	}


    public bool IsOpen()
    {
        var info = SeasonTicketActivityInfo;
        if (info != null)
        {
            // Show, Open and Close all pass the status test; only Done and UnOpen fail it.
            if (info.statue != SeasonTicketActivityInfo.Statue.Done && 
                info.statue != SeasonTicketActivityInfo.Statue.UnOpen)
            {
                // The window includes startTime and excludes endTime. Example: start 100 and end
                // 200 give true at 100 and false at 200.
                if (NetServerTime.inst.ServerTimestamp >= info.startTime)
                {
                    if (info.endTime > NetServerTime.inst.ServerTimestamp)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool IsStrongHoldLevel()
    {
        var info = SeasonTicketActivityInfo;
        if (info != null)
        {
            // Compares the highest stronghold level with cityLevelLimit; no activity info gives
            // false.
            var curStrongHold = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
            if (curStrongHold >= info.cityLevelLimit)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSeasonTicketHudVisiable()
    {
        var seasonTicketHUD = SeasonTicketHud;
        if(null != seasonTicketHUD)
        {
            // A HUD that was never set counts as not visible.
            return seasonTicketHUD.Visible;
        }
        return false;
    }

    public bool HaveNotOpenActivatePopup() 
    {
        // Returns true once per player and activity id: the first call stores 1 under a key built
        // from uid and activity id, and later calls return false. It writes while it reads, so a
        // call made only to check uses up the one true result.
        var key = string.Format("{0}_{1}_ActivatePopup", PlayerData.inst.uid, SeasonTicketActivityInfo.id);
        int value = PlayerPrefsEx.GetInt(key);
        if (value != 1)
        {
            PlayerPrefsEx.SetInt(key, 1);
            return true;
        }
        return false;
    }
}
