/*
 * A lazily created singleton that answers the daily task panel's yes/no questions about what the
 * player can claim, build or has left idle, and passes UI notifications on through parameterless
 * events. Most checks read live state on each call: server time, config tables, player data and
 * the job list. The military building checks read a cached list of four buildings instead. Only
 * RefreshBuildingItemVOList fills that list, and MilitaryBuildingTrained and CanReward call it
 * before reading. The Merlin gift data is stored with an absolute end time added by its setter.
 * Initialize attaches a network callback and requests tower info, and Dispose detaches that
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskManager
{
    /// <summary>
    /// Created on the first read of Instance, which also sets IsShowState to false at that point.
    /// </summary>
    private static DailyTaskManager _instance;

    /// <summary>
    /// Holds four entries in the fixed order barracks, stables, range, workshop after each refresh.
    /// The idle, unlock and trained checks read it as last refreshed, so they see an empty list
    /// until a refresh has run.
    /// </summary>
    private List<MilitaryBuildingItemVO> _buildingItemVOList = new List<MilitaryBuildingItemVO>();

    /// <summary>
    /// Server-sent Merlin gift table. After a non-null assignment it also carries an "endtime" key
    /// holding the absolute expiry.
    /// </summary>
    private Hashtable _merlinGiftData;

    public static DailyTaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DailyTaskManager();
                _instance.IsShowState = false;
            }

            return _instance;
        }
    }

    /// <summary>
    /// Each of these events is raised only after a null check, so raising one with no subscribers
    /// does nothing.
    /// </summary>
    public event System.Action CloseDailyTaskPopupEvent;

    public event System.Action DlgTableScrollViewResetPositionEvent;

    public event System.Action GiftStateUpdateEvent;

    public event System.Action MerlinGiftCloseUpdateEvent;

    public event System.Action DailyGiftStateUpdateEvent;

    public event System.Action MarchIdleStateUpdateEvent;


    public Hashtable merlinGiftData
    {
        get
        {
            return _merlinGiftData;
        }
        set
        {
            // tmp refers to the same Hashtable as value, so the caller's table also gains the
            // "endtime" key.
            var tmp = value;
            if (tmp != null)
            {//服务器的时间是相对时间，转化成绝对时间
                // "expiration" is read as seconds remaining, with 0 as the fallback. For example,
                // expiration 3600 at server time 1000000 gives endtime 1003600, and a missing
                // value gives the current server time.
                long tmpTime = Utils.TryParseLong(tmp, "expiration", 0);
                tmp["endtime"] = tmpTime + NetServerTime.inst.ServerTimestamp;
            }

            // The field is stored before the close event fires, so handlers that read
            // merlinGiftData already see null. A non-null assignment raises no event.
            _merlinGiftData = tmp;
            //如果数据是空的，抛出事件，将宝箱消失
            if (value == null)
            {
                if (MerlinGiftCloseUpdateEvent != null)
                {
                    MerlinGiftCloseUpdateEvent();
                }
            }
        }
    }

    /// <summary>
    /// Only notifies listeners that gift state changed; it checks nothing itself.
    /// </summary>
    public void GiftGetUpdate()
    {
        if (GiftStateUpdateEvent != null)
        {
            GiftStateUpdateEvent();
        }
    }

    public void Initialize()
    {
        // The handler is attached before the request is sent, so the response reaches
        // OnGetDataCallback.
        MessageHub.inst.GetPortByAction("magicTower:getInfo").AddEvent(OnGetDataCallback);
        MessageHub.inst.GetPortByAction("magicTower:getInfo").SendLoader(null, null, true, false);
    }

    public void Dispose()
    {
        // Must pair with Initialize so that tower info stops reaching OnGetDataCallback.
        MessageHub.inst.GetPortByAction("magicTower:getInfo").RemoveEvent(OnGetDataCallback);
    }

    private void OnGetDataCallback(object data)
    {
        // Passes the raw response to MerlinTowerPayload, whose state the Merlin tower checks below
        // read.
        MerlinTowerPayload.Instance.DecodeUserInfo(data);
    }

    public void FireCloseDailyTaskPopupEvent()
    {
        if (this.CloseDailyTaskPopupEvent != null)
        {
            this.CloseDailyTaskPopupEvent();
        }
    }

    public void DlgRefreshPositionEvent()
    {
        if (this.DlgTableScrollViewResetPositionEvent != null)
        {
            this.DlgTableScrollViewResetPositionEvent();
        }
    }

    public bool HasHeroRecruitFreeTimes
    {
        get
        {
            bool tmpBool = false;
            long tmpMagicFree = 0;
            long tmpAllianceFree = 0;
            // If the "parliament_unlock_level" row is missing, or the stronghold is below that
            // level, the result is false.
            GameConfigInfo tmpUnLockLevel = ConfigManager.inst.DB_GameConfig.GetData("parliament_unlock_level");
            if (tmpUnLockLevel != null && tmpUnLockLevel.ValueInt <= PlayerData.inst.CityData.mStronghold.mLevel)
            {
                DB.LegendTempleData tmpLegend = DB.DBManager.inst.DB_LegendTemple.Get(PlayerData.inst.uid);
                if (tmpLegend != null)
                {
                    // A missing temple record or a missing key leaves the time at 0, which is in
                    // the past, so that slot counts as free.
                    tmpLegend.FreeCD.TryGetValue(1, out tmpMagicFree);
                    tmpLegend.FreeCD.TryGetValue(2, out tmpAllianceFree);
                }
                // True if either cooldown has already ended. For example, FreeCD[1] = 5000 at
                // server time 6000 gives -1000 < 0, so the result is true.
                if ((tmpMagicFree - NetServerTime.inst.ServerTimestamp < 0) || (tmpAllianceFree - NetServerTime.inst.ServerTimestamp < 0))
                {
                    tmpBool = true;
                }
            }
            return tmpBool;
        }
    }

    public bool IsMerlinTrialRewardClaimable
    {
        get
        {
            bool result = false;
            // Stops at the first rewardable daily entry. An empty DailyInfos list yields false.
            for (int i = 0; i < MerlinTrialsHelper.inst.DailyInfos.Count; ++i)
            {
                if (MerlinTrialsHelper.inst.IsRewardable(i))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }

    public bool JoinedAlliance
    {
        get { return PlayerData.inst.allianceData != null; }
    }

    public bool CanAllianceDonate
    {
        get { return PlayerData.inst.allianceTechManager.canDonate; }
    }

    public bool IsMerlinTowerMineCollectable
    {
        // Needs the activity to be on, the tower in the Opened state, and no mine gathering
        // currently in progress.
        get { return MerlinTowerPayload.Instance.IsActivityOn && IsUnlocked && !IsMerlinTowerInCollectingState; }
    }

    private bool IsMerlinTowerInCollectingState
    {
        get
        {
            bool result = false;
            UserMerlinTowerData userData = MerlinTowerPayload.Instance.UserData;
            MagicTowerMainInfo info = userData.CurrentTowerMainInfo;
            if (info != null)
            {               
                JobHandle job = JobManager.Instance.GetJob(userData.mineJobId);
                if (job != null)
                {
                    int span = info.GratherTime;
                    // left is the time elapsed since the mine job started. For example, start
                    // 1000, GratherTime 600 and now 1300 give 300, so gathering is in progress. At
                    // now 1600 the value is 600, which fails the check.
                    long left = NetServerTime.inst.ServerTimestamp - job.StartTime();
                    // A missing tower info or mine job also yields false.
                    if (left > 0 && left < span)
                        result = true;
                }
            }
            return result;
        }
    }

    private bool IsUnlocked
    {
        get { return MerlinTowerPayload.Instance.TowerState == MerlinTowerState.Opened; }
    }

    /// <summary>
    /// 是否领取了日常宝箱奖励
    /// </summary>
    public bool IsGiftGet()
    {
        // Returns true once chestUpdateTime is strictly before server time; equal timestamps
        // return false. CanReward treats true as something to claim.
        if (DB.DBManager.inst.DB_Local_TimerChest.chestUpdateTime < NetServerTime.inst.ServerTimestamp)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否领取了梅林赠送的礼包
    /// </summary>
    public bool IsGetMerlinGift()
    {
        if (_merlinGiftData != null)
        {
            // Reads the raw "expiration" value rather than "endtime", so any positive received
            // duration gives true, however much time has passed since.
            long endTimeOrigin = Utils.TryParseLong(_merlinGiftData, "expiration", 0);
            if (endTimeOrigin > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否领取了每日任务的奖励
    /// </summary>
    public bool IsGetDailyGift()
    {
        if (DB.DBManager.inst.DB_DailyActives.HadReadyOpenChest())
        {
            return true;
        }
        return false;
    }

    public void DailyGiftUpdate()
    {
        // Sets the flag before notifying, so handlers already see true. Nothing in this class sets
        // it back to false.
        IsShowState = true;
        if (DailyGiftStateUpdateEvent != null)
        {
            DailyGiftStateUpdateEvent();
        }
    }

    /// <summary>
    /// 是否有免费的转盘机会
    /// </summary>
    public bool IsFreeSpinRoulette()
    {
        if (CasinoFunHelper.Instance.isFreeSpinRoulette())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否是有免费的水晶球机会
    /// </summary>
    public bool IsCrystalBall()
    {
        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData("jackpot_min_level");
        ItemStaticInfo tApple = ConfigManager.inst.DB_Items.GetItem("item_jackpot_coin");
        if (tApple != null)
        {
            DB.ConsumableItemData itemData = DB.DBManager.inst.DB_Item.Get(tApple.internalId);
            if (itemData != null)
            {
                // Needs at least CostProps2Play jackpot coins, a stronghold level at or above
                // "jackpot_min_level" (a missing row skips that test), and IsSQWanPackage() to be
                // false. An unknown coin item or no inventory record gives false.
                if (itemData.quantity >= ConfigManager.inst.DB_CasinoJackpot.CostProps2Play
                    && (data == null || CityManager.inst.mStronghold.mLevel >= data.ValueInt)
                    && !CustomDefine.IsSQWanPackage())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 是否可以免费召唤神射手
    /// </summary>
    public bool IsCanMarksmanOpen()
    {
        if (MarksmanPayload.Instance.TempMarksmanData.CanMarksmanOpen && MarksmanPayload.Instance.IsPropsEnough)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 大学建造
    /// </summary>
    public bool IsScienceStudyBuilding()
    {
        //1大学未建造
        BuildingInfo tt = ConfigManager.inst.DB_Building.GetData("university", 1);
        // A level of -1 is taken as "no university built". The result is true then only if the
        // stronghold reaches the first requirement value of the level-1 university.
        int tUniversityLevel = CityManager.inst.GetHighestBuildingLevelFor("university");
        int tWallLevel = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        if (tUniversityLevel == -1 && tWallLevel >= tt.Requirement_Value_1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 大学空闲
    /// </summary>
    public bool IsScienceStudyLeisure()
    {
        BuildingController tUn = CitadelSystem.inst.GetUniversity();
        int tUniversityLevel = CityManager.inst.GetHighestBuildingLevelFor("university");
        // True only for an existing work-building university that is neither working nor under
        // construction. Under construction returns false whatever the university level is.
        if (tUn != null && tUn.IsWorkBuilding())
        {
            if (tUn.IsWorking()) return false;
            if (tUn.IsBuilding())
            {
                if (tUniversityLevel == 0)
                {
                    return false;
                }
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 体力已满提醒
    /// </summary>
    public bool IsPhysicalFull()
    {
        // The cap falls back to 100 when "spirit_max" is missing. Spirit at or above the cap
        // counts as full, and the hero is looked up by city id.
        int maxSpirit = 100;
        GameConfigInfo tMaxSpirit = ConfigManager.inst.DB_GameConfig.GetData("spirit_max");
        if (tMaxSpirit != null)
        {
            maxSpirit = tMaxSpirit.ValueInt;
        }
        DB.HeroData data = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.cityId);
        if (data.spirit >= maxSpirit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 龙骑士体力已满提醒
    /// </summary>
    public bool IsStaminaFull()
    {
        long stamina = 0;
        long maxStamina = 100;
        // Without dragon knight data, stamina stays 0 against a cap of 100, so the result is
        // false.
        if (PlayerData.inst.dragonKnightData != null)
        {
            var info = ConfigManager.inst.DB_DragonKnightLevel.GetByLevel(PlayerData.inst.dragonKnightData.Level);
            stamina = PlayerData.inst.dragonKnightData.Spirit;
            maxStamina = info.DugeonMaxStamina;
        }
        if (stamina >= maxStamina)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 行军空闲
    /// </summary>
    public bool IsMarchIdle()
    {
        // Idle means fewer displayed marches than march slots. For example, 2 marches with 3 slots
        // gives true.
        int curMarchNum = getCurMarchNum();
        int marchNum = PlayerData.inst.playerCityData.marchSlot;
        if (curMarchNum < marchNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts only the jobs CanDisplay accepts, the same rule DailyTaskMarch uses to fill its rows.
    /// </summary>
    private int getCurMarchNum()
    {
        int num = 0;
        Dictionary<long, JobHandle> jobDict = JobManager.Instance.GetJobDict();
        foreach (var item in jobDict)
        {
            JobHandle temp = JobManager.Instance.GetJob(item.Key);
            if (CanDisplay(temp) && temp != null)
            {
                ++num;
            }
        }

        return num;
    }

    public bool CanDisplay(JobHandle job)
    {
        // Uses JobHandle's conversion to bool. Only the listed PvP march events, including waiting
        // for a rally, count; any other event returns false.
        if (job)
        {
            switch (job.GetJobEvent())
            {
                case JobEvent.JOB_PVP_MARCHING:
                case JobEvent.JOB_PVP_RETURNING:
                case JobEvent.JOB_PVP_GATHERING:
                case JobEvent.JOB_PVP_ENCAMPING:
                case JobEvent.JOB_PVP_HODING_WONDER:
                case JobEvent.JOB_PVP_REINFORCING:
                case JobEvent.JOB_PVP_DEFENDING_FORTRESS:
                case JobEvent.JOB_PVP_DEMOLISHING_FORTRESS:
                case JobEvent.JOB_PVP_BUILDING:
                case JobEvent.JOB_PVP_DIGGING:
                case JobEvent.JOB_PVP_HODING_AC_BUILDING:
                case JobEvent.JOB_PVP_HOLDING_KINGDOM_BUILDING:
                    return true;
                case JobEvent.JOB_PVP_WAIT_RALLY://封号以后允许看到从集结界面侧滑发起的行军
                    return true;
            }
        }
        return false;
    }

    public void MarchIdleUpdate()
    {
        if (MarchIdleStateUpdateEvent != null)
        {
            MarchIdleStateUpdateEvent();
        }
    }

    public bool IsBuildingQueueIdle
    {
        get
        {
            // The queue is idle unless some construction or deconstruction job's data has queue
            // equal to "free". One such job makes the result false, and jobs whose Data is not a
            // Hashtable are skipped.
            Dictionary<long, JobHandle> buildJobDict = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_CONSTRUCTION);
            Dictionary<long, JobHandle> deBuildJobDict = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_DECONSTRUCTION);
            if (buildJobDict != null)
            {
                foreach (var item in buildJobDict)
                {
                    Hashtable ht = item.Value.Data as Hashtable;
                    if (ht != null)
                    {
                        if (ht["queue"].ToString() == "free")
                        {
                            return false;
                        }
                    }
                }
            }
            if (deBuildJobDict != null)
            {
                foreach (var item in deBuildJobDict)
                {
                    Hashtable ht = item.Value.Data as Hashtable;
                    if (ht != null)
                    {
                        if (ht["queue"].ToString() == "free")
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Replaces the cache with fresh entries in a fixed order, which decides what Find returns
    /// first. jobID is passed to each entry's GetState.
    /// </summary>
    private void RefreshBuildingItemVOList(long jobID = -1)
    {
        _buildingItemVOList.Clear();
        var item = new MilitaryBuildingItemVO();
        item.GetState("barracks", jobID);
        _buildingItemVOList.Add(item);

        item = new MilitaryBuildingItemVO();
        item.GetState("stables", jobID);
        _buildingItemVOList.Add(item);

        item = new MilitaryBuildingItemVO();
        item.GetState("range", jobID);
        _buildingItemVOList.Add(item);

        item = new MilitaryBuildingItemVO();
        item.GetState("workshop", jobID);
        _buildingItemVOList.Add(item);
    }

    /// <summary>
    /// 军事建筑空闲
    /// </summary>
    public bool IsMilitaryBuildingIdle
    {
        get
        {
            return _buildingItemVOList.Exists((x) => MilitaryBuildingItemVO.State.IDLE == x.state);
        }
    }

    /// <summary>
    /// 军事建筑解锁
    /// </summary>
    public bool IsMilitaryBuildingUnlock
    {
        get
        {
            return _buildingItemVOList.Exists((x) => MilitaryBuildingItemVO.State.UNLOCK == x.state);
        }
    }

    /// <summary>
    /// 军事建筑可领奖
    /// </summary>
    public bool MilitaryBuildingCanReward
    {
        get
        {
            return _buildingItemVOList.Exists((x) => MilitaryBuildingItemVO.State.TRAINED == x.state);
        }
    }

    /// <summary>
    /// Refreshes the cache first, then returns the type of the first TRAINED building, or an empty
    /// string if there is none.
    /// </summary>
    public string MilitaryBuildingTrained(long jobID = -1)
    {
        RefreshBuildingItemVOList(jobID);
        MilitaryBuildingItemVO TrainedItem = _buildingItemVOList.Find((x) => MilitaryBuildingItemVO.State.TRAINED == x.state);
        if (TrainedItem != null)
        {
            return TrainedItem.buildingInfo.Type;
        }

        return string.Empty;
    }

    /// <summary>
    /// Starts as true and has a setter only. While it is false, MilitaryBuildingIdle returns an
    /// empty string.
    /// </summary>
    private bool _isShowMilitaryBuildingIdle = true;
    /// <summary>
    /// 是否显示空闲，在等过渡页面结束后设为true
    /// </summary>
    public bool IsShowMilitaryBuildingIdle
    {
        set
        {
            _isShowMilitaryBuildingIdle = value;
        }
    }

    /// <summary>
    /// Does not refresh the cache. The workshop is last in the list, so an empty result here means
    /// no building other than the workshop is idle.
    /// </summary>
    public string MilitaryBuildingIdle()
    {
        if (_isShowMilitaryBuildingIdle)
        {
            MilitaryBuildingItemVO TrainedItem = _buildingItemVOList.Find((x) => MilitaryBuildingItemVO.State.IDLE == x.state);
            if (TrainedItem != null)
            {
                if ("workshop" != TrainedItem.buildingInfo.Type)
                    return TrainedItem.buildingInfo.Type;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The refresh must run first so that MilitaryBuildingCanReward sees current states. The
    /// remaining checks short-circuit from left to right.
    /// </summary>
    public bool CanReward(long jobID = -1)
    {
        RefreshBuildingItemVOList(jobID);
        return this.MilitaryBuildingCanReward ||
               this.IsGiftGet() ||
               this.IsGetMerlinGift() ||
               this.IsGetDailyGift() ||
               this.IsFreeSpinRoulette() ||
               this.HasHeroRecruitFreeTimes ||
               this.IsMerlinTrialRewardClaimable;
    }

    /// <summary>
    /// 可建造
    /// </summary>
    public bool CanBuild()
    {
        // Reads the cache as last refreshed, for example by an earlier CanReward call.
        return this.IsMilitaryBuildingUnlock || this.IsScienceStudyBuilding();
    }

    /// <summary>
    /// 空闲
    /// </summary>
    public bool IsIdle()
    {
        // Also reads the cache without refreshing it. Not having joined an alliance counts as
        // idle.
        return this.IsBuildingQueueIdle || this.IsMilitaryBuildingIdle || this.IsScienceStudyLeisure()
            || this.IsPhysicalFull() || this.IsStaminaFull() || !this.JoinedAlliance || this.CanAllianceDonate
            || this.IsMerlinTowerMineCollectable;
    }

    /// <summary>
    /// 所有行军空闲
    /// </summary>
    public bool IsAllMarchIdle()
    {
        return this.IsMarchIdle();
    }

    /// <summary>
    /// Sends the three values as strings under the keys "fist", "second" and "state" for the daily
    /// task click area.
    /// </summary>
    public void TraceClick(string fist, int second, int state)
    {
        Hashtable table = new Hashtable();
        table["fist"] = fist;
        table["second"] = second.ToString();
        table["state"] = state.ToString();
        OperationTrace.TraceClick(ClickArea.DaliyTask, table);
    }

    /// <summary>
    /// False when Instance first creates the manager, and set to true by DailyGiftUpdate.
    /// </summary>
    public bool IsShowState { get; set; }
}
