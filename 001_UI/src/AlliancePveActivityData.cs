/*
 * Holds the client-side state of an alliance invasion activity and fills it from server
 * hashtables. Decode reads the "invasion" block first, then per-user join counts, the finish flag,
 * the invasion level, the activity schedule and an optional battle report. Along the way it pushes
 * open-count changes and battle events to DemonInvasionManager. The getters expose the stored
 * values, while CurrentPeriod and IsEmpty combine them with the server clock from NetServerTime.
 * Every field starts at zero, empty or null, so the values only mean something after Decode has
 * run at least once.
 */
using System.Collections;
using System.Collections.Generic;

public class AlliancePveActivityData : ActivityBaseData
{
    /// <summary>
    /// Highest invasion id accepted so far; Decode compares incoming ids against it to drop older
    /// updates.
    /// </summary>
    private long invasionID = 0;
    private long openTime = 0;
    private long closeTime = 0;
    private long showTime = 0;
    private long periodInterval = 0;
    /// <summary>
    /// Filled from the invasion block's "currentCount" key, not from a time value; a change fires
    /// the open-count event.
    /// </summary>
    private long currentOpenTime = 0;
    /// <summary>
    /// Filled from the activity block's "periodOpenTimes" key.
    /// </summary>
    private long maxOpenTime = 0;
    /// <summary>
    /// Filled from the activity block's "periodJoinTimes" key.
    /// </summary>
    private long maxJoinTimes = 0;
    private long invadeGroupID = 0;
    /// <summary>
    /// Filled from the invasion block's "maxStage" key.
    /// </summary>
    private long round = 0;
    private long demonAlive = 0;
    private long allianceScore = 0;
    private long portalHP = 0;
    private long status = 0;
    private long preOpenTime = 0;
    /// <summary>
    /// Maps a parsed user key to that user's "currentCount"; rebuilt in full whenever a "users"
    /// hashtable arrives.
    /// </summary>
    private Dictionary<long, long> userJoinData = new Dictionary<long, long>();
    /// <summary>
    /// Maps a parsed castle key to the user keys read from that castle's inner hashtable; only the
    /// inner keys are used, their values are ignored.
    /// </summary>
    private Dictionary<long, List<long>> castleUserMap = new Dictionary<long, List<long>>();

    /// <summary>
    /// Kept as the raw hashtable from the invasion block and set to null when that block lacks the
    /// key.
    /// </summary>
    private Hashtable specialMonsters;

    /// <summary>
    /// Exposed as GameOver and written through the "finish" entry in Decode.
    /// </summary>
    private bool gameGG = false;
    private long invasionLevel = 0;

    public AlliancePveActivityData() { }

    public override ActivityType Type { get { return ActivityType.AlliancePVE; } }

