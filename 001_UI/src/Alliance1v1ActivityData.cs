/*
 * Holds the client-side state of a one-versus-one alliance activity, rebuilt from server
 * Hashtables. The outer Decode passes each sub-table to its own model: the player's signup and
 * failed matches, the activity config with its per-round times, both alliances' match info with
 * building and monster stats, and temporary leave/stash info. Properties then compare the server
 * timestamp with these times and with the signed-up round id to give UI states, countdowns and
 * localized strings. Several nested classes read back through
 * ActivityManager.Instance.alliance1v1Data, so they see that shared instance's data rather than
 * their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;
using I2.Loc;

public class Alliance1v1ActivityData : ActivityBaseData
{
    /// <summary>
    /// These values are cast straight from the server's numeric "state" field. Their numeric order
    /// matters: IsSignupEnd treats every value above ROUND_SIGN_UP, from 2 upward, as past signup.
    /// </summary>
    public enum RoundState
    {
        ROUND_NOT_START = 0,
        ROUND_SIGN_UP = 1,
        ROUND_WAITING = 2,
        ROUND_PREPARE = 3,
        ROUND_START = 4,
        ROUND_END = 5,
        ROUND_PAUSE = 6,
    }

    //联盟的属性数据
    [Serializable]
    public class MatchAllianceStatusBaseData
    {
        /// <summary>
        /// Selects which dictionary GetByKey searches: BUILDINGS reads the current-buildings table
        /// and MONSTERS reads the monster stats.
        /// </summary>
        public enum VsType
        {
            BUILDINGS,
            MONSTERS
        }
    }

    [Serializable]
    public class MatchAllianceStatusBuildingData : MatchAllianceStatusBaseData
    {
        /// <summary>
        /// GetBuildingScoreByType divides this value by 60 before comparing it with the configured
        /// step rate.
        /// </summary>
        private float _duration;
        private long _score;

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public long Score
        {
            get { return _score;}
            set { _score = value; }
        }

        /// <summary>
        /// A null table returns early and leaves the fields as they were. Otherwise duration and
        /// score are written through the shared UpdateData helper.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "duration", ref _duration);
            DatabaseTools.UpdateData(data, "score", ref _score);
        }
    }

    [Serializable]
    public class MatchAllianceStatusMonsterData : MatchAllianceStatusBaseData
    {
        private long _damage;
        private long _kill;
        private long _score;

        public long Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public long Kill
        {
            get { return _kill; }
            set { _kill = value; }
        }

        public long Score
        {
            get { return _score;}
            set { _score = value; }
        }
        
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "damage", ref _damage);
            DatabaseTools.UpdateData(data, "kill", ref _kill);
            DatabaseTools.UpdateData(data, "score", ref _score);
        }
    }

    /// <summary>
    /// Holds one alliance's scoreboard. It keeps three id-keyed dictionaries whose long keys are
    /// parsed from the server's string keys.
    /// </summary>
    [Serializable]
    public class MatchAllianceStatusData
    {
        private long _score;
        private long _playerNum;
        private bool _isWin;
        /// <summary>
        /// Filled from "currentBuildings". The occupancy count and the live score estimate both
        /// read from this dictionary.
        /// </summary>
        private Dictionary<long, MatchAllianceStatusBuildingData> _buildingDataDict = new Dictionary<long, MatchAllianceStatusBuildingData>();
        /// <summary>
        /// Filled from "buildingStats". Only GetFinalBuildingScoreByType reads it.
        /// </summary>
        private Dictionary<long, MatchAllianceStatusBuildingData> _buildingDataResultDict = new Dictionary<long, MatchAllianceStatusBuildingData>();
        /// <summary>
        /// Filled from "monsterStats" and keyed by monster type. The kill lookups use the type
        /// directly as the dictionary key.
        /// </summary>
        private Dictionary<long, MatchAllianceStatusMonsterData> _monsterDataDict = new Dictionary<long, MatchAllianceStatusMonsterData>();

        public Dictionary<long, MatchAllianceStatusBuildingData> BuildingDataDict
        {
            get { return _buildingDataDict;}
            set { _buildingDataDict = value; }
        }

        public Dictionary<long, MatchAllianceStatusBuildingData> BuildingDataResultDict
        {
            get { return _buildingDataResultDict;}
            set { _buildingDataResultDict = value; }
        }

        public Dictionary<long, MatchAllianceStatusMonsterData> MonsterDataDict
        {
            get { return _monsterDataDict;}
            set { _monsterDataDict = value;}
        }

        public long Score
        {
            get { return _score;}
            set { _score = value; }
        }

        public long PlayerNum
        {
            get { return _playerNum;}
            set { _playerNum = value; }
        }

        public bool IsWin
        {
            get { return _isWin;}
            set { _isWin = value; }
        }
        
        /// <summary>
        /// Scalars are written first. All three dictionaries are then cleared on every non-null
        /// call, so a section missing from the table ends up empty rather than keeping data from an
        /// earlier decode.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "score", ref _score);
            DatabaseTools.UpdateData(data, "playerNum", ref _playerNum);
            DatabaseTools.UpdateData(data, "win", ref _isWin);

            _buildingDataDict.Clear();
            _buildingDataResultDict.Clear();
            _monsterDataDict.Clear();

            if (data.ContainsKey("currentBuildings"))
            {
                Hashtable hashtable = data["currentBuildings"] as Hashtable;
                if (null != hashtable)
                {
                    // Each key is turned into a string and parsed. long.TryParse writes 0 when
                    // parsing fails, so unparseable keys all map to 0, and the ContainsKey guard
                    // keeps only the first one enumerated.
                    IEnumerator enumerator = hashtable.Keys.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        long key = 0;
                        long.TryParse(enumerator.Current.ToString(), out key);
                        // If the value is not a Hashtable, the cast gives null and Decode returns
                        // early, so the entry is still added with zeroed duration and score.
                        MatchAllianceStatusBuildingData data1 = new MatchAllianceStatusBuildingData();
                        data1.Decode(hashtable[enumerator.Current.ToString()] as Hashtable);
                        if (!_buildingDataDict.ContainsKey(key))
                        {
                            _buildingDataDict.Add(key, data1);
                        }
                    }
                }
            }
            if (data.ContainsKey("buildingStats"))
            {
                Hashtable hashtable2 = data["buildingStats"] as Hashtable;
                if (null != hashtable2)
                {
                    IEnumerator enumerator2 = hashtable2.Keys.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        long key2 = 0;
                        long.TryParse(enumerator2.Current.ToString(), out key2);
                        MatchAllianceStatusBuildingData data2 = new MatchAllianceStatusBuildingData();
                        data2.Decode(hashtable2[enumerator2.Current.ToString()] as Hashtable);
                        if (!_buildingDataResultDict.ContainsKey(key2))
                        {
                            _buildingDataResultDict.Add(key2, data2);
                        }
                    }
                }
            }
            if (data.ContainsKey("monsterStats"))
            {
                Hashtable hashtable3 = data["monsterStats"] as Hashtable;
                if (null != hashtable3)
                {
                    IEnumerator enumerator3 = hashtable3.Keys.GetEnumerator();
                    while (enumerator3.MoveNext())
                    {
                        long key3 = 0;
                        long.TryParse(enumerator3.Current.ToString(), out key3);
                        MatchAllianceStatusMonsterData data3 = new MatchAllianceStatusMonsterData();
                        data3.Decode(hashtable3[enumerator3.Current.ToString()] as Hashtable);
                        if (!_monsterDataDict.ContainsKey(key3))
                        {
                            _monsterDataDict.Add(key3, data3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the key is missing from the dictionary that vsType picks. Building
        /// lookups use the current-buildings dictionary, not the result dictionary.
        /// </summary>
        public MatchAllianceStatusBaseData GetByKey(MatchAllianceStatusBaseData.VsType vsType, long key)
        {
            if (vsType == MatchAllianceStatusBaseData.VsType.BUILDINGS && _buildingDataDict.ContainsKey(key))
            {
                return _buildingDataDict[key];
            }
            if (vsType == MatchAllianceStatusBaseData.VsType.MONSTERS && _monsterDataDict.ContainsKey(key))
            {
                return _monsterDataDict[key];
            }
            return null;
        }

        /// <summary>
        /// Counts the current buildings whose id the payload singleton puts in the given type.
        /// </summary>
        public long GetBuildingOccupyCountByType(long type)
        {
            long count = 0;
            foreach (var VARIABLE in _buildingDataDict)
            {
                if (Alliance1v1ActivityPayload.Instance.IsBuildingType(VARIABLE.Key, type))
                {
                    count++;
                }
            }
            return count;
        }

        public long GetMonsterKillCountByType(long type)
        {
            if (_monsterDataDict.ContainsKey(type))
            {
                return _monsterDataDict[type].Kill;
            }
            return 0;
        }

        /// <summary>
        /// Estimates the live score. Each matching building adds baseSpeed + baseSpeed *
        /// floor(max(0, Duration/60) / rate1) * rate2, and both rates default to 1 when missing.
        /// Example: baseSpeed 10, Duration 300, rate1 2, rate2 0.5 gives 5/2 = 2.5, floored to 2,
        /// so 10 + 10*2*0.5 = 20. The float total is truncated to long at the end.
        /// </summary>
        public long GetBuildingScoreByType(long type)
        {
            float deadLine = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_add_score_rate1", 1d);
            float res = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_add_score_rate2", 1d);
            
            float baseSpeed = Alliance1v1ActivityPayload.Instance.GetBuildingBaseSpeed(type);
            
            float score = 0;
            
            foreach (var VARIABLE in _buildingDataDict)
            {
                if (Alliance1v1ActivityPayload.Instance.IsBuildingType(VARIABLE.Key, type))
                {
                    score += baseSpeed + baseSpeed * Mathf.FloorToInt(Mathf.Max(0, VARIABLE.Value.Duration / 60f) / deadLine)  * res;
                }
            }
            return (long)score;
        }

        /// <summary>
        /// Sums the scores the server reports in "buildingStats" for buildings of this type, with
        /// no config maths.
        /// </summary>
        public long GetFinalBuildingScoreByType(long type)
        {
            long score = 0;
            foreach (var VARIABLE in _buildingDataResultDict)
            {
                if (Alliance1v1ActivityPayload.Instance.IsBuildingType(VARIABLE.Key, type))
                {
                    score += VARIABLE.Value.Score;
                }
            }
            return score;
        }

        /// <summary>
        /// Returns the server-reported score for this monster type, or 0 when the type has no
        /// stats.
        /// </summary>
        public long GetMonsterKillScoreByType(long type)
        {
            float score = 0;
            if (_monsterDataDict.ContainsKey(type))
            {
                score = _monsterDataDict[type].Score;
            }
            return (long)score;
        }
    }

    //联盟的匹配信息
    [Serializable]
    public class MatchAllianceData
    {
        private long _memberCount;
        private long _totalMemberCount;
        private long _symbolCode;
        private string _allianceLeaderName = string.Empty;
        private long _worldId;
        private string _allianceName = string.Empty;
        private string _allianceTag = string.Empty;
        private string _allianceLanguage = string.Empty;
        private long _allianceId;
        private long _allianceCreatorId;
        private long _power;
        /// <summary>
        /// Created non-null, so Score and JoinMemberCount can be read before any decode. Decode
        /// fills this same object when "match_stats" is present, but the setter can swap in another
        /// one.
        /// </summary>
        private MatchAllianceStatusData _matchStatusData = new MatchAllianceStatusData();

        public long MemberCount
        {
            get { return _memberCount; }
        }

        /// <summary>
        /// Taken from the match stats' playerNum, not from member_count.
        /// </summary>
        public long JoinMemberCount
        {
            get { return MatchStatusData.PlayerNum; }
        }

        public long TotalMemberCount
        {
            get { return _totalMemberCount; }
        }

        public long SymbolCode
        {
            get { return _symbolCode; }
        }

        public string AllianceLeaderName
        {
            get { return _allianceLeaderName; }
        }

        public long WorldId
        {
            get { return _worldId;}
        }

        public string AllianceName
        {
            get { return _allianceName; }
        }

        public string AllianceTag
        {
            get { return _allianceTag; }
        }

        public string AllianceLanguage
        {
            get { return _allianceLanguage; }
        }

        public long AllianceId
        {
            get { return _allianceId; }
        }

        public long AllianceCreatorId
        {
            get { return _allianceCreatorId; }
        }

        public long Power
        {
            get { return _power; }
        }

        public long Score
        {
            get { return _matchStatusData.Score;}
        }
        
        /// <summary>
        /// A new instance has alliance id 0 and reads as unavailable until the server sends a
        /// positive id. IsSelfMatching and IsSelfMatchSuccess rely on this for the opponent.
        /// </summary>
        public bool IsDataAvailable
        {
            get { return _allianceId > 0; }
        }

        public MatchAllianceStatusData MatchStatusData
        {
            get { return _matchStatusData; }
            set { _matchStatusData = value; }
        }

        /// <summary>
        /// Match stats are decoded only when "match_stats" is present. Without it, the earlier
        /// stats object is left untouched.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "member_count", ref _memberCount);
            DatabaseTools.UpdateData(data, "total_member_count", ref _totalMemberCount);
            DatabaseTools.UpdateData(data, "symbol_code", ref _symbolCode);
            DatabaseTools.UpdateData(data, "alliance_leader_name", ref _allianceLeaderName);
            DatabaseTools.UpdateData(data, "world_id", ref _worldId);
            DatabaseTools.UpdateData(data, "alliance_name", ref _allianceName);
            DatabaseTools.UpdateData(data, "alliance_tag", ref _allianceTag);
            DatabaseTools.UpdateData(data, "alliance_language", ref _allianceLanguage);
            DatabaseTools.UpdateData(data, "alliance_id", ref _allianceId);
            DatabaseTools.UpdateData(data, "alliance_creator_id", ref _allianceCreatorId);
            DatabaseTools.UpdateData(data, "power", ref _power);

            if (data.ContainsKey("match_stats"))
            {
                _matchStatusData.Decode(data["match_stats"] as Hashtable);
            }
        }
    }

    //阵营信息
    public class AllianceSignupData
    {
        /// <summary>
        /// IsLeftArea is true only when this exactly equals "ARegion". Any other value, including
        /// null before decode, counts as the other side.
        /// </summary>
        private string _avaRegion;
        private long _round;
        private long _matchingTime;
        private long _seasonId;
        private Dictionary<long, long> _failureMatchDict = new Dictionary<long, long>();

        /// <summary>
        /// Returns 0 for rounds with no cancel entry. IsInSignupCooldown compares the result with
        /// the server time, so 0 means no cooldown.
        /// </summary>
        public long GetSignupCdTimeByRound(long round)
        {
            if (SignupCdTimeDict.ContainsKey(round))
            {
                return SignupCdTimeDict[round];
            }
            return 0L;
        }
        
        /// <summary>
        /// Maps round number to the cancel cooldown end time, taken from "cancel_info".
        /// </summary>
        private Dictionary<long, long> SignupCdTimeDict = new Dictionary<long, long>();

        public string AvaRegion
        {
            get { return _avaRegion; }
        }

        public bool IsLeftArea
        {
            get { return _avaRegion == "ARegion"; }
        }

        public long Round
        {
            get { return _round; }
        }

        /// <summary>
        /// True when the signed-up round is listed among this season's failed matches.
        /// </summary>
        public bool IsMatchFailed
        {
            get { return FailureMatchDict.ContainsKey(_round); }
        }

        public long MatchingTime
        {
            get { return _matchingTime; }
        }

        public Dictionary<long, long> FailureMatchDict
        {
            get { return _failureMatchDict; }
        }

        /// <summary>
        /// The configured hours are multiplied by 3600 to give seconds. Example: a config value of
        /// 24 gives 86400, so a member who joined at T counts as too late until T+86400. Missing
        /// self member data gives false.
        /// </summary>
        public bool IsJoinTooLate
        {
            get
            {
                AllianceMemberData memberData = PlayerData.inst.allianceData.GetSelfMemberData();
                double minWaitForJoin = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_1v1_new_member_attend_need_time", 0) * 3600;
                if (null != memberData && memberData.joinTime + minWaitForJoin > NetServerTime.inst.ServerTimestamp)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True when the player's alliance join time is later than this signup's matching_time.
        /// </summary>
        public bool IsJoinAfterMatch
        {
            get
            {
                AllianceMemberData memberData = PlayerData.inst.allianceData.GetSelfMemberData();
                if (null != memberData && memberData.joinTime > MatchingTime)
                {
                    return true;
                }
                return false;
            }
        }

        public long SeasonId
        {
            get { return _seasonId;}
        }

        public bool IsDataAvailable
        {
            get { return _round > 0; }
        }

        /// <summary>
        /// Scalars are written first, and the season id must be set before the failure filter below
        /// reads it. Both dictionaries are cleared on every non-null call.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "round", ref _round);
            DatabaseTools.UpdateData(data, "matching_time", ref _matchingTime);
            DatabaseTools.UpdateData(data, "region", ref _avaRegion);
            DatabaseTools.UpdateData(data, "season_id", ref _seasonId);

            SignupCdTimeDict.Clear();
            if (data.ContainsKey("cancel_info"))
            {
                Hashtable cancelInfoHashtable = data["cancel_info"] as Hashtable;
                if (null != cancelInfoHashtable)
                {
                    IEnumerator itemEnumerator = cancelInfoHashtable.Keys.GetEnumerator();
                    while (itemEnumerator.MoveNext())
                    {
                        long key = 0;
                        long cdTime = 0;
                        // A missing or non-table entry, or one without "cancel_cd_time", stores a
                        // cooldown of 0. Keys that parse to the same round overwrite each other,
                        // so the last one enumerated wins.
                        Hashtable timeHashtable = cancelInfoHashtable[itemEnumerator.Current.ToString()] as Hashtable;
                        long.TryParse(itemEnumerator.Current.ToString(), out key);
                        if (null != timeHashtable && timeHashtable.ContainsKey("cancel_cd_time"))
                        {
                            long.TryParse(timeHashtable["cancel_cd_time"].ToString(), out cdTime);
                        }

                        if (!SignupCdTimeDict.ContainsKey(key))
                        {
                            SignupCdTimeDict.Add(key, cdTime);
                        }
                        else
                        {
                            SignupCdTimeDict[key] = cdTime;
                        }                       
                    }
                }
            }

            _failureMatchDict.Clear();
            if (data.ContainsKey("failure_matches"))
            {
                // "failure_matches" is read as an ArrayList of tables. Entries that are not
                // Hashtables are skipped.
                ArrayList arrayList = data["failure_matches"] as ArrayList;
                if (null != arrayList)
                {
                    for (int i = 0; i < arrayList.Count; i++)
                    {
                        Hashtable hashtable = arrayList[i] as Hashtable;
                        if (null != hashtable)
                        {
                            long seasonId = 0;
                            long roundId = 0;
                            long matchingTime = 0;

                            DatabaseTools.UpdateData(hashtable, "season_id", ref seasonId);
                            DatabaseTools.UpdateData(hashtable, "round", ref roundId);
                            DatabaseTools.UpdateData(hashtable, "matching_time", ref matchingTime);

                            // Keeps only failures from the season decoded above, and only the
                            // first entry seen for each round.
                            if (_seasonId == seasonId && !_failureMatchDict.ContainsKey(roundId))
                            {
                                _failureMatchDict.Add(roundId, matchingTime);
                            }
                        }
                    }
                }
            }
        }
    }

    //每一轮的配置数据
    public class RoundData
    {
        private long _round;
        private long _state;
        private long _registerStartTime;
        private long _registerEndTime;
        private long _openTime;
        private long _startTime;
        private long _endTime;

        public long Round
        {
            get { return _round;}
            set { _round = value;}
        }

        public long State
        {
            get { return _state; }
        }

        /// <summary>
        /// The getter casts the raw long. A value outside the enum gives an unnamed value that
        /// fails every RoundState comparison elsewhere.
        /// </summary>
        public RoundState RoundState
        {
            get { return (RoundState)_state; }
            set { _state = (long)RoundState.ROUND_END;}
        }

        /// <summary>
        /// Rounds fetched with GetRoundDataByRound for an unknown number come back with round 0, so
        /// callers check this before trusting the times.
        /// </summary>
        public bool IsDataAvailable
        {
            get { return _round > 0;}
        }

        public long RegisterStartTime
        {
            get { return _registerStartTime; }
        }

        public long RegisterEndTime
        {
            get { return _registerEndTime; }
        }

        public long OpenTime
        {
            get { return _openTime; }
        }

        public long StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public long EndTime
        {
            get { return _endTime; }
        }

        /// <summary>
        /// Reads the shared activity instance's failure list, keyed by this round's number.
        /// </summary>
        protected bool _isMatchFailed
        {
            get
            {
                return ActivityManager.Instance.alliance1v1Data.SignupData.FailureMatchDict.ContainsKey(_round);
            }
        }

        /// <summary>
        /// Uses a half-open window: true from the register start time up to, but not including, the
        /// register end time.
        /// </summary>
        protected bool IsInRegisterTime
        {
            get { return NetServerTime.inst.ServerTimestamp >= _registerStartTime && NetServerTime.inst.ServerTimestamp < _registerEndTime; }
        }

        /// <summary>
        /// Does not read the round number. ActivityConfigData.Decode sets Round from the dictionary
        /// key after this call.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "state", ref _state);
            DatabaseTools.UpdateData(data, "register_start_time", ref _registerStartTime);
            DatabaseTools.UpdateData(data, "register_end_time", ref _registerEndTime);
            DatabaseTools.UpdateData(data, "open_time", ref _openTime);
            DatabaseTools.UpdateData(data, "start_time", ref _startTime);
            DatabaseTools.UpdateData(data, "end_time", ref _endTime);
        }

        /// <summary>
        /// Checks in priority order: already registered for this round; signed up for some other
        /// round; no signup data; otherwise the plain not-signed-up text.
        /// </summary>
        public string GetRoundState()
        {
            if (IsSignupCurRound)
            {
                return Utils.XLAT("id_registered");
            }
            if (ActivityManager.Instance.alliance1v1Data.IsSelfSignuped)
            {
                return Utils.XLAT("alliance_fight_signup_only_one");
            }
            if (!ActivityManager.Instance.alliance1v1Data.SignupData.IsDataAvailable)
            {
                return Utils.XLAT("id_unregistered");
            }
            return Utils.XLAT("alliance_fight_not_sign_up");
        }

        /// <summary>
        /// A non-R4 member who has not signed up gets empty text while the signup window is open.
        /// During the window, text is returned only when the player signed up for a different
        /// round. After it, the checks run in order: failed match, matching for this round,
        /// unregistered, then not signed up.
        /// </summary>
        public string GetRoundStateDescription()
        {
            if (!PlayerData.inst.isAllianceR4Member && IsInSignupState && !ActivityManager.Instance.alliance1v1Data.IsSelfSignuped)
            {
                return string.Empty;
            }
            if (IsInSignupState)
            {
                if (IsSignupCurRound)
                {
                }
                else
                {
                    if (ActivityManager.Instance.alliance1v1Data.IsSelfSignuped)
                    {
                        return Utils.XLAT("alliance_fight_signup_only_one");
                    }
                }
            }
            else
            {
                if (_isMatchFailed)
                {
                    return Utils.XLAT("alliance_fight_match_failed");
                }

                if (ActivityManager.Instance.alliance1v1Data.IsSelfMatching && IsSignupCurRound)
                {
                    return Utils.XLAT("alliance_fight_matching_now");
                }

                if (!ActivityManager.Instance.alliance1v1Data.SignupData.IsDataAvailable && IsInRegisterTime)
                {
                    return Utils.XLAT("id_unregistered");
                }
                
                return Utils.XLAT("alliance_fight_not_sign_up");
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Shows the tick both for the signed-up round and for a round whose match failed. Every
        /// other round gets the cross.
        /// </summary>
        public string GetRoundStateSpriteName()
        {
            if (IsSignupCurRound || _isMatchFailed)
            {
                return "green_tick";
            }
            else
            {
                return "red_cross";
            }
        }

        /// <summary>
        /// All four conditions must hold: no round signed up yet, server time inside the register
        /// window, and the R4 member flag set.
        /// </summary>
        public bool CanSignup
        {
            get
            {
                if (ActivityManager.Instance.alliance1v1Data.RoundId <= 0 && NetServerTime.inst.ServerTimestamp >= _registerStartTime && NetServerTime.inst.ServerTimestamp < _registerEndTime && PlayerData.inst.isAllianceR4Member)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsSignupCurRound
        {
            get
            {
                return ActivityManager.Instance.alliance1v1Data.RoundId == _round;
            }
        }

        /// <summary>
        /// Only checks the end time, so this is also true before registration opens.
        /// </summary>
        public bool IsInSignupState
        {
            get { return NetServerTime.inst.ServerTimestamp < _registerEndTime; }
        }

        /// <summary>
        /// A round with no cancel entry has a cooldown of 0, so this stays false.
        /// </summary>
        public bool IsInSignupCooldown
        {
            get
            {
                return ActivityManager.Instance.alliance1v1Data.SignupData.GetSignupCdTimeByRound(_round) > NetServerTime.inst.ServerTimestamp;
            }
        }

        public bool IsSignupEnd
        {
            get
            {
                return _state > (long) Alliance1v1ActivityData.RoundState.ROUND_SIGN_UP;
            }
        }

        /// <summary>
        /// Builds "date open~end". The date and the start come from open_time and the end comes
        /// from end_time, all formatted in UTC.
        /// </summary>
        public string GetPrepareTimeText()
        {
            string dateString = Utils.FormatTimeMMDDUTC(_openTime, "-");
            string beginTimeStr = Utils.FormatTimeToUTCTime(_openTime);
            string endTimeStr = Utils.FormatTimeToUTCTime(_endTime);
            return string.Format("{0} {1}~{2}", dateString, beginTimeStr, endTimeStr);
        }

        public string GetStartTimeText()
        {
            return Utils.FormatTimeMMDDHHMMSS(_startTime, "-");
        }

        /// <summary>
        /// Not clamped, so this turns negative once the register end time has passed.
        /// </summary>
        public long GetSignupLeftTime()
        {
            return _registerEndTime - NetServerTime.inst.ServerTimestamp;
        }

        /// <summary>
        /// Not clamped, so this turns negative after the round's end time.
        /// </summary>
        public long GetFightLeftTime()
        {
            return _endTime - NetServerTime.inst.ServerTimestamp;
        }
    }

    //活动的配置数据, 主要包含全局的时间数据,和每轮的配置数据
    public class ActivityConfigData
    {
        private long _state;
        private long _startTime;
        private long _endTime;
        private Dictionary<long, RoundData> _roundDataDict = new Dictionary<long, RoundData>();

        public long State
        {
            get { return _state; }
        }

        public bool IsOpen
        {
            // The activity counts as open only when the server state equals 1.
            get { return _state == 1; }
        }

        public long StartTime
        {
            get { return _startTime; }
        }

        public long EndTime
        {
            get { return _endTime; }
        }

        /// <summary>
        /// Builds a new list on every access, in dictionary enumeration order. It is not sorted by
        /// round here.
        /// </summary>
        public List<RoundData> RoundDataList
        {
            get
            {
                List<RoundData> list = new List<RoundData>();
                foreach (KeyValuePair<long, RoundData> pair in _roundDataDict)
                {
                    list.Add(pair.Value);
                }
                return list;
            }
        }

        /// <summary>
        /// Never returns null. An unknown round yields a new, unstored RoundData with round 0 and
        /// state 0 (ROUND_NOT_START), so changes to it are lost.
        /// </summary>
        public RoundData GetRoundDataByRound(long round)
        {
            if (_roundDataDict.ContainsKey(round))
            {
                return _roundDataDict[round];
            }
            return new RoundData();
        }

        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }

            DatabaseTools.UpdateData(data, "state", ref _state);
            DatabaseTools.UpdateData(data, "start_time", ref _startTime);
            DatabaseTools.UpdateData(data, "end_time", ref _endTime);

            // The rounds are rebuilt on every non-null call. A key that fails to parse maps to
            // round 0, and only the first round with a given number is kept.
            _roundDataDict.Clear();
            if (data.ContainsKey("rounds"))
            {
                Hashtable roundsHashTable = data["rounds"] as Hashtable;
                if (null != roundsHashTable)
                {
                    IEnumerator itemEnumerator = roundsHashTable.Keys.GetEnumerator();
                    while (itemEnumerator.MoveNext())
                    {
                        long round = 0;
                        long.TryParse(itemEnumerator.Current.ToString(), out round);
                        RoundData roundData = new RoundData();
                        roundData.Decode(roundsHashTable[itemEnumerator.Current.ToString()] as Hashtable);
                        // Set after Decode because RoundData.Decode never reads the round number.
                        roundData.Round = round;

                        if (!_roundDataDict.ContainsKey(round))
                        {
                            _roundDataDict.Add(round, roundData);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set from "match_ended". When true, IsSelfFightEnd is true whatever the round state is.
    /// </summary>
    private bool _isActivityStateEnd = false;
    private AllianceSignupData _signupData = new AllianceSignupData();
    private ActivityConfigData _configData = new ActivityConfigData();
    private MatchAllianceData _selfAllianceData = new MatchAllianceData();
    private MatchAllianceData _oppAllianceData = new MatchAllianceData();
    private StashData _tmpStashData = new StashData();
    private long _playerscore;
    /// <summary>
    /// A single reused buffer for localization parameters. GetActivityStageDescription clears and
    /// refills it before each lookup.
    /// </summary>
    private Dictionary<string, string> _keyParam = new Dictionary<string, string>();
    
    public AllianceSignupData SignupData
    {
        get { return _signupData; }
        set { _signupData = value; }
    }

    public ActivityConfigData ConfigData
    {
        get { return _configData; }
    }

    public MatchAllianceData SelfAllianceData
    {
        get { return _selfAllianceData;}
    }

    public MatchAllianceData OppAllianceData
    {
        get { return _oppAllianceData; }
    }

    public StashData TmpStashData
    {
        get { return _tmpStashData;}
    }

    /// <summary>
    /// The signed-up round number from the signup data. It is 0 until the server sends a positive
    /// round.
    /// </summary>
    public long RoundId
    {
        get { return _signupData.Round; }
    }

    /// <summary>
    /// Never null. When not signed up, this is an empty round with IsDataAvailable false.
    /// </summary>
    public RoundData SignupRoundData
    {
        get { return _configData.GetRoundDataByRound(RoundId); }
    }
    
    public bool IsSelfSignuped
    {
        get
        {
            if (RoundId > 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// True once signup data exists but the opponent has no positive alliance id yet.
    /// </summary>
    public bool IsSelfMatching
    {
        get
        {
            if (_signupData.IsDataAvailable && !_oppAllianceData.IsDataAvailable)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsSelfMatchSuccess
    {
        get
        {
            if (_oppAllianceData.IsDataAvailable)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsSelfFighting
    {
        get
        {
            // Because GetRoundDataByRound falls back to state 0, these state checks are false for
            // rounds with no config entry.
            return _configData.GetRoundDataByRound(RoundId).RoundState == RoundState.ROUND_START;
        }
    }

    public bool IsSelfFightEnd
    {
        get
        {
            return _configData.GetRoundDataByRound(RoundId).RoundState == RoundState.ROUND_END || _isActivityStateEnd;
        }
    }

    public bool IsInFightPrepare
    {
        get { return _configData.GetRoundDataByRound(RoundId).RoundState == RoundState.ROUND_PREPARE;}
    }

    /// <summary>
    /// Treated as empty when the config start time is not positive or the end time is not positive.
    /// </summary>
    public override bool IsEmpty()
    {
        return _configData.StartTime <= 0 || !(_configData.EndTime > 0);
    }

    public string RemainTimeDescription
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Compares the requested side with the player's own region. Example: with region "ARegion",
    /// GetMatchData(true) returns the self alliance and GetMatchData(false) the opponent. With any
    /// other region the two are reversed.
    /// </summary>
    public MatchAllianceData GetMatchData(bool isLeft)
    {
        if ((isLeft && _signupData.IsLeftArea) || (!isLeft && !_signupData.IsLeftArea))
        {
            return SelfAllianceData;
        }
        return OppAllianceData;
    }

    /// <summary>
    /// Blue is the left side, and red (below) is the right side.
    /// </summary>
    public bool IsAllianceBlue(long allianceId)
    {
        MatchAllianceData selau = GetMatchData(true);
        if (null != selau && selau.AllianceId == allianceId)
        {
            return true;
        }

        return false;
    }

    public bool IsAllianceRed(long allianceId)
    {
        MatchAllianceData selau = GetMatchData(false);
        if (null != selau && selau.AllianceId == allianceId)
        {
            return true;
        }
        return false;
    }

    public class StashData
    {
        private string _leaveMode;
        private long _leaveCooldownTime;
        private long _rewardNum;
        private long _teleportTimes;
        private long _enterAllianceId;

        /// <summary>
        /// -1 marks "not loaded yet". The first read caches the config value, but a negative config
        /// value is fetched again on every access.
        /// </summary>
        private long _cooldownConfigTime = -1;
        public string LeaveMode
        {
            get { return _leaveMode; }
        }

        public long LeaveCooldownTime
        {
            get { return _leaveCooldownTime; }
        }

        public long RewardNum
        {
            get { return _rewardNum;}
        }

        public long TeleportTimes
        {
            get { return _teleportTimes; }
            set { _teleportTimes = value;}
        }

        public long CooldownConfigTime
        {
            get
            {
                if (_cooldownConfigTime >= 0)
                {
                    return _cooldownConfigTime;
                }
                _cooldownConfigTime = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_1v1_leave_map_cd", 0);
                return _cooldownConfigTime;
            }
        }

        /// <summary>
        /// Reads the shared instance's stash data, not this object's fields. Only the "temp" leave
        /// mode has a cooldown, and the result turns negative once leave_cd has passed.
        /// </summary>
        public long CooldownLeftTime
        {
            get
            {
                StashData leaveData = ActivityManager.Instance.alliance1v1Data.TmpStashData;
                if (leaveData.LeaveMode == "temp")
                {
                    return leaveData.LeaveCooldownTime - NetServerTime.inst.ServerTimestamp;
                }
                return 0;
            }
        }

        /// <summary>
        /// An entry alliance id of 0 also counts as coming from the player's own alliance.
        /// </summary>
        public bool IsFromJoinedAlliance
        {
            get { return _enterAllianceId == PlayerData.inst.allianceId || _enterAllianceId == 0;}
        }

        /// <summary>
        /// True only in "temp" leave mode while the server time is still before leave_cd.
        /// </summary>
        public bool IsEnterCooldown
        {
            get
            {
                StashData leaveData = ActivityManager.Instance.alliance1v1Data.TmpStashData;
                if (leaveData.LeaveMode == "temp" && NetServerTime.inst.ServerTimestamp < leaveData.LeaveCooldownTime)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// "dont_reward_count" fills RewardNum and "migrate_times" fills TeleportTimes.
        /// </summary>
        public void Decode(Hashtable data)
        {
            if (null == data)
            {
                return;
            }
            DatabaseTools.UpdateData(data, "leave_mode", ref _leaveMode);
            DatabaseTools.UpdateData(data, "leave_cd", ref _leaveCooldownTime);
            DatabaseTools.UpdateData(data, "migrate_times", ref _teleportTimes);
            DatabaseTools.UpdateData(data, "dont_reward_count", ref _rewardNum);
            DatabaseTools.UpdateData(data, "alliance_id", ref _enterAllianceId);
        }
    }

    public long Playerscore
    {
        get
        {
            return _playerscore;
        }

        set
        {
            _playerscore = value;
        }
    }

    /// <summary>
    /// Each section is decoded only when its key is present, so a missing section keeps its earlier
    /// state. player_score is reset to 0 when absent, and match_ended is passed to UpdateData on
    /// every non-null call.
    /// </summary>
    public override void Decode(Hashtable source)
    {
        if (null == source)
        {
            return;
        }

        if (source.ContainsKey("self_game_info"))
        {
            _signupData.Decode(source["self_game_info"] as Hashtable);
        }
        if (source.ContainsKey("conf"))
        {
            _configData.Decode(source["conf"] as Hashtable);
        }
        if (source.ContainsKey("self_alliance"))
        {
            _selfAllianceData.Decode(source["self_alliance"] as Hashtable);
        }
        if (source.ContainsKey("opp_alliance"))
        {
            _oppAllianceData.Decode(source["opp_alliance"] as Hashtable);
        }
        if (source.ContainsKey("self_stash_info"))
        {
            _tmpStashData.Decode(source["self_stash_info"] as Hashtable);
        }

        if (source.ContainsKey("player_score"))
        {
            DatabaseTools.UpdateData(source, "player_score", ref _playerscore);
        }
        else
        {
            _playerscore = 0;
        }
        
        DatabaseTools.UpdateData(source, "match_ended", ref _isActivityStateEnd);
    }

    /// <summary>
    /// The default parameter is the time left until the activity ends. A finished fight returns
    /// stage 2. Once matched with a known round, the round state picks the countdown target:
    /// waiting counts to open_time, prepare to start_time, and start to the round end. Any other
    /// state falls through to stage 1 carrying the round end countdown, since the buffer was
    /// refilled first.
    /// </summary>
    public string GetActivityStageDescription()
    {
        _keyParam.Clear();
        _keyParam.Add("0", Utils.FormatTime(ConfigData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
        if (IsSelfFightEnd)
        {
            return ScriptLocalization.GetWithPara("alliance_fight_stage_2", _keyParam, true);
        }

        if (SignupRoundData.IsDataAvailable && ActivityManager.Instance.alliance1v1Data.IsSelfMatchSuccess)
        {
            _keyParam.Clear();
            _keyParam.Add("0", Utils.FormatTime(SignupRoundData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
            switch (SignupRoundData.RoundState)
            {
                case RoundState.ROUND_WAITING:
                    _keyParam.Clear();
                    _keyParam.Add("0", Utils.FormatTime(SignupRoundData.OpenTime - NetServerTime.inst.ServerTimestamp, true, false, true));
                    return ScriptLocalization.GetWithPara("alliance_fight_match_success", _keyParam, true);
                case RoundState.ROUND_PREPARE:
                    _keyParam.Clear();
                    _keyParam.Add("0", Utils.FormatTime(SignupRoundData.StartTime - NetServerTime.inst.ServerTimestamp, true, false, true));
                    return ScriptLocalization.GetWithPara("event_alliance_fight_area_open", _keyParam, true);
                case RoundState.ROUND_START:
                    return ScriptLocalization.GetWithPara("event_alliance_fight_will_end_in", _keyParam, true);
                case RoundState.ROUND_END:
                    return ScriptLocalization.GetWithPara("id_competition_finished", _keyParam, true);
            }
        }

        return ScriptLocalization.GetWithPara("alliance_fight_stage_1", _keyParam, true);
    }

    /// <summary>
    /// Only the prepare and start states have a countdown, to start_time and end_time respectively.
    /// Every other case returns 0.
    /// </summary>
    public long GetActivityStageLeftTime()
    {
        if (SignupRoundData.IsDataAvailable)
        {
            switch (SignupRoundData.RoundState)
            {
                case RoundState.ROUND_PREPARE:
                    return SignupRoundData.StartTime - NetServerTime.inst.ServerTimestamp;
                case RoundState.ROUND_START:
                    return SignupRoundData.EndTime - NetServerTime.inst.ServerTimestamp;
            }
        }
        return 0L;
    }

    /// <summary>
    /// Exposes the "match_ended" flag from the last outer Decode.
    /// </summary>
    public bool IsActivityStateEnd
    {
        get { return _isActivityStateEnd; }
    }
}
