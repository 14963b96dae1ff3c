/*
 * Keeps the client-side state of the expedition activity as a lazily created singleton. It sends
 * the heroExpedition requests, turns each successful reply into one of its public events, and
 * answers UI queries about layers, levels, rewards and unlocks. Layer and level configs are
 * filtered to the player's GroupID and cached on first use, so GroupID, which comes from the
 * getActivityData reply, must be known before those lists are first read. Initialize subscribes to
 * expedition data changes, which recompute CurrentLevel and LastPassedLevel, and the unlock and
 * pass checks then read those two fields. Dispose unsubscribes and drops the caches.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;
using System.Collections;
using static Reward;

/// <summary>
/// 远征管理
/// </summary>
public class ExpeditionManager
{
    /// <summary>
    /// Created on the first read of Instance; nothing here resets it, and Dispose leaves it in
    /// place.
    /// </summary>
    private static ExpeditionManager instance;
    public static ExpeditionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExpeditionManager();
            }
            return instance;
        }
    }
  
    public System.Action OnActivityClose;  /// 活动关闭通知
    /// <summary>
    /// Raised after a successful getActivityData reply has been decoded and GroupID has been read
    /// from it.
    /// </summary>
    public System.Action OnRequestGetActivity;
    public System.Action OnRequestClaimPhaseReward; /// 领取阶段奖励回调
    public System.Action OnRequestClaimLevelReward; /// 领取关卡奖励回调
    public System.Action OnRequestUpgradeLayerReward; /// 升级层级奖励回调
    public System.Action<Benefits> OnRequestGetBenefit; /// 活动加成回调
    public System.Action<TroopCapacity> OnRequestGetTroopCapacity; /// 获取兵力回调
    public System.Action<Hashtable> OnRequestCombat; /// 战斗请求回调

    /// <summary>
    /// Per-layer level lists built by GetLevelListByLayer, keyed by layer ID; each is filled on the
    /// first request for its layer and emptied only by Dispose.
    /// </summary>
    private Dictionary<long, List<ExpeditionMainInfo>> _levelsByLayer = new Dictionary<long, List<ExpeditionMainInfo>>();
    /// <summary>
    /// One-based position of LastPassedLevel in GetLevelListMyGroup, or 0 when no level counts as
    /// passed; e.g. if the third level is the last passed one, this is 3.
    /// </summary>
    public long LastPassedLevelNum = 0;
    public ExpeditionMainInfo LastPassedLevel;
    /// <summary>
    /// The level played next: the one after the last passed level, that level itself when the chain
    /// ends there, or the first level of the first layer when nothing is passed.
    /// </summary>
    public ExpeditionMainInfo CurrentLevel;
    /// <summary>
    /// Set from the group field of the getActivityData reply; it selects which layer and level
    /// configs belong to the player.
    /// </summary>
    public long GroupID;


    /// <summary>
    /// Built by GetLayerListMyGroup and GetLevelListMyGroup; they keep the GroupID seen at their
    /// first build until Dispose sets them to null.
    /// </summary>
    private List<ExpeditionLayerInfo> _myGroupLayers;
    private List<ExpeditionMainInfo> _myGroupLevels;

    /// <summary>
    /// Must run before data changes or pushes are handled; Dispose removes the same two handlers.
    /// </summary>
    public void Initialize()
    {
        DBManager.inst.DB_Expedition.onDataChanged += OnExpeditionDataChanged; /// 远征数据变更回调
        MessageHub.inst.GetPortByAction("hero_expedition_cmd").AddEvent(OnActivityPush);  /// 活动数据Push回调
    }


    /// <summary>
    /// After this, the next list read rebuilds from the GroupID current at that time; CurrentLevel,
    /// LastPassedLevel and GroupID keep their values.
    /// </summary>
    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("hero_expedition_cmd").RemoveEvent(OnActivityPush);
        DBManager.inst.DB_Expedition.onDataChanged -= OnExpeditionDataChanged;

        // The lists are cleared as well as dropped from the dictionary, so a caller still holding
        // one sees it empty.
        foreach (var item in _levelsByLayer.Values)
        {
            item.Clear();
        }
        _levelsByLayer.Clear();

        if (_myGroupLayers != null)
        {
            _myGroupLayers.Clear();
            _myGroupLayers = null;
        }
        if(_myGroupLevels != null)
        {
            _myGroupLevels.Clear();
            _myGroupLevels = null;
        }
    }

    /// <summary>
    /// The data argument is not read; UpdateCurrentLevel fetches the stored state again from
    /// DB_Expedition.
    /// </summary>
    private void OnExpeditionDataChanged(ExpeditionData data)
    {
        UpdateCurrentLevel();
    }

    private void OnActivityPush(object obj)
    {
        var ht = obj as Hashtable;
        if (ht == null)
        {
            return;
        }

        // The whole push is decoded into the activity data before branching, so every op updates
        // it, including values the switch does not list.
        ActivityManager.Instance.heroExpeditionData.Decode(ht);

        // The payload must carry op: Hashtable returns null for a missing key, and calling
        // ToString on that null throws.
        switch (ht["op"].ToString())
        {
            case "open"://开启
                break;
            case "resume"://恢复
                ActivityManager.Instance.heroExpeditionData.IsPaused = false;
                break;
            // Pause both marks the data paused and raises the close event; close only raises the
            // event and does not set IsPaused here.
            case "pause":/// 日常暂停
                ActivityManager.Instance.heroExpeditionData.IsPaused = true;
                if(OnActivityClose != null)
                {
                    OnActivityClose();
                }
                break;
            case "close":/// 活动真正结束
                if (OnActivityClose != null)
                {
                    OnActivityClose();
                }
                break;
        }
    }

    #region Request
    public void RequestGetActivity()
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;

        // A failed call or a reply that is not a Hashtable ends silently, and no event fires.
        RequestManager.inst.SendRequest("heroExpedition:getActivityData", postData, (bool ret, object orgData) => 
        {
            if (!ret)
                return;

            var gd = orgData as Hashtable;
            if (gd == null)
                return;

            ActivityManager.Instance.heroExpeditionData.Decode(gd);

            // The group-filtered caches are not rebuilt here, so any list already built keeps the
            // group it was built with.
            DatabaseTools.UpdateData(gd, "group", ref GroupID);

            if (OnRequestGetActivity != null)
            {
                OnRequestGetActivity();
            }
        }, true);
    }


    /// <summary>
    /// 请求领取阶段奖励
    /// </summary>
    /// <param name="levelID"></param>
    public void RequestClaimPhaseReward(long levelID, System.Action complete)
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["step_id"] = levelID;

        // complete runs before the shared OnRequestClaimPhaseReward event, and neither runs when
        // the request fails.
        RequestManager.inst.SendRequest("heroExpedition:getStepRewardSp", postData, (bool ret, object orgData) =>
        {
            if (!ret)
                return;

            if(complete != null)
            {
                complete();
            }

            if(OnRequestClaimPhaseReward != null)
            {
                OnRequestClaimPhaseReward();
            }
        }, true);
    }


    /// <summary>
    /// 请求领取关卡奖励
    /// </summary>
    /// <param name="levelID"></param>
    public void RequestClaimLevelReward(long levelID)
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["step_id"] = levelID;

        // The reply data is ignored; a successful reply only raises OnRequestClaimLevelReward.
        RequestManager.inst.SendRequest("heroExpedition:getStepReward", postData, (bool ret, object orgData) =>
        {
            if (!ret)
                return;

            if(OnRequestClaimLevelReward != null)
            {
                OnRequestClaimLevelReward();
            }
        }, true);
    }

    /// <summary>
    /// Posts the layer ID to upgradeLayerReward; only a successful reply raises
    /// OnRequestUpgradeLayerReward, and no reply data is passed on.
    /// </summary>
    public void RequestUpgradeLayerReward(long layerID)
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["layer_id"] = layerID;

        RequestManager.inst.SendRequest("heroExpedition:upgradeLayerReward", postData, (bool ret, object orgData) =>
        {
            if (!ret)
                return;

            if(OnRequestUpgradeLayerReward != null)
            {
                OnRequestUpgradeLayerReward();
            }
        }, true);
    }

    public void RequestGetBenefit()
    {
        // Unlike the other requests here, no uid is posted.
        var postData = new Hashtable();

        RequestManager.inst.SendRequest("heroExpedition:getBenefit", postData, (bool ret, object obj) =>
        {
            if (!ret)
                return;

            var ht = obj as Hashtable;
            if (ht == null)
                return;

            var benefitHt = new Hashtable();
	        // Each reply key is a benefit name that DB_Local_Benefit maps to a long ID and then to
	        // a property config. That config's InternalID becomes the key Benefits.Parse reads,
	        // and the reply value is passed on unchanged.
	        foreach(var key in ht.Keys)
	        {
		        var strKey = key.ToString();
		        var dataKey = DBManager.inst.DB_Local_Benefit.GetLongID(strKey);
		        var value = ConfigManager.inst.DB_Properties[dataKey];
		        // Hashtable.Add throws if two reply keys map to the same property InternalID.
		        benefitHt.Add(value.InternalID, ht[key]);
	        }

            var benefits = new Benefits();
            benefits.Parse(benefitHt);

            if(OnRequestGetBenefit != null)
            {
                OnRequestGetBenefit(benefits);
            }
        }, true);
    }

    /// <summary>
    /// 请求获取兵力统计
    /// </summary>
    /// <param name="levelID"></param>
    public void RequestGetTroopCapacity(long levelID)
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["step_id"] = levelID;

        RequestManager.inst.SendRequest("heroExpedition:getTroops", postData, (bool ret, object orgData) =>
        {
            if (!ret)
                return;

            // A new TroopCapacity is decoded from the reply on every success; a reply that is not
            // a Hashtable reaches Decode as null.
            var troopCapacity = new TroopCapacity();
            troopCapacity.Decode(orgData as Hashtable);
            
            if(OnRequestGetTroopCapacity != null)
            {
                OnRequestGetTroopCapacity(troopCapacity);
            }

        }, true);
    }

    /// <summary>
    /// 远征-战斗
    /// </summary>
    public void RequestCombat(long levelID)
    {
        var postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["step_id"] = levelID;

        // The whole reply Hashtable goes to listeners as the battle report; a reply that is not a
        // Hashtable ends silently.
        RequestManager.inst.SendRequest("heroExpedition:combat", postData, (bool ret, object orgData) => 
        {
            if (!ret)
                return;

            var battleReport = orgData as Hashtable;
            if (battleReport == null)
                return;

            if(OnRequestCombat != null)
            {
                OnRequestCombat(battleReport);
            }
        }, true);
    }
    #endregion

    /// <summary>
    /// Walks the group's levels in internalId order and keeps the last one whose state is anything
    /// but NotPassed, so a gap does not stop the scan. E.g. with states A Claimed, B NotPassed and
    /// C Passed, LastPassedLevel is C and LastPassedLevelNum is 3. When nothing is passed, at least
    /// one layer and one level must exist, since GetFirstLayer and GetFirstLevel index element 0.
    /// </summary>
    private void UpdateCurrentLevel()
    {
        var levels = GetLevelListMyGroup();
        
        var data = DBManager.inst.DB_Expedition.GetMyData();
        // Both fields are reset first, so a state with nothing passed leaves LastPassedLevel null.
        LastPassedLevel = null;
        CurrentLevel = null;

        LastPassedLevelNum = 0;
        for (int i = 0; i < levels.Count; ++i)
        {
            var item = levels[i];
            if (data.LevelStateDic.ContainsKey(item.internalId))
            {
                var levelState = data.LevelStateDic[item.internalId];                
                if(levelState != ExpeditionData.LevelState.NotPassed)
                {
                    LastPassedLevel = item;
                    CurrentLevel = item;
                    LastPassedLevelNum = i + 1;
                }
            }
        }

        // With nothing passed, the first level of the lowest-ID layer is used. Otherwise
        // CurrentLevel advances to the next level, or stays on the last passed level at the end of
        // the chain.
        if(CurrentLevel == null)
        {
            var firstLayer = GetFirstLayer();
            CurrentLevel = GetFirstLevel(firstLayer.internalId);
        }
        else
        {
            CurrentLevel = CurrentLevel.NextInfo != null ? CurrentLevel.NextInfo : CurrentLevel;
        }
    }


    /// <summary>
    /// 获取我的所在分组活动信息
    /// </summary>
    public ExpeditionGroupInfo GroupInfo
    {
        get
        {
            // Looked up by GroupID on every read, so unlike the cached lists it follows changes to
            // GroupID.
            return ConfigManager.inst.DB_Expedition_Group.GetData(GroupID);
        }
    }

    /// <summary>
    /// 获取关卡层级数据（已过滤成当前玩家所在分组下的数据）
    /// </summary>
    /// <returns></returns>
    public List<ExpeditionLayerInfo> GetLayerListMyGroup()
    {
        // Only the first call filters all layer configs by GroupID and sorts them by internalId
        // ascending. Later calls return the same list instance, whatever GroupID is by then.
        var groupID = GroupID;

        if (_myGroupLayers == null)
        {
            var allList = ConfigManager.inst.DB_Expedition_Layer.AllList;
            var list = new List<ExpeditionLayerInfo>();
            for (int i = 0; i < allList.Count; ++i)
            {
                var item = allList[i];
                if (item.GroupID != groupID)
                    continue;

                list.Add(item);
            }

            // The sign of the long difference gives an ascending order; e.g. 1003 against 1001
            // gives 1, so 1001 comes first.
            list.Sort((ExpeditionLayerInfo a, ExpeditionLayerInfo b) =>
            {
                return System.Math.Sign(a.internalId - b.internalId);
            });

            _myGroupLayers = list;
        }
        
        return _myGroupLayers;
    }

    /// <summary>
    /// 获取关卡数据（已过滤成当前玩家所在分组下的数据）
    /// </summary>
    /// <returns></returns>
    public List<ExpeditionMainInfo> GetLevelListMyGroup()
    {
        // On the first build, every level config is scanned once for each layer of the group,
        // keeping those whose LayerID matches that layer. The result is then sorted by level
        // internalId, not by layer order.
        var groupID = GroupID;
        
        if (_myGroupLevels == null)
        {
            var layerList = ConfigManager.inst.DB_Expedition_Layer.AllList;
            var allList = ConfigManager.inst.DB_Expedition_Main.AllList;
            var list = new List<ExpeditionMainInfo>();
            for (int i = 0; i < layerList.Count; ++i)
            {
                var layer = layerList[i];
                if (layer.GroupID != groupID)
                    continue;

                for (int j = 0; j < allList.Count; ++j)
                {
                    var item = allList[j];
                    if (item.LayerID != layer.internalId)
                        continue;

                    list.Add(item);
                }
            }

            list.Sort((ExpeditionMainInfo a, ExpeditionMainInfo b) =>
            {
                return System.Math.Sign(a.internalId - b.internalId);
            });

            _myGroupLevels = list;
        }

        return _myGroupLevels;
    }

    /// <summary>
    /// 获取关卡列表
    /// </summary>
    public List<ExpeditionMainInfo> GetLevelListByLayer(long layerID)
    {
        // Results are cached per layer ID, including IDs with no levels, which cache an empty
        // list.
        if (_levelsByLayer.ContainsKey(layerID))
        {
            return _levelsByLayer[layerID];
        }

        var list = new List<ExpeditionMainInfo>();
        var levels = GetLevelListMyGroup();
        for (int i = 0; i < levels.Count; ++i)
        {
            var item = levels[i];
            if (item.LayerID != layerID)
                continue;

            list.Add(item);
        }

        list.Sort((ExpeditionMainInfo a, ExpeditionMainInfo b) => {
            return System.Math.Sign(a.internalId - b.internalId);
        });

        _levelsByLayer.Add(layerID, list);

        return list;
    }


    /// <summary>
    /// 获取所有阶段点关卡
    /// </summary>
    /// <returns></returns>
    public List<ExpeditionMainInfo> GetPhaseLevelList()
    {
        // Not cached: each call filters the levels with a positive StepRewardID into a new list.
        var allLevels = GetLevelListMyGroup();
        var list = new List<ExpeditionMainInfo>();

        for (int i = 0; i < allLevels.Count; ++i)
        {
            var level = allLevels[i];
            if (level.StepRewardID > 0)
            {
                list.Add(level);
            }
        }

        list.Sort((ExpeditionMainInfo a, ExpeditionMainInfo b) => {
            return System.Math.Sign(a.internalId - b.internalId);
        });

        return list;
    }
    
    /// <summary>
    /// 获取第一个分组层级
    /// </summary>
    /// <returns></returns>
    public ExpeditionLayerInfo GetFirstLayer()
    {
        // Returns the lowest-internalId layer of the group; the list must be non-empty, because
        // indexing element 0 of an empty list throws.
        var list = GetLayerListMyGroup();
        var ret = list[0];

        return ret;
    }

    /// <summary>
    /// 获取第一个层级关卡数据
    /// </summary>
    /// <returns></returns>
    public ExpeditionMainInfo GetFirstLevel(long layerID)
    {
        // Returns the lowest-internalId level of the layer; a layer with no levels throws here.
        var list = GetLevelListByLayer(layerID);
        var ret = list[0];

        return ret;
    }

    /// <summary>
    /// 获取指定层级的最后一个关卡数据
    /// </summary>
    /// <returns></returns>
    public ExpeditionMainInfo GetLastLevel(long layerID)
    {
        // Returns the highest-internalId level of the layer; a layer with no levels throws here.
        var list = GetLevelListByLayer(layerID);
        var ret = list[list.Count - 1];

        return ret;
    }

    /// <summary>
    /// 获取上一层级数据
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public ExpeditionLayerInfo GetPrevLayerInfo(long layerID)
    {
        // Returns null both for the first layer and for an ID that is not in the group.
        var list = GetLayerListMyGroup();
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.internalId == layerID)
            {
                if(i > 0)
                {
                    return list[i-1];
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取下一层级数据
    /// </summary>
    /// <returns></returns>
    public ExpeditionLayerInfo GetNextLayerInfo(long layerID)
    {
        // Returns null both for the last layer and for an ID that is not in the group.
        var list = GetLayerListMyGroup();
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.internalId == layerID)
            {
                if (i < list.Count - 1)
                {
                    return list[i + 1];
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取关卡奖励领取状态
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public ExpeditionData.RewardState GetRewardState(long levelID)
    {
        // Levels with no entry default to CantClaim.
        var data = DBManager.inst.DB_Expedition.GetMyData();
        if (data.RewardStateDic.ContainsKey(levelID))
        {
            return data.RewardStateDic[levelID];
        }

        return ExpeditionData.RewardState.CantClaim;
    }

    /// <summary>
    /// 获取层级升级状态
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public ExpeditionData.LayerState GetLayerState(long layerID)
    {
        // Reads ChestStateDic; layers with no entry count as NotUpgraded.
        var data = DBManager.inst.DB_Expedition.GetMyData();
        if (data.ChestStateDic.ContainsKey(layerID))
        {
            return data.ChestStateDic[layerID];
        }

        return ExpeditionData.LayerState.NotUpgraded;
    }


    /// <summary>
    /// 获取关卡状态
    /// </summary>
    public ExpeditionData.LevelState GetLevelState(long levelID)
    {
        // Levels with no entry count as NotPassed, the same default UpdateCurrentLevel relies on.
        var data = DBManager.inst.DB_Expedition.GetMyData();
        if (data.LevelStateDic.ContainsKey(levelID))
        {
            return data.LevelStateDic[levelID];
        }

        return ExpeditionData.LevelState.NotPassed;
    }

    /// <summary>
    /// 检查层级是否有可领奖励
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public bool CheckUnclaimedRewards(long layerID)
    {
        // Returns true as soon as one level of the layer is in state Passed; Claimed and NotPassed
        // levels do not count.
        var list = GetLevelListByLayer(layerID);
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            var state = GetLevelState(item.internalId);
            if(state == ExpeditionData.LevelState.Passed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检查层级是否解锁
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public bool CheckLayerUnlocked(long layerID)
    {
        // Compares layer numbers, not IDs, and needs CurrentLevel set by UpdateCurrentLevel;
        // unknown layer IDs give false.
        var layer = ConfigManager.inst.DB_Expedition_Layer.GetData(layerID);
        if (layer != null)
        {
            return layer.Layer <= CurrentLevel.LayerInfo.Layer;
        }

        return false;
    }


    /// <summary>
    /// Lower layers are unlocked and higher ones locked; within CurrentLevel's layer, every Level
    /// up to the current one is unlocked. E.g. if the current level is layer 2, level 3, then layer
    /// 1 level 9 gives true and layer 2 level 4 gives false. Unknown IDs give false, and
    /// CurrentLevel must be set.
    /// </summary>
    public bool CheckLevelUnlocked(long levelID)
    {
        var level = ConfigManager.inst.DB_Expedition_Main.GetData(levelID);
        if(level != null)
        {
            if(level.LayerInfo.Layer < CurrentLevel.LayerInfo.Layer)
            {
                return true;
            }
            else if(level.LayerInfo.Layer == CurrentLevel.LayerInfo.Layer)
            {
                return level.Level <= CurrentLevel.Level;
            }
        }
        
        return false;
    }

    /// <summary>
    /// 检查关卡是否通关
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public bool CheckLevelPassed(long levelID)
    {
        // Uses the same comparison as CheckLevelUnlocked, but against LastPassedLevel; with
        // nothing passed, every level gives false.
        var level = ConfigManager.inst.DB_Expedition_Main.GetData(levelID);
        if (level != null && LastPassedLevel != null)
        {
            if (level.LayerInfo.Layer < LastPassedLevel.LayerInfo.Layer)
            {
                return true;
            }
            else if (level.LayerInfo.Layer == LastPassedLevel.LayerInfo.Layer)
            {
                return level.Level <= LastPassedLevel.Level;
            }
        }

        return false;
    }

    /// <summary>
    /// 检查层级是否通关
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public bool CheckLayerPassed(long layerID)
    {
        var layer = ConfigManager.inst.DB_Expedition_Layer.GetData(layerID);
        // While a next level exists, only layers numbered below the current level's layer count as
        // passed. At the end of the chain, the answer is whether CurrentLevel is the last passed
        // level, which is the same for every layerID.
        if (CurrentLevel.NextInfo != null)
        {
            return layer.Layer < CurrentLevel.LayerInfo.Layer;
        }
        else
        {
            return CurrentLevel.internalId == LastPassedLevel.internalId;
        }
    }

    /// <summary>
    /// 检查升级道具是否足够
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public bool CheckUpgradeItem(long layerID)
    {
        // Passes when the held count of the layer's upgrade item is at least UpgradeItemCount; an
        // equal count passes.
        var layer = ConfigManager.inst.DB_Expedition_Layer.GetData(layerID);
        var count = ItemBag.Instance.GetItemCount(layer.UpgradeItemInfo.internalId);
        return count >= layer.UpgradeItemCount;
    }

    /// <summary>
    /// 检查是否可升级
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public bool CheckCanUpgrade(long layerID)
    {
        // A layer can upgrade only when it is still NotUpgraded, its highest-ID level passes
        // CheckLevelPassed, and enough upgrade items are held.
        var layer = ConfigManager.inst.DB_Expedition_Layer.GetData(layerID);
        var lastLevel = GetLastLevel(layer.internalId);        
        var levelPassed = CheckLevelPassed(lastLevel.internalId);
        var itemEnough = CheckUpgradeItem(layer.internalId);
        var lstate = GetLayerState(layer.internalId);
        return lstate == DB.ExpeditionData.LayerState.NotUpgraded && levelPassed && itemEnough;
    }

    /// <summary>
    /// 检查指定层级之前或之后的层级是否有提醒
    /// </summary>
    /// <param name="isPrev"></param>
    /// <param name="targetInfo"></param>
    /// <returns></returns>
    public bool CheckLayerNotify(bool isPrev, ExpeditionLayerInfo targetInfo)
    {
        if(targetInfo == null)
        {
            return false;
        }

        // Scans layers in internalId order and stops at the first layer with a pending level
        // reward or a possible upgrade. isPrev selects layers numbered at or below the target,
        // otherwise at or above, so the target layer itself is checked either way.
        var list = GetLayerListMyGroup();
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (isPrev)
            {
                if(item.Layer <= targetInfo.Layer)
                {
                    var has = DoCheckLayerNotify(item);
                    if (has)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (item.Layer >= targetInfo.Layer)
                {
                    var has = DoCheckLayerNotify(item);
                    if (has)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Level rewards are checked first; the upgrade check runs only when none is pending.
    /// </summary>
    private bool DoCheckLayerNotify(ExpeditionLayerInfo layerInfo)
    {
        var hasLevelReward = CheckUnclaimedRewards(layerInfo.internalId);
        if (hasLevelReward)
        {
            return true;
        }

        var canUpgrade = CheckCanUpgrade(layerInfo.internalId);
        if (canUpgrade)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否自动播放过动画
    /// </summary>
    public bool CheckPrefAutoPlay()
    {
        // Keeps one flag per player and group type. The first call stores 1 and returns true, and
        // every later call returns false, so calling this uses up the first-time answer.
        var key = "expedition_video_" + GroupInfo.Type;
        int num = PlayerPrefsEx.GetIntByUid(key);
        if (num == 0)
        {
            PlayerPrefsEx.SetIntByUid(key, 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取升级奖励
    /// </summary>
    /// <param name="layerID"></param>
    public List<Reward.RewardsValuePair> GetUpgradeClaimableRewards(long layerID)
    {
        // Sums the UpgradeRewardInfo rewards of every Claimed level in the layer, merging amounts
        // by reward internalID. E.g. two claimed levels that each give 10 of reward 5 yield one
        // pair (5, 20). Passed and NotPassed levels add nothing.
        var list = new List<Reward.RewardsValuePair>();

        var valueDic = new Dictionary<long, long>();
        var levelList = GetLevelListByLayer(layerID);
        for (int i = 0; i < levelList.Count; ++i)
        {
            var level = levelList[i];
            ExpeditionData.LevelState state = GetLevelState(level.internalId);
            if (state == ExpeditionData.LevelState.Claimed)
            {
                var rewards = level.UpgradeRewardInfo.Rewards.GetRewards();
                for (int j = 0; j < rewards.Count; ++j)
                {
                    var item = rewards[j];
                    if (valueDic.ContainsKey(item.internalID))
                    {
                        valueDic[item.internalID] += item.value;
                    }
                    else
                    {
                        valueDic[item.internalID] = item.value;
                    }
                }
            }
        }

        var itor = valueDic.GetEnumerator();
        while (itor.MoveNext())
        {
            var internalID = itor.Current.Key;
            var value = itor.Current.Value;
            // The long sum is narrowed to int for the pair.
            list.Add(new RewardsValuePair(internalID, (int)value));
        }

        // Dictionary order is not fixed, so the pairs are sorted into ascending internalID.
        list.Sort((RewardsValuePair a, RewardsValuePair b) => {
            return System.Math.Sign(a.internalID - b.internalID);
        });

        return list;
    }

    /// <summary>
    /// 获取未领取奖励数量
    /// </summary>
    /// <returns></returns>
    public long GetUnclaimedRewardsCount()
    {
        // Counts every Passed entry in the stored level states, not only those of the player's
        // group or of one layer.
        long count = 0;
        var data = DBManager.inst.DB_Expedition.GetMyData();
        var valueItor = data.LevelStateDic.Values.GetEnumerator();
        while (valueItor.MoveNext())
        {
            if (valueItor.Current == ExpeditionData.LevelState.Passed)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The group type that WithDragon and GoTo match against.
    /// </summary>
    public const string TYPE_HERO = "parliament_hero";

    /// <summary>
    /// 有没有召唤龙参与战斗
    /// </summary>
    public bool WithDragon
    {
        // The hero type and every other type both return false, so this property never reports a
        // dragon.
        get
        {
            var activityType = GroupInfo.Type;
            switch (activityType)
            {
                case TYPE_HERO:
                    return false;
                default:
                    return false;
            }
        }
    }

    public void GoTo()
    {
        // Only the hero type does anything: it closes all popups and the current dialog before
        // focusing the hero building.
        switch (GroupInfo.Type)
        {
            case ExpeditionManager.TYPE_HERO:
                UIManager.inst.CloseAllPopup();
                UIManager.inst.CloseDlg();
                var para = new LPFocusConstantBuilding();
                para.buildingType = "hero_parliament";
                para.titleId = "id_hero_parliament";
                para.index = 1;
                LinkerHub.Instance.LHFocusConstantBuilding(para);
                break;
        }
    }
}