    /// <summary>
    /// 入侵活动ID
    /// </summary>
    public long InvasionID { get { return invasionID; } }
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public long OpenTime { get { return openTime; } }
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public long CloseTime { get { return closeTime; } }
    /// <summary>
    /// 活动开放时间
    /// </summary>
    public long ShowTime { get { return showTime; } }
    /// <summary>
    /// 时间段间隔时间
    /// </summary>
    public long PeriodInterval { get { return periodInterval; } }
    /// <summary>
    /// 当前围攻轮次
    /// </summary>
    public long CurrentOpenTime { get { return currentOpenTime; } }
    /// <summary>
    /// 最大开放时间
    /// </summary>
    public long MaxOpenTime { get { return maxOpenTime; } }
    /// <summary>
    /// 最大参与次数
    /// </summary>
    public long MaxJoinTimes { get { return maxJoinTimes; } }
    /// <summary>
    /// 当前选中的入侵怪物编号
    /// </summary>
    public long InvadeGroupID { get { return invadeGroupID; } }
    /// <summary>
    /// 当前的时期轮次
    /// </summary>
    public long Round { get { return round; } }
    /// <summary>
    /// 当前恶魔生命值
    /// </summary>
    public long DemonAlive { get { return demonAlive; } }
    /// <summary>
    /// 联盟积分
    /// </summary>
    public long AllianceScore { get { return allianceScore; } }
    /// <summary>
    /// 当前传送门生命值
    /// </summary>
    public long PortalHP { get { return portalHP; } }
    /// <summary>
    /// 活动状态
    /// </summary>
    public long Status { get { return status; } }
    /// <summary>
    /// 下一次活动开展时间
    /// </summary>
    public long PreOpenTime { get { return preOpenTime; } }
    /// <summary>
    /// 地图上特殊怪物列表
    /// </summary>
    public Hashtable SpecialMonsters { get { return specialMonsters; } }
    /// <summary>
    /// 游戏是否结束
    /// </summary>
    public bool GameOver { get { return gameGG; } }
    /// <summary>
    /// 当前入侵活动等级
    /// </summary>
    public long InvasionLevel { get { return invasionLevel; } }
    /// <summary>
    /// 当前时间段（从活动开始起按 periodInterval 计，第一段为 0）
    /// </summary>
    public long CurrentPeriod { get { return periodInterval > 0 ? (NetServerTime.inst.ServerTimestamp - openTime) / periodInterval : 0; } }
    /// <summary>
    /// 每个玩家参与围攻的次数
    /// </summary>
    public Dictionary<long, long> UserJoinData { get { return userJoinData; } }
    /// <summary>
    /// 玩家驻守大本营的对应关系
    /// </summary>
    public Dictionary<long, List<long>> CastleUserMap { get { return castleUserMap; } }
    /// <summary>
    /// Resets every stored value. The two dictionaries are cleared in place, so any references
    /// already handed out through UserJoinData and CastleUserMap still point at the same, now
    /// empty, objects.
    /// </summary>
    private void ClearData()
    {
        castleUserMap.Clear();
        userJoinData.Clear();
        status = 0;
        preOpenTime = 0;
        status = 0;
        portalHP = 0;
        allianceScore = 0;
        demonAlive = 0;
        round = 0;
        invadeGroupID = 0;
        maxJoinTimes = 0;
        maxOpenTime = 0;
        currentOpenTime = 0;
        showTime = 0;
        closeTime = 0;
        openTime = 0;
        invasionID = 0;
        invasionLevel = 0;
        specialMonsters = null;
        gameGG = false;
    }
    /// <summary>
    /// Each section is applied only when its top-level key is present, so a partial update leaves
    /// the other sections as they were. Inside a present section, most missing sub-keys reset their
    /// field to 0 or null.
    /// </summary>
    public override void Decode(Hashtable source)
    {
        // The base decode runs before the null check, so it receives a null source as well.
        base.Decode(source);
        if (source == null)
            return;
        {
            if (source.ContainsKey("invasion"))
            {
                Hashtable invasion = source["invasion"] as Hashtable;
                if (invasion != null)
                {
                    if (invasion.ContainsKey("id"))
                    {
                        var newValue = Utils.TryParseLong(invasion, "id");
                        // An update whose id is lower than the stored one is treated as stale.
                        // Returning here also skips the users, finish, level, activity and battle
                        // sections. For example, with 12 stored, an update carrying id 11 changes
                        // nothing at all.
                        if (newValue < invasionID)
                        {
                            return;
                        }
                        invasionID = newValue;
                    }
                    else
                    {
                        // Without an id the guard value drops to 0, so the next update with any
                        // non-negative id is accepted.
                        invasionID = 0;
                    }

                    // Any accepted invasion block reopens the activity in the manager, which
                    // IsEmpty reads back.
                    DemonInvasionManager.Instance.IsClosed = false;
                    if (invasion.ContainsKey("groupId"))
                    {
                        invadeGroupID = Utils.TryParseLong(invasion, "groupId");
                    }
                    else
                    {
                        invadeGroupID = 0;
                    }
                    if (invasion.ContainsKey("maxStage"))
                    {
                        round = Utils.TryParseLong(invasion, "maxStage");
                    }
                    else
                    {
                        round = 0;
                    }

                    if (invasion.ContainsKey("demonAlive"))
                    {
                        demonAlive = Utils.TryParseLong(invasion, "demonAlive");
                    }
                    else
                    {
                        demonAlive = 0;
                    }

                    if (invasion.ContainsKey("score"))
                    {
                        allianceScore = Utils.TryParseLong(invasion, "score");
                    }
                    else
                    {
                        allianceScore = 0;
                    }

                    if (invasion.ContainsKey("portalHp"))
                    {
                        var newValue = Utils.TryParseLong(invasion, "portalHp");
                        if (portalHP != newValue)
                        {
                            portalHP = newValue;
                        }
                    }
                    else
                    {
                        portalHP = 0;
                    }

                    if (invasion.ContainsKey("status"))
                    {
                        status = Utils.TryParseLong(invasion, "status");
                    }
                    else
                    {
                        status = 0;
                    }
                    if (invasion.ContainsKey("preOpenTime"))
                    {
                        preOpenTime = Utils.TryParseLong(invasion, "preOpenTime");
                    }
                    else
                    {
                        preOpenTime = 0;
                    }

                    // Unlike the neighbouring keys, a missing "currentCount" keeps the previous
                    // value instead of resetting it to 0.
                    if (invasion.ContainsKey("currentCount"))
                    {
                        var newRound = Utils.TryParseLong(invasion, "currentCount");
                        // The event fires only on an actual change, so repeated identical updates
                        // do not notify listeners.
                        if (newRound != currentOpenTime)
                        {
                            currentOpenTime = newRound;
                            DemonInvasionManager.Instance.TriggerOpenCountChangeEvent();
                        }
                    }

                    if (invasion.ContainsKey("specialMonsters"))
                    {
                        specialMonsters = invasion["specialMonsters"] as Hashtable;
                    }
                    else
                    {
                        specialMonsters = null;
                    }

                    // If "castleUsers" is absent or is not a hashtable, the previous castle map is
                    // kept unchanged.
                    if (invasion.ContainsKey("castleUsers"))
                    {
                        Hashtable pairs = invasion["castleUsers"] as Hashtable;
                        if (pairs != null)
                        {
                            castleUserMap.Clear();
                            var iter = pairs.GetEnumerator();
                            while (iter.MoveNext())
                            {
                                List<long> users = new List<long>();
                                long key = 0;
                                // A key that does not parse as a number becomes 0. Two castle keys
                                // that parse to the same number make the later Add throw, so keys
                                // must parse to distinct values.
                                long.TryParse(iter.Key.ToString(), out key);
                                var val = iter.Value as Hashtable;
                                // Castle entries whose value is not a hashtable are left out of
                                // the rebuilt map entirely.
                                if (val != null)
                                {
                                    var tempIter = val.GetEnumerator();
                                    while (tempIter.MoveNext())
                                    {
                                        long tvalue = 0;
                                        // Inner user keys also fall back to 0 when unparseable;
                                        // the list keeps duplicates and follows the hashtable's
                                        // enumeration order.
                                        long.TryParse(tempIter.Key.ToString(), out tvalue);
                                        users.Add(tvalue);
                                    }
                                    castleUserMap.Add(key, users);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (source.ContainsKey("users"))
        {
            Hashtable user = source["users"] as Hashtable;
            if (user != null)
            {
                // Clearing happens before the loop, so users missing from this update lose their
                // counts.
                userJoinData.Clear();
                var iter = user.GetEnumerator();
                while (iter.MoveNext())
                {
                    long key = 0;
                    long.TryParse(iter.Key.ToString(), out key);
                    Hashtable val = iter.Value as Hashtable;
                    // Entries without "currentCount" are skipped rather than stored as 0. A
                    // repeated parsed key would make Add throw.
                    if (val != null && val.ContainsKey("currentCount"))
                    {
                        long tcurrent = Utils.TryParseLong(val, "currentCount");
                        userJoinData.Add(key, tcurrent);
                    }
                }
            }
        }

        if (source.ContainsKey("finish"))
        {
            // gameGG is passed by reference, so the helper writes the "finish" value straight into
            // the field.
            DB.DatabaseTools.UpdateData(source, "finish", ref gameGG);
        }

        if (source.ContainsKey("invasion_level"))
        {
            // When "invasion_level" is absent, the level stays at its previous value.
            invasionLevel = Utils.TryParseLong(source, "invasion_level");
        }

        // These times are compared with NetServerTime.inst.ServerTimestamp in IsEmpty and
        // CurrentPeriod, so they must share its unit. With openTime 1000, periodInterval 3600 and
        // a server time of 8300, CurrentPeriod gives (8300 − 1000) / 3600 = 2.
        if (source.ContainsKey("activity"))
        {
            Hashtable activity = source["activity"] as Hashtable;
            if (activity != null)
            {
                if (activity.ContainsKey("showTime"))
                {
                    showTime = Utils.TryParseLong(activity, "showTime");
                }
                else
                {
                    showTime = 0;
                }
                if (activity.ContainsKey("startTime"))
                {
                    openTime = Utils.TryParseLong(activity, "startTime");
                }
                else
                {
                    openTime = 0;
                }
                if (activity.ContainsKey("endTime"))
                {
                    closeTime = Utils.TryParseLong(activity, "endTime");
                }
                else
                {
                    closeTime = 0;
                }
                if (activity.ContainsKey("periodInterval"))
                {
                    // A zero interval, whether sent or defaulted, makes CurrentPeriod return 0
                    // instead of dividing by zero.
                    periodInterval = Utils.TryParseLong(activity, "periodInterval");
                }
                else
                {
                    periodInterval = 0;
                }
                if (activity.ContainsKey("periodOpenTimes"))
                {
                    maxOpenTime = Utils.TryParseLong(activity, "periodOpenTimes");
                }
                else
                {
                    maxOpenTime = 0;
                }
                if (activity.ContainsKey("periodJoinTimes"))
                {
                    maxJoinTimes = Utils.TryParseLong(activity, "periodJoinTimes");
                }
                else
                {
                    maxJoinTimes = 0;
                }
            }
        }

        if (source.ContainsKey("battle"))
        {
            // A fresh MonsterBattleData is built for each report and handed to the manager's
            // events; this object keeps no reference to it.
            MonsterBattleData data = new MonsterBattleData();
            Hashtable battle = source["battle"] as Hashtable;
            if (battle != null)
            {
                data.Decode(battle);
                // Only monsterType 1 takes the special-monster path; every other value, including
                // 0, is reported as a normal monster battle.
                if (1 == data.monsterType)
                {
                    DemonInvasionManager.Instance.FireSpecialMonsterBattleEvent(data);
                }
                else
                {
                    DemonInvasionManager.Instance.FireNormalMonsterBattleEvent(data);
                }
                // The log flag is raised only after the event has been fired.
                DemonInvasionManager.Instance.HasNewLog = true;
            }
            else
            {
                // A "battle" entry that is not a hashtable clears the flag, while a missing
                // "battle" key leaves it untouched.
                DemonInvasionManager.Instance.HasNewLog = false;
            }
        }
    }

    /// <summary>
    /// Returns true before showTime, after closeTime, or once the manager marks the activity
    /// closed. With showTime and closeTime still 0 from an update without an activity block, any
    /// positive server time counts as past closeTime, so the activity reads as empty.
    /// </summary>
    public override bool IsEmpty()
    {
        if (NetServerTime.inst.ServerTimestamp < showTime || NetServerTime.inst.ServerTimestamp > closeTime || DemonInvasionManager.Instance.IsClosed)
            return true;
        else
            return false;
    }
}
