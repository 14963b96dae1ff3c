/*
 * Runs the client side of the gold box event as a lazily created singleton. Each SendRequest
 * method posts the player uid, plus extra fields where needed, to a goldBox action. Only on
 * success does it decode the reply into config tables, the shared activity data or plain lists.
 * Results reach the UI through public delegate fields that listeners set beforehand, each
 * null-checked before it is raised. Other members build the deduplicated castle reward list, read
 * per-season PlayerPrefs flags, map travel targets to labels, and switch game mode behind a cloud
 * transition before running a guide action.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using DB;

public class GoldBoxManager
{
    public static GoldBoxManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GoldBoxManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Game config key whose value fills argument 2 of the event description in GoldBoxMainView.
    /// </summary>
    public const string RANK_SCORE = "golden_box_server_rank_score_req";

    public const int ONE_TIMES = 1;
    public const int TEN_TIMES = 10;

    public const string BLACK_GOLD_ICON = "Texture/ItemIcons/icon_chest_black";
    public const string GOLD_GOLD_ICON = "Texture/ItemIcons/icon_chest_gold";
    public const int GOLD_BOX_REWARD_COUNT = 12;


    private static GoldBoxManager _instance = null;
    /// <summary>
    /// Reused by every GetAllCastleRewardItemList call, which clears and refills it.
    /// </summary>
    private List<long> _castleRewardItemList;
    /// <summary>
    /// 开启宝箱界面的数据需要的data
    /// </summary>
    public System.Action OnResponseGetGoldBoxActivityData;
    /// <summary>
    /// 本国吉利排行
    /// </summary>
    public System.Action<List<GoldBoxScoreRankData>> OnResponseSelfKingdomRank;
    /// <summary>
    /// 全服吉利排行
    /// </summary>
    public System.Action<List<GoldBoxScoreRankData>> OnResponseAllKingdomRank;
    /// <summary>
    /// Raised by SendRequestOpenBox with the box, draw count, score, rewards, drop ids and ratio,
    /// in that order.
    /// </summary>
    public Callback<GoldenBoxMainInfo, int, long, List<GoldBoxData.Record>, List<long>, long> OnResponseOpenBox;
    public System.Action<GoldenBoxScoreRewardInfo, List<GoldBoxData.Record>> OnResponseGetScoreReward;

    public GoldBoxManager()
    {
    }

    /// <summary>
    /// Pairs with Dispose, which removes the same OnGameModeReady handler.
    /// </summary>
    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    void OnGameModeReady()
    {
    }

    /// <summary>
    /// Collects reward item ids from the global rank rewards and then the server rank rewards. It
    /// keeps only items with a castle display entry, and at most one item per display group, with
    /// the first one met winning. Because global rewards are scanned first, they win ties: if items
    /// 501 and 502 both map to group 7, only 501 is kept. The same list instance is returned every
    /// time and cleared on the next call, so a caller that keeps it sees it change.
    /// </summary>
    public List<long> GetAllCastleRewardItemList()
    {
        if (null == _castleRewardItemList)
        {
            _castleRewardItemList = new List<long>();
        }

        _castleRewardItemList.Clear();
        // Display group ids already taken; a later item from the same group is skipped.
        List<long> cdgInternalIds = new List<long>();

        List<GoldenBoxGlobalRankRewardInfo> crrInfos = ConfigManager.inst.DB_GoldenBoxGlobalRankReward.InfoList;
        for (int i = 0, count = crrInfos.Count; i < count; i++)
        {
            GoldenBoxGlobalRankRewardInfo rewardInfo = crrInfos[i];
            for (int j = 0, countJ = rewardInfo.Rewards.GetRewards().Count; j < countJ; j++)
            {
                Reward.RewardsValuePair rewardPair = rewardInfo.Rewards.GetRewards()[j];
                CastleDisplayMainInfo data = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(rewardPair.internalID);
                if (null != data)
                {
                    CastleDisplayGroupInfo cdgInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(data.groupId);
                    if (null != cdgInfo && !cdgInternalIds.Contains(cdgInfo.internalId))
                    {
                        _castleRewardItemList.Add(rewardPair.internalID);
                        cdgInternalIds.Add(cdgInfo.internalId);
                    }
                }
            }
        }

        List<GoldenBoxServerRankRewardInfo> srrInfos = ConfigManager.inst.DB_GoldenBoxServerRankReward.InfoList;
        for (int i = 0, count = srrInfos.Count; i < count; i++)
        {
            GoldenBoxServerRankRewardInfo rewardInfo = srrInfos[i];
            for (int j = 0, countJ = rewardInfo.Rewards.GetRewards().Count; j < countJ; j++)
            {
                Reward.RewardsValuePair rewardPair = rewardInfo.Rewards.GetRewards()[j];
                CastleDisplayMainInfo data = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(rewardPair.internalID);
                if (null != data)
                {
                    CastleDisplayGroupInfo cdgInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(data.groupId);
                    if (null != cdgInfo && !cdgInternalIds.Contains(cdgInfo.internalId))
                    {
                        _castleRewardItemList.Add(rewardPair.internalID);
                        cdgInternalIds.Add(cdgInfo.internalId);
                    }
                }
            }
        }

        return _castleRewardItemList;
    }

    public bool IsFirstOpen
    {
        get
        {
            // Reading this property has a side effect. The first read in a season stores 1 under a
            // key such as 3_GoldBoxFirstOpen (for season 3) and returns true; every later read
            // returns false, so read it once per decision.
            var key = string.Format("{0}_GoldBoxFirstOpen", ActivityManager.Instance.goldBoxActivityData.seasonId.ToString());
            int value = PlayerPrefsEx.GetInt(key);
            if (value == 1)
            {
                return false;
            }
            else
            {
                PlayerPrefsEx.SetInt(key, 1);
                return true;
            }
        }
    }

    public bool IsHUDRed
    {
        get
        {
            // Only reads: true while the activity is shown and the season's ShowRed key is not 1;
            // nothing in this class writes that key.
            GoldBoxActivityData goldBoxActivityData = ActivityManager.Instance.goldBoxActivityData;
            if (goldBoxActivityData.isShow())
            {
                string key = string.Format("{0}_GoldBoxShowRed", goldBoxActivityData.seasonId.ToString());
                int value = PlayerPrefsEx.GetInt(key);
                if (value == 1)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }

    public void SendRequestGetConfig()
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        MessageHub.inst.GetPortByAction("goldBox:getConfig").SendRequest(postData, (bool ret, object data) =>
        {

            if (ret)
            {
                Hashtable ht = data as Hashtable;
                // Each table is cleared before it is rebuilt, so rows missing from the new reply
                // do not linger; on failure all four keep their old contents.
                ConfigManager.inst.DB_GoldenBoxDrop.Clear();
                ConfigManager.inst.DB_GoldenBoxDrop.BuildDB(ht["golden_box_drop"]);
                ConfigManager.inst.DB_GoldenBoxScoreReward.Clear();
                ConfigManager.inst.DB_GoldenBoxScoreReward.BuildDB(ht["golden_box_score_reward"]);
                ConfigManager.inst.DB_GoldenBoxGlobalRankReward.Clear();
                ConfigManager.inst.DB_GoldenBoxGlobalRankReward.BuildDB(ht["golden_box_global_rank_reward"]);
                ConfigManager.inst.DB_GoldenBoxServerRankReward.Clear();
                ConfigManager.inst.DB_GoldenBoxServerRankReward.BuildDB(ht["golden_box_server_rank_reward"]);
            }
        }, true);
    }

    /// <summary>
    /// 初始化宝箱活动数据
    /// </summary>
    public void SendRequestGetGoldBoxActivityData()
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        MessageHub.inst.GetPortByAction("goldBox:getActivityData").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable ht = data as Hashtable;
                // The shared activity data is decoded before the event fires, so listeners can
                // read it at once.
                ActivityManager.Instance.goldBoxActivityData.Decode(ht["gold_box"] as Hashtable);

                if (null != OnResponseGetGoldBoxActivityData)
                {
                    OnResponseGetGoldBoxActivityData();
                }
            }
        }, true);
    }

    public void SendRequestSelfKingdomRank()
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        // Rank lists go through RequestManager rather than MessageHub; on failure the listener is
        // not called at all.
        RequestManager.inst.SendRequest("goldBox:getSelfKingdomRank", postData, (bool ret, object obj) =>
        {
            if (!ret)
                return;
            Hashtable ht = obj as Hashtable;
            List<GoldBoxScoreRankData> list = DecodeRank(ht, true);

            if (null != OnResponseSelfKingdomRank)
            {
                OnResponseSelfKingdomRank(list);
            }
        }, true);
    }

    public void SendRequestAllKingdomRank()
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        RequestManager.inst.SendRequest("goldBox:getAllKingdomRank", postData, (bool ret, object obj) =>
        {
            if (!ret)
                return;
            Hashtable ht = obj as Hashtable;
            List<GoldBoxScoreRankData> list = DecodeRank(ht, false);

            if (null != OnResponseAllKingdomRank)
            {
                OnResponseAllKingdomRank(list);
            }
        }, true);
    }

    /// <summary>
    /// Rank positions come from array order, so the first entry is rank 1. A missing or null rank
    /// field gives an empty list, and isSelfKingdom is copied onto every entry.
    /// </summary>
    List<GoldBoxScoreRankData> DecodeRank(Hashtable ht, bool isSelfKingdom)
    {
        List<GoldBoxScoreRankData> list = new List<GoldBoxScoreRankData>();
        if (ht.ContainsKey("rank") && ht["rank"] != null)
        {
            ArrayList arr = ht["rank"] as ArrayList;
            for (int i = 0; i < arr.Count; i++)
            {
                Hashtable item = arr[i] as Hashtable;
                GoldBoxScoreRankData data = new GoldBoxScoreRankData();
                data.Decode(i + 1, item);
                data.IsSelfKingdom = isSelfKingdom;
                list.Add(data);
            }
        }

        return list;
    }

    /// <summary>
    /// complete runs only after a successful reply.
    /// </summary>
    public void SendRequestSetAnonymousSelfKingdom(Action complete)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        RequestManager.inst.SendRequest("goldBox:setAnonymousSelfKingdom", postData, (bool ret, object obj) =>
        {
            if (!ret)
                return;

            if (null != complete)
            {
                complete();
            }
        }, true);
    }

    public void SendRequestSetAnonymousAllKingdom(Action complete)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        RequestManager.inst.SendRequest("goldBox:setAnonymousAllKingdom", postData, (bool ret, object obj) =>
        {
            if (!ret)
                return;

            if (null != complete)
            {
                complete();
            }
        }, true);
    }

    public void SendRequestOpenBox(GoldenBoxMainInfo mainInfo, int times)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["internal_id"] = mainInfo.internalId;
        postData["times"] = times;

        MessageHub.inst.GetPortByAction("goldBox:openBox").SendRequest(postData, (bool ret, object data) =>
        {

            if (ret)
            {
                Hashtable ht = data as Hashtable;
                long score = 0L;
                // score starts at 0 and is read from the reply's score field.
                DatabaseTools.UpdateData(ht, "score", ref score);

                List<GoldBoxData.Record> rewardList = new List<GoldBoxData.Record>();
				if (ht.ContainsKey("reward"))
                {
					Hashtable rewards = ht["reward"] as Hashtable;
                    if( rewards != null )
                    {
                        IEnumerator ie = rewards.Keys.GetEnumerator();
                        while (ie.MoveNext())
                        {
                            //公有的更新方法
                            GoldBoxData.Record r = new GoldBoxData.Record();
                            // Only records whose Decode returns true are kept.
                            if (r.Decode(rewards, ie.Current.ToString()))
                            {
                                rewardList.Add(r);
                            }
                        }
                    }
                }

                List<long> indexList = new List<long>();
                // When an id array is present, it replaces the decoded rewards. Each id that
                // parses as a long goes into indexList and, if it has a drop config row, becomes a
                // record of that row's item and amount. The two lists can therefore differ: ids
                // 12, "x" and 40, with no row for 40, give indexList 12 and 40 but only one
                // reward.
                if (ht.ContainsKey("id"))
                {
                    ArrayList ids = ht["id"] as ArrayList;
                    if (null != ids)
                    {
                        //注意： 服务器返回之后 奖励就不一定和reward字段一致
                        rewardList.Clear();
                        for (int i = 0, count = ids.Count; i < count; i++)
                        {
                            long result = 0L;
                            if (long.TryParse(ids[i].ToString(), out result))
                            {
                                indexList.Add(result);
                                GoldenBoxDropInfo info = ConfigManager.inst.DB_GoldenBoxDrop.GetData(result);
                                if (null != info)
                                {
                                    GoldBoxData.Record record = new GoldBoxData.Record();
                                    record.id = info.itemInternalId;
                                    record.num = info.rewardNum;
                                    rewardList.Add(record);
                                }
                            }
                        }
                    }
                }

                // ratio starts at 0 and is read from the reply the same way as score.
                long ratio = 0L;
                DatabaseTools.UpdateData(ht, "ratio", ref ratio);
                if (null != OnResponseOpenBox)
                {
                    OnResponseOpenBox(mainInfo, times, score, rewardList, indexList, ratio);
                }
            }
        }, true);
    }

    public void SendRequestGetScoreReward(GoldenBoxScoreRewardInfo rewardInfo)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["internal_id"] = rewardInfo.internalId;

        MessageHub.inst.GetPortByAction("goldBox:getScoreReward").SendRequest(postData,
            (bool ret, object data) =>
            {

                if (ret)
                {
                    Hashtable ht = data as Hashtable;
                    List<GoldBoxData.Record> rewardList = new List<GoldBoxData.Record>();

                    if (ht.ContainsKey("reward"))
                    {
                        Hashtable rewards = ht["reward"] as Hashtable;
                        if (rewards != null)
                        {
                            IEnumerator ie = rewards.Keys.GetEnumerator();
                            while (ie.MoveNext())
                            {
                                //公有的更新方法
                                GoldBoxData.Record r = new GoldBoxData.Record();
                                // Unlike in SendRequestOpenBox, the Decode result is not checked
                                // here, so every key adds a record.
                                r.Decode(rewards, ie.Current.ToString());
                                rewardList.Add(r);
                            }
                        }
                    }

                    if (null != OnResponseGetScoreReward)
                    {
                        OnResponseGetScoreReward(rewardInfo, rewardList);
                    }
                }
            }, true);
    }

    /// <summary>
    /// Maps a travel target to its localized label; any other value gives an empty string.
    /// </summary>
    public string GetGoToDesc(ConfigSpecialItemDropGroup.GoTo gotoType)
    {
        switch (gotoType)
        {
            case ConfigSpecialItemDropGroup.GoTo.Monster:
                return Utils.XLAT("event_gold_chest_kill_monster");
            case ConfigSpecialItemDropGroup.GoTo.GVE:
                return Utils.XLAT("event_gold_chest_assault_camp");
            case ConfigSpecialItemDropGroup.GoTo.Collect:
                return Utils.XLAT("id_gather");
            case ConfigSpecialItemDropGroup.GoTo.Resource:
                return Utils.XLAT("event_gold_chest_collect_resource");
            case ConfigSpecialItemDropGroup.GoTo.Visit:
                return Utils.XLAT("event_gold_chest_visit_messenger");
            default:
                return string.Empty;
        }
    }

    public void GoTo(ConfigSpecialItemDropGroup.GoTo gotoType)
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();
        // Monster and GVE both lead to the monster guide; values without a case only close the UI.
        switch (gotoType)
        {
            case ConfigSpecialItemDropGroup.GoTo.Monster:
                GoToMonster();
                break;
            case ConfigSpecialItemDropGroup.GoTo.GVE:
                GoToMonster();
                break;
            case ConfigSpecialItemDropGroup.GoTo.Collect:
                GoToCollect();
                break;
            case ConfigSpecialItemDropGroup.GoTo.Resource:
                GoToResource();
                break;
            case ConfigSpecialItemDropGroup.GoTo.Visit:
                GoToVisit();
                break;
        }
    }

    void GoToMonster()
    {
        // Runs after the switch to PVP mode and mounts a hint, with a hideScale of 0.25, on the
        // quick search button of the public HUD.
        Action guide = () =>
        {
            Transform trans = UI.UIManager.inst.publicHUD.mQuickSearchButton.transform;
            LinkerHub.Instance.MountHint(trans, 0, "{'hideScale':" + 0.25 + "}");
        };

        GuideToScene(GameEngine.GameMode.PVPMode, guide);
    }

    void GoToCollect()
    {
        GuideToScene(GameEngine.GameMode.PVPMode, null);
    }

    void GoToResource()
    {
        // Runs in city mode and focuses the lumber_mill building.
        Action guide = () =>
        {
            LPFocusBuilding lp = new LPFocusBuilding();
            lp.buildingType = "lumber_mill";
            LinkerHub.Instance.LHFocusBuilding(lp);
        };

        GuideToScene(GameEngine.GameMode.CityMode, guide);
    }

    void GoToVisit()
    {
        GuideToScene(GameEngine.GameMode.PVPMode, null);
    }

    /// <summary>
    /// When the mode differs, the cloud covers the screen, the mode is switched inside the cover
    /// callback, and guide runs only after the cloud is poked away, so it acts on the new scene. In
    /// the same mode, guide runs at once; a null guide only changes mode.
    /// </summary>
    void GuideToScene(GameEngine.GameMode mode, Action guide)
    {
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.CloseDlg();
        if (GameEngine.Instance.CurrentGameMode != mode)
        {
            UI.UIManager.inst.Cloud.CoverCloud(
                delegate ()
                {
                    GameEngine.Instance.CurrentGameMode = mode;
                    UI.UIManager.inst.Cloud.PokeCloud(() =>
                    {
                        if (null != guide)
                        {
                            guide();
                        }
                    });
                });
        }
        else
        {
            if (null != guide)
            {
                guide();
            }
        }
    }

    public void TraceClick(string Action, string from, string to)
    {
        Hashtable param = new Hashtable();
        param["Action"] = Action;
        param["from"] = from;
        param["to"] = to;
        // Click traces are filed under ClickArea.SeasonTicket, with the three strings stored as
        // Action, from and to.
        OperationTrace.TraceClick(ClickArea.SeasonTicket, param);
    }
}
