/*
 * Keeps one shared copy of the time-limited goal activity and turns it into the lists and counts
 * its dialogs show. Server data arrives from a loader or request call to
 * activity:getLordTimeLimitActivity, or from an activity_notice push of type
 * lord_time_limit_activity, and each path goes through Decode. Decode creates the
 * TimeLimitedGoalData once, forwards its score and reward events, and recomputes RedPoint from the
 * chest list. GetData merges purchased tiers from Detail.Data with empty entries for unbought
 * types and can fold them into one parent per type. Initialize must run before fetch callbacks are
 * accepted, and Dispose stops listening and drops the activity.
 */
using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// 限时好礼功能类：根据服务端数据构建客户端需要的优化数据，整理界面需求
/// </summary>
public class TimeLimitedGoalPayload
{
    #region Singletonlnstance

    //实例控制类   
    private static TimeLimitedGoalPayload _instance = null;

    //构造函数   
    public TimeLimitedGoalPayload()
    {
    }

    /// <summary>
    /// Lazily creates the shared object on first read and returns that same object afterwards; an
    /// object made with the public constructor is separate and is not what Instance returns.
    /// </summary>
    public static TimeLimitedGoalPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimeLimitedGoalPayload();
            }
            return _instance;
        }
    }
    #endregion

    #region PublicProperties

    /// <summary>
    /// Raised through OnScoreChangedHandler whenever the decoded activity reports a score change,
    /// passing the new score on unchanged.
    /// </summary>
    public System.Action<long> OnScoreChanged;

    public System.Action OnRewardsChanged;

    /// <summary>
    /// Raised only by OnFetchDataCallback after a successful Decode, so subscribers read data that
    /// is already updated; activity_notice pushes do not raise it.
    /// </summary>
    public System.Action OnDataUpdateChanged;

    /// <summary>
    /// 小红点
    /// </summary>
    private long _redPoint;
    public long RedPoint
    {
        get
        {
            return _redPoint;
        }
        set
        {
            // Subscribers hear only real changes: setting the same count twice raises
            // OnRedPointChanged once.
            if (_redPoint != value)
            {
                _redPoint = value;
                if (OnRedPointChanged != null)
                {
                    OnRedPointChanged(_redPoint);
                }
            }
        }
    }
    public System.Action<long> OnRedPointChanged;
    #endregion

    #region PrivateProperties
    /// <summary>
    /// 是否已开启监听
    /// </summary>
    private bool _init = false;

    /// <summary>
    /// 当前限时好礼数据
    /// </summary>
    private TimeLimitedGoalData _activity = null;

    #region FakeData
    /// <summary>
    /// Starts at 1 and GetFakeId returns the value before incrementing, so calls give 1, 2, 3 and
    /// so on; Dispose does not reset it.
    /// </summary>
    private long _id = 1;
    #endregion

    #endregion
    #region DataID
    public long GetFakeId()
    {
        return _id++;
    }
    #endregion

    /// <summary>
    /// 检测任务是否完成
    /// </summary>
    private void CheckClaim()
    {
        // Counts chests whose score threshold is reached but not yet claimed, and stores that
        // count in RedPoint. Nothing is updated while the activity is absent or not started.
        if (!IsRunning())
        {
            return;
        }
        List<TimeLimitGoalMainInfo> infos = TimeLimitedGoalPayload.Instance.GetChests();
        int typeCount = infos.Count;
        long count = 0;
        for (int i = 0; i < typeCount; i++)
        {
            TimeLimitGoalMainInfo tempData = infos[i];
            // Compares against MaxScore, not CurrentScore. For example, with MaxScore 600, chests
            // at 100, 300 and 700, and 100 already claimed, only the 300 chest counts, so RedPoint
            // becomes 1.
            if (this.MaxScore >= tempData.Score && !CurrentActivity.HasClaim(tempData.internalId))
            {
                count++;
            }
        }
        this.RedPoint = count;
    }

    #region PublicMethod
    /// <summary>
    /// 获取活动数据
    /// </summary>
    public TimeLimitedGoalData CurrentActivity
    {
        get
        {
            return _activity;
        }
    }

    /// <summary>
    /// 是否在活动倒计时之间内
    /// </summary>
    /// <returns></returns>
    public bool IsRunning()
    {
        // Stays false until Decode has created the activity; after that, IsStart on the data
        // decides.
        if (_activity != null && _activity.IsStart())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 剩余时间
    /// </summary>
    public long RemainTime
    {
        get
        {
            // When Utils.isDebugTest is set, fixed numbers come back here and in CurrentScore and
            // MaxScore. Otherwise _activity is read directly, so Decode must have run first.
            if (Utils.isDebugTest)
            {
                return 100000;
            }
            return _activity.RemainTime;
        }
    }

    public long CurrentScore
    {
        get
        {
            if (Utils.isDebugTest)
            {
                return 300;
            }
            // CurrentScore reads Detail.Score while MaxScore reads the activity's own Score, so
            // the two come from different fields and can differ.
            return _activity.Detail.Score;
        }
    }

    public long MaxScore
    {
        get
        {
            if (Utils.isDebugTest)
            {
                return 600;
            }
            return _activity.Score;
        }
    }
    /// <summary>
    /// The group id that GetData, FillEmpty, CreateData, GetChests and OnGotoHandler all use to
    /// look up config; reading it before Decode dereferences a null activity.
    /// </summary>
    public long ConfigId
    {
        get
        {
            return _activity.ConfigId;
        }
    }

    public long PreConfigId
    {
        get
        {
            return _activity.PreConfigId;
        }
    }

    /// <summary>
    /// 解析服务端的数据
    /// </summary>
    /// <param name="payload"></param>
    public void Decode(object payload)
    {
        // A null or non-Hashtable payload is ignored entirely, so neither the activity nor
        // RedPoint changes.
        Hashtable ht = payload as Hashtable;
        if (ht != null)
        {
            // Handlers are attached only when the data object is created, so later decodes do not
            // subscribe twice. After Dispose nulls it, the next Decode creates a new object and
            // subscribes again.
            if (_activity == null)
            {
                _activity = new TimeLimitedGoalData();
                _activity.OnRewardsChanged += OnRewardsChangedHandler;
                _activity.OnScoreChanged += OnScoreChangedHandler;
            }
            _activity.Decode(ht);
            // Runs after the decode so RedPoint reflects the newly received scores and claims.
            CheckClaim();
        }
    }
    private void OnScoreChangedHandler(long score)
    {
        if (OnScoreChanged != null)
        {
            OnScoreChanged(score);
        }
    }
    private void OnRewardsChangedHandler()
    {
        if (OnRewardsChanged != null)
        {
            OnRewardsChanged();
        }
    }
    /// <summary>
    /// 检测该档位分数是否购买
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool HasItem(long id)
    {
        // True only while the activity runs and Detail.Data holds the id as a key.
        if (IsRunning() && _activity.Detail != null && _activity.Detail.Data != null && _activity.Detail.Data.ContainsKey(id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 该档位给了几个物品
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public long GetItemCount(long id)
    {
        if (IsRunning() && _activity.Detail != null && _activity.Detail.Data != null && _activity.Detail.Data.ContainsKey(id))
        {
            long score = _activity.Detail.Data[id];
            long count = 1;
            TimeLimitGoalScoreInfo info = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetData(id);
            // The number of units bought is the stored total score divided by the per-unit score
            // in config. For example, 900 stored with a config Score of 300 gives 3; integer
            // division turns 1000 into 3 as well.
            count = score / info.Score;
            return count;
        }
        return 0;
    }

    /// <summary>
    /// 获取活动列表主界面所有数据
    /// </summary>
    /// <returns></returns>
    public List<TimeLimitedGoalUIData> GetData()
    {
        List<TimeLimitedGoalUIData> goldDataList = new List<TimeLimitedGoalUIData>();
        // In debug mode, five generated entries come back and no activity data is read.
        if (Utils.isDebugTest)
        {
            for (int i = 0; i < 5; i++)
            {

                TimeLimitedGoalUIData fakeData = new TimeLimitedGoalUIData();
                fakeData.CreateFakeData();
                goldDataList.Add(fakeData);
            }
            return goldDataList;
        }
        if (_activity == null)
        {
            // Returns null, not an empty list, when nothing has been decoded, so callers must
            // check for null.
            return null;
        }
        string type = string.Empty;
        //将活动中已经买的放进一个列表
        // 合并的数据
        List<TimeLimitedGoalUIData> hasBuyDataList = new List<TimeLimitedGoalUIData>();


        // The type string comes from the group config and stays empty when no group matches
        // ConfigId.
        TimeLimitGoalGroupInfo info = ConfigManager.inst.DB_TimeLimitGoalGroup.GetData(ConfigId);
        //typeName,scoreName
        Dictionary<long, string> dict = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupTypeToName();
        if (info != null)
        {
            type = info.Type;
        }
        bool needCombine = false;
        if (_activity.Detail != null && _activity.Detail.Data != null)
        {
            // 档位 = 购买的积分 / 积分物物品的总积分
            // 获取物品类型tid的总积分score
            // 将该活动好礼中已经购买的物品按数量一个一个放进hasBuyDataList中
            System.Collections.Generic.Dictionary<long, long>.KeyCollection keys = _activity.Detail.Data.Keys;
            foreach (long key in keys)
            {
                long scoreTotal = _activity.Detail.Data[key];
                TimeLimitedGoalUIData tempData = Create(type, key); //custom
                long score = tempData.Score;
                // A template score of 0 is replaced by the stored total, which makes Count 1 and
                // avoids dividing by zero.
                if (score == 0)
                {
                    tempData.Score = scoreTotal;
                }
                // For example, a stored total of 900 with a unit Score of 300 gives Count 3.
                tempData.Count = scoreTotal / tempData.Score;
                if (!needCombine && tempData.IsGroup)
                {
                    needCombine = true;
                }
                //同一个闪购餐包解析成多个数据同时展示
                if (tempData.Count > 1)
                {
                    // With Count 3, two clones plus the original are added, each with Count 1, so
                    // one purchase shows as three separate entries.
                    long len = tempData.Count - 1;
                    tempData.Count = 1;
                    //复制数据
                    for (int i = 0; i < len; i++)
                    {
                        TimeLimitedGoalUIData cloneData = tempData.Clone();
                        hasBuyDataList.Add(cloneData);
                    }
                }
                //外部获取
                if (!tempData.IsGroup)
                {
                    // Only non-group entries get their max-tier flag here; group entries get
                    // theirs later on the merged parent.
                    tempData.IsMaxScore = IsMaxScore(tempData.Type, key);
                }
                //添加到hasBuyDataList
                hasBuyDataList.Add(tempData);
            }
        }
        //填充空档位 
        //填充数据会出现同一类型的物品的进度各自显示。需要进入详情界面合并
        FillEmpty(hasBuyDataList, dict, ref needCombine);
        // Once any entry is a group, every entry is bucketed by Type under a new parent, including
        // non-group ones.
        if (needCombine)
        {
            // 合并钻石类型的数据
            Dictionary<long, List<TimeLimitedGoalUIData>> typeToDataDict = new Dictionary<long, List<TimeLimitedGoalUIData>>();
            //钻石数据集合
            List<TimeLimitedGoalUIData> childLst = null;

            Dictionary<long, long> mainTypeDict = new Dictionary<long, long>();
            //将合并好的钻石数据添加到查看钻石数据的界面上
            List<TimeLimitedGoalUIData> passLst = new List<TimeLimitedGoalUIData>();
            for (int i = 0; i < hasBuyDataList.Count; i++)
            {
                TimeLimitedGoalUIData tmpData = hasBuyDataList[i];
                // The first entry of each type supplies the DataId used to build that type's
                // parent, so list order decides which id is used.
                if (!mainTypeDict.ContainsKey(tmpData.Type))
                {
                    mainTypeDict.Add(tmpData.Type, tmpData.DataId);
                }
                if (typeToDataDict.ContainsKey(tmpData.Type))
                {
                    childLst = typeToDataDict[tmpData.Type];
                }
                else
                {
                    childLst = new List<TimeLimitedGoalUIData>();
                    typeToDataDict.Add(tmpData.Type, childLst);
                }
                childLst.Add(tmpData);
            }

            var typeKeys = typeToDataDict.Keys;
            foreach (var key in typeKeys)
            {
                childLst = typeToDataDict[key];
                long internalId = mainTypeDict[key];
                // Each parent is built as empty data from that id. Its clone is handed to
                // AppendChildren together with the child list.
                TimeLimitedGoalUIData data = Create(type, internalId, true); //custom
                data.IsGroup = true;
                //将领取过的钻石品质合并,还有一个用于统计显示的
                TimeLimitedGoalUIData cloneData = data.Clone();
                //添加子集数据到数据父类 
                data.AppendChildren(childLst, cloneData);
                long count = data.ChildrenCount;
                if (count > 0)
                {
                    // Passes the average score per child: a parent Score of 900 with 3 children
                    // passes 300. The check is skipped when there are no children, which avoids
                    // dividing by zero and leaves the flag at its default.
                    data.IsMaxScore = IsGroupMaxScore(data.Type, (long)(data.Score / count));
                }
                passLst.Add(data);

            }
            passLst.Sort(SortItem);
            return passLst;
        }
        hasBuyDataList.Sort(SortItem);
        return hasBuyDataList;
    }
    /// <summary>
    /// 排序方法
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int SortItem(TimeLimitedGoalUIData a, TimeLimitedGoalUIData b)
    {
        // Orders ascending by Type in both return paths of GetData. List.Sort is not stable, so
        // entries with equal Type can change places.
        return a.Type.CompareTo(b.Type);
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="list"></param>
    /// <param name="dict"></param>
    /// <param name="needCombine"></param>
    private void FillEmpty(List<TimeLimitedGoalUIData> list, Dictionary<long, string> dict, ref bool needCombine)
    {
        // Resolves the same group type string that GetData computed, so empty entries use the same
        // kind of target data.
        string type = string.Empty;
        TimeLimitGoalGroupInfo info = ConfigManager.inst.DB_TimeLimitGoalGroup.GetData(ConfigId);
        if (info != null)
        {
            type = info.Type;
        }
        List<TimeLimitedGoalUIData> group = new List<TimeLimitedGoalUIData>();
        foreach (var tid in dict.Keys)
        {
            // Types that already have an entry, whether bought or earlier filled, are skipped, so
            // each type appears at least once and empty entries are never duplicated.
            if (FindItem(list, tid))
            {
                continue;
            }
            // Picks the config item for this type within the current group. A type with no item in
            // the group gets no entry.
            TimeLimitGoalScoreInfo tempInfo = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetItemByType(tid, ConfigId);
            if (tempInfo != null)
            {
                TimeLimitedGoalUIData data = Create(type, tempInfo.internalId, true);
                if (data != null)
                {
                    needCombine = needCombine || data.IsGroup;
                    group.Add(data);
                }
            }
        }
        if (group.Count > 0)
        {
            // Empty entries go after the purchased ones, so purchased entries keep their earlier
            // positions in the list.
            list.AddRange(group);
        }
    }
    /// <summary>
    /// 是否已经添加
    /// </summary>
    /// <param name="list"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool FindItem(List<TimeLimitedGoalUIData> list, long id)
    {
        // A linear scan that matches the dict's type keys against each entry's Type.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Type == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 判断当前钻石数据是否已经是最高的
    /// </summary>
    /// <param name="type"></param>
    /// <param name="score"></param>
    /// <returns></returns>
    private bool IsGroupMaxScore(long type, long score)
    {
        // Merges the previous-tier list (built with "right") ahead of the current one (built with
        // "left"). It keeps the group of the given type with the highest GetMaxScore in min, which
        // holds a running maximum despite its name. On a tie the earlier entry stays, so
        // previous-tier groups win. The result is false when no group has that type.
        List<TimeLimitedGoalScoreGroupData> scoreData = GetPreTargetScoreData();
        List<TimeLimitedGoalScoreGroupData> scoreData2 = GetTargetScoreData();
        scoreData.AddRange(scoreData2);
        TimeLimitedGoalScoreGroupData tempData = null;
        long min = long.MinValue;
        for (int i = 0; i < scoreData.Count; i++)
        {
            if (scoreData[i].Type == type)
            {
                long realScore = scoreData[i].GetMaxScore();
                if (min < realScore)
                {
                    min = realScore;
                    tempData = scoreData[i];
                }
            }
        }
        if (tempData != null && tempData.IsGroupMaxScore(score))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断当前数据是否已经是最高
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsMaxScore(long type, long id)
    {
        // Uses the same selection as IsGroupMaxScore but asks the chosen group about a single id
        // instead of a per-child score.
        List<TimeLimitedGoalScoreGroupData> scoreData = GetPreTargetScoreData();
        List<TimeLimitedGoalScoreGroupData> scoreData2 = GetTargetScoreData();
        scoreData.AddRange(scoreData2);
        TimeLimitedGoalScoreGroupData tempData = null;
        long min = long.MinValue;
        for (int i = 0; i < scoreData.Count; i++)
        {
            if (scoreData[i].Type == type)
            {
                long score = scoreData[i].GetMaxScore();
                if (min < score)
                {
                    min = score;
                    tempData = scoreData[i];
                }
            }
        }
        if (tempData != null && tempData.IsMaxScore(id))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 创建数据
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="isEmpty"></param>
    /// <returns></returns>
    public TimeLimitedGoalUIData Create(string type, long id, bool isEmpty = false)
    {
        // Builds target data from the group type string and id, then returns its empty form when
        // isEmpty is set and its filled form otherwise.
        TimeLimitedGoalScoreTargetData target = TimeLimitedGoalScoreTargetData.Create(type, id);
        TimeLimitedGoalUIData data = null;
        if (isEmpty)
        {
            data = target.EmptyUIData;
        }
        else
        {
            data = target.UIData;
        }
        return data;
    }
    /// <summary>
    /// 当前档位
    /// </summary>
    /// <returns></returns>
    public List<TimeLimitedGoalScoreGroupData> GetTargetScoreData()
    {
        List<TimeLimitedGoalScoreGroupData> lst = new List<TimeLimitedGoalScoreGroupData>();
        // In debug mode, both tier getters return five generated groups each instead of config
        // data.
        if (Utils.isDebugTest)
        {
            for (int i = 0; i < 5; i++)
            {

                TimeLimitedGoalScoreGroupData fakeData = new TimeLimitedGoalScoreGroupData();
                fakeData.CreateFakeData();
                lst.Add(fakeData);
            }
            return lst;
        }
        // The current tier uses CreateData's default tier "left".
        return CreateData(ConfigId);
    }
    /// <summary>
    /// 前一档位
    /// </summary>
    /// <returns></returns>
    public List<TimeLimitedGoalScoreGroupData> GetPreTargetScoreData()
    {
        List<TimeLimitedGoalScoreGroupData> lst = new List<TimeLimitedGoalScoreGroupData>();
        if (Utils.isDebugTest)
        {
            for (int i = 0; i < 5; i++)
            {
                TimeLimitedGoalScoreGroupData fakeData = new TimeLimitedGoalScoreGroupData();
                fakeData.CreateFakeData();
                lst.Add(fakeData);
            }
            return lst;
        }
        // The previous tier is read from config with tier "right".
        return CreateData(ConfigId, "right");
    }
    /// <summary>
    /// 创建score阶段数据
    /// </summary>
    /// <param name="groupId"></param>
    /// <param name="tier"></param>
    /// <returns></returns>
    private List<TimeLimitedGoalScoreGroupData> CreateData(long groupId, string tier = "left")
    {
        List<TimeLimitedGoalScoreGroupData> list = new List<TimeLimitedGoalScoreGroupData>();
        // Group names come in config order, and the tier's data is keyed by those same names.
        List<string> dict = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupName();

        Dictionary<string, List<TimeLimitGoalScoreInfo>> lst = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetCurrentGroupData(groupId, tier);
        for (int i = 0; i < dict.Count; i++)
        {
            string title = dict[i];
            // Names with no data for this group and tier are left out, so the list can be shorter
            // than the name list.
            if (lst.ContainsKey(title))
            {
                TimeLimitedGoalScoreGroupData data = new TimeLimitedGoalScoreGroupData(lst[title]);
                data.Type = ConfigManager.inst.DB_TimeLimitGoalScoreMain.GetGroupType(title);
                data.Title = title;
                list.Add(data);
            }
        }
        // Sorted ascending by Type, the same key SortItem uses for UI entries.
        list.Sort(SortGroup);
        return list;
    }

    private int SortGroup(TimeLimitedGoalScoreGroupData a, TimeLimitedGoalScoreGroupData b)
    {
        return a.Type.CompareTo(b.Type);
    }

    /// <summary>
    /// 判断该档位是否已经领取
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool HasClaim(long id)
    {
        // Returns false when no activity has been decoded.
        if (_activity != null)
        {
            return _activity.HasClaim(id);
        }
        return false;
    }

    /// <summary>
    /// 宝箱
    /// </summary>
    /// <returns></returns>
    public List<TimeLimitGoalMainInfo> GetChests()
    {
        // In debug mode, ten chests come back with scores 10, 110, 210 up to 910.
        if (Utils.isDebugTest)
        {
            List<TimeLimitGoalMainInfo> lst = new List<TimeLimitGoalMainInfo>();
            for (int i = 0; i < 10; i++)
            {
                TimeLimitGoalMainInfo info = new TimeLimitGoalMainInfo();
                info.Score = 10 + i * 100;
                lst.Add(info);
            }
            return lst;
        }
        // Otherwise the chests configured for the current group are returned.
        return ConfigManager.inst.DB_TimeLimitGoalMain.GetDataByGroupId(ConfigId);
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        // The flag is set before the fetch so that OnFetchDataCallback accepts the response.
        _init = true;
        MessageHub.inst.GetPortByAction("activity_notice").AddEvent(OnNewActivity);
        FetchDataByLoader();
    }

    #region NewPlayerActivity
    private void OnNewActivity(object data)
    {
        if (data != null)
        {
            Hashtable ht = data as Hashtable;
            if (ht != null)
            {
                if (ht.ContainsKey("type"))
                {
                    if (ht["type"] != null)
                    {
                        string type = ht["type"].ToString();
                        // Only pushes of this type are decoded; the whole message is handed to
                        // Decode, which casts it again.
                        if (type == "lord_time_limit_activity")
                        {
                            Decode(data);
                        }
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 释放
    /// </summary>
    public void Dispose()
    {
        // With the flag cleared, fetch responses that arrive later are ignored. RedPoint keeps its
        // last value.
        _init = false;
        MessageHub.inst.GetPortByAction("activity_notice").RemoveEvent(OnNewActivity);
        _activity = null;
    }

    /// <summary>
    /// 通过loader获得数据反序列化
    /// </summary>
    /// <param name="success"></param>
    /// <param name="payload"></param> 
    private void OnFetchDataCallback(bool success, object payload)
    {
        // Decodes and raises OnDataUpdateChanged only when the call succeeded and Initialize has
        // run without a later Dispose.
        if (success && _init)
        {
            Decode(payload);
            if (OnDataUpdateChanged != null)
            {
                OnDataUpdateChanged();
            }
        }
    }

    /// <summary>
    /// 通过loader获得数据反序列化
    /// </summary>
    public void FetchDataByLoader()
    {
        //params:无
        RequestManager.inst.SendLoader("activity:getLordTimeLimitActivity",
            Utils.Hash(),
            OnFetchDataCallback, false, false);
    }

    /// <summary>
    /// 通过request获得数据反序列化
    /// </summary>
    public void FetchDataByRequest()
    {
        //params:无
        RequestManager.inst.SendRequest("activity:getLordTimeLimitActivity",
            Utils.Hash(),
            OnFetchDataCallback, true);
    }

    /// <summary>
    /// 领取限时好礼任务奖励
    /// </summary>
    /// <param name="questId">任务ID</param>
    public void Claim(long questId)
    {
        //params:uid;config_id
        RequestManager.inst.SendRequest("activity:claimLordTimeLimitQuestReward",
             Utils.Hash(
                 "uid", PlayerData.inst.uid,
                 "config_id", questId
             ),
             OnFetchDataCallback, true);
    }

    public void OnOpenDlg()
    {
        // A one-shot handler is subscribed before the request is sent. If the request fails, the
        // handler stays subscribed and fires on the next successful fetch.
        OnDataUpdateChanged += OnDataCallback;
        FetchDataByRequest();
    }
    private void OnDataCallback()
    {
        // Removes itself before opening, so the dialog opens once for each OnOpenDlg call.
        OnDataUpdateChanged -= OnDataCallback;
        UIManager.inst.OpenDlg("TimeLimitedGoal/TimeLimitedGoalDlg", null, true, true, true);
    }

    /// <summary>
    /// 跳转
    /// </summary>
    /// <param name="type"></param>
    public void OnGotoHandler(string type = null)
    {
        // With no type given, the current group's type from config is used.
        if (string.IsNullOrEmpty(type))
        {
            TimeLimitGoalGroupInfo info = ConfigManager.inst.DB_TimeLimitGoalGroup.GetData(ConfigId);
            type = info.Type;
        }
        string linkText = string.Empty; 
        switch (type)
        {
            // Equipment, gemstone and any unlisted type leave linkText empty, which leads to the
            // player profile branch below.
            case "equipment":
            case "gemstone":
                break;
            case "parliament_hero":
                // Each of these four types sends a fixed JSON link string, naming a class and a
                // building type, to LinkerHub.
                linkText = @"{""classname"":""LPFocusConstantBuilding"",""content"":""{\""buildingType\"":\""hero_parliament\""}""}";
                break;
            case "dragon_emblem":
                linkText = @"{""classname"":""LPFocusBuilding"",""content"":""{\""buildingType\"":\""dragon_lair\""}""}";
                break;
            case "building_statue":
                linkText = @"{""classname"":""LPFocusBuilding"",""content"":""{\""buildingType\"":\""stronghold\""}""}";
                break;
            case "avalon_artifact":
                linkText = @"{""classname"":""LPFocusConstantBuilding"",""content"":""{\""buildingType\"":\""lake_goddess\""}""}";
                break;
        }
        if (!string.IsNullOrEmpty(linkText))
        {
            LinkerHub.Instance.Distribute(linkText);
        }
        else
        {
            // The current dialog is closed first and then the player profile dialog is opened.
            UIManager.inst.CloseDlg(null); //打开玩家详情界面
            UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null, true, true, true);
        }
    }
    #endregion
}
