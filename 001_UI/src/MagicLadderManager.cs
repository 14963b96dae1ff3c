/*
 * A lazily created singleton holds client state for the magic energy ladder: a paused or closed
 * flag, a manual-claim flag, a rob counter, cached attack troops, rob and revenge resource data,
 * and the last decoded battle report. Initialize hooks OnActionPushed to the
 * "magic_energy_ladder_action" port, and Dispose unhooks it and clears the troop cache, resource
 * data and counter. Read-only properties fetch limits from game config and season times from
 * ActivityManager, comparing the times with server time on each read. DecodeBattleLog must run
 * before OpenWarReport, because OpenWarReport writes into the parameter object that
 * DecodeBattleLog creates.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

public class MagicLadderManager
{
	private static MagicLadderManager _instance; // singleton instance
	public string LAST_VIEWED_SUCCESS_LOG_TIME_KEY = "last_viewed_success_time";
	public string LAST_VIEWED_FAILED_LOG_TIME_KEY = "last_viewed_failed_time";
	public string REFRESH_RIVALS_NO_TARGET = "refresh_rivals_failed";
	public string LAST_REFRESH_TIME_KEY = "last_refresh_time";

	private bool _isClosePushed; // 记录当前window是否被关闭（实际上是Destroyed，永久性的）
	
	private bool _claimResourceByHand = false; // 玩家是否手动领取资源
	private int _robSuccessTime = 0; // 记录玩家成功抢夺敌人资源的次数

	private Hashtable _battleResult; // 战争报告
	private Hashtable _attackCachedTroops; // 进攻时带的部队
	private MagicLadderWarReportPopup.Parameter _reportParam;

	/// <summary>
	/// Neither field is assigned in this class; Dispose sets both back to null.
	/// </summary>
	public ResourceCupData robResourceData;
	public ResourceCupData revengeResourceData;

	public MagicLadderManager()
	{
	}

	/// <summary>
	/// Created on first read; nothing here resets _instance, so Dispose keeps the same object,
	/// ready for another Initialize.
	/// </summary>
	public static MagicLadderManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MagicLadderManager();
			}
			return _instance;
		}
	}

	public void Initialize()
	{
		// The handler added here is removed by Dispose, so the two calls should come in pairs.
		MessageHub.inst.GetPortByAction("magic_energy_ladder_action").AddEvent(OnActionPushed);
	}

	public void Dispose()
	{
		// Dispose leaves _battleResult, _reportParam and _claimResourceByHand untouched, so their
		// values survive into the next Initialize.
		_isClosePushed = false;
		MessageHub.inst.GetPortByAction("magic_energy_ladder_action").RemoveEvent(OnActionPushed);

		_attackCachedTroops = null;
		robResourceData = null;
		revengeResourceData = null;
		_robSuccessTime = 0;
	}

	private void OnClosePushed(object obj)
	{
		_isClosePushed = true;
	}

	private void OnResumePushed(object obj)
	{
		_isClosePushed = false;
	}

	/// <summary>
	/// Only the "action" entry matters: "pause" or "destroy" sets the flag, "resume", "start" or
	/// "show" clears it, and any other value or a missing key leaves it unchanged.
	/// </summary>
	private void OnActionPushed(object data)
	{
		if (data != null)
		{
			var da = data as Hashtable;
			if (da.ContainsKey ("action")) {
				string op = da ["action"].ToString ();

				if (op == "pause" || op == "destroy") {
					_isClosePushed = true;
				} else if (op == "resume" || op == "start" || op == "show") {
					_isClosePushed = false;
				}
			}
		}
	}

	public event System.Action ViewFailedLogEvent;

	/// <summary>
	/// The null check skips the call when no handler is subscribed.
	/// </summary>
	public void FireFailedLogViewdEvent()
	{
		if (ViewFailedLogEvent != null)
		{
			ViewFailedLogEvent();
		}
	}

	public bool IsClosePushed
	{
		get { return _isClosePushed; }
		set { _isClosePushed = value; }
	}

	/// <summary>
	/// The check is inclusive: with a configured limit of 10, a stronghold at level 10 passes.
	/// </summary>
	public bool IsStrongLevelSatisfied
	{
		get
		{
			return PlayerData.inst.CityData.mStronghold.mLevel >= StrongHoldLevelLimit;
		}
	}

	/// <summary>
	/// This and the following config properties read the config on each access, so a changed config
	/// value takes effect at once.
	/// </summary>
	public int StrongHoldLevelLimit
	{
		get
		{
			return Utils.GameConfigIntValue("magic_energy_ladder_fortress_limit");
		}
	}

	public int RefreshEnemyCount
	{
		get
		{
			return Utils.GameConfigIntValue("magic_energy_ladder_refresh_rival_times_max"); 
		}
	}

	public int CDSecondPerGold
	{
		get
		{
			return Utils.GameConfigIntValue("magic_energy_ladder_clear_revenge_cd_per_gold");
		}
	}

	public int ResetRefreshRivalTimes
	{
		get
		{
			return Utils.GameConfigIntValue("magic_energy_ladder_refresh_rival_victory_times_min");
		}
	}

	public int CupRecoverPeriod
	{
		get
		{
			return Utils.GameConfigIntValue("magic_energy_ladder_score_recover_period");
		}
	}

	/// <summary>
	/// Both bounds are inclusive, so a server timestamp equal to StartTime or EndTime counts as
	/// open.
	/// </summary>
	public bool IsSeasonOpened
	{
		get
		{
			return NetServerTime.inst.ServerTimestamp >= StartTime && NetServerTime.inst.ServerTimestamp <= EndTime;
		}
	}

	public bool IsNotJoinedSeason
	{
		get
		{
			return ActivityManager.Instance.magicLadderData.NotJoinedSeason;
		}
	}

	public long StartTime
	{
		get
		{
			return ActivityManager.Instance.magicLadderData.StartTime;
		}
	}

	public long EndTime
	{
		get
		{
			return ActivityManager.Instance.magicLadderData.EndTime;
		}
	}

	public long ShowTime
	{
		get
		{
			return ActivityManager.Instance.magicLadderData.ShowTime;
		}
	}

	/// <summary>
	/// This differs from IsSeasonOpened only in starting at ShowTime: with ShowTime 100, StartTime
	/// 200, EndTime 500 and server time 150, the season is set up but not open.
	/// </summary>
	public bool IsSeasonSetup
	{
		get
		{
			return NetServerTime.inst.ServerTimestamp >= ShowTime && NetServerTime.inst.ServerTimestamp <= EndTime;
		}
	}

	public bool ClaimResourceByHand
	{
		get
		{
			return _claimResourceByHand;
		}
		set
		{
			_claimResourceByHand = value;
		}
	}

	public int RobSuccessTime
	{
		get
		{
			return _robSuccessTime;
		}
		set
		{
			_robSuccessTime = value;
		}
	}

	public Hashtable BattleResult
	{
		get
		{
			return _battleResult;
		}
	}

	public Hashtable AttackCachedTroops
	{
		get
		{
			return _attackCachedTroops;
		}
		set
		{
			_attackCachedTroops = value;
		}
	}

	public MagicLadderWarReportPopup.Parameter ReportParam
	{
		get
		{
			return _reportParam;
		}
	}

	// 获得上一赛季的段位信息
	public MagicEnergyLadderInfo GetYestodayLadderInfo()
	{
		// The loop returns the first entry, in the order GetDatasByRevese yields them, whose
		// minCupCount is at most last season's cup count. If the entries come as 300, 100, 0 and
		// the count is 150, the 100 entry is returned. The result is null when the list is empty
		// or no entry qualifies.
		MagicEnergyLadderInfo info = null;
		// 获得上一赛季的奖杯数量
		long yestoayCoins = ActivityManager.Instance.magicLadderData.LastCupCount;

		var ladderInfos = ConfigManager.inst.DB_MagicEnergyLadder.GetDatasByRevese();
		for (int i = 0; i < ladderInfos.Count; i++)
		{
			if (yestoayCoins >= ladderInfos[i].minCupCount)
			{
				info = ladderInfos[i];
				break;
			}
		}
		
		return info;
	}

	// 段位升级界面
	public void OpenGradingLevelUpPopup()
	{
		// The popup opens only when a record for the current player exists and has IsLevelUp set;
		// otherwise nothing happens.
		var magicLadderData = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
		if (magicLadderData != null)
		{
			if (magicLadderData.IsLevelUp)
			{
				UI.UIManager.inst.OpenPopup("MagicLadder/MagicLadderLevelUpPopup", null);
			}
		}
	}
	
	// 战争报告中，解析战斗数据
	public void DecodeBattleLog(Hashtable battleLog, MagicLadderWarReportPopup.ReportType reportType)
	{
		// A null log leaves the previous _battleResult and _reportParam in place.
		if (battleLog != null)
		{
			if (_battleResult != null)
			{
				_battleResult = null;
			}

			// A fresh parameter on each call means fields whose keys are missing from this log
			// keep their defaults instead of the last report's values.
			_reportParam = new MagicLadderWarReportPopup.Parameter();

			// The same Hashtable is stored, not a copy, so later changes to battleLog show through
			// BattleResult.
			_battleResult = battleLog;

			if (_battleResult.ContainsKey ("start_troops") && _battleResult ["start_troops"] != null)
			{
				_reportParam.troops = _battleResult ["start_troops"] as Hashtable;
			}

			if (_battleResult.ContainsKey ("rival_name") && _battleResult ["rival_name"] != null) 
			{
				_reportParam.rivalName = _battleResult ["rival_name"].ToString ();
			}

			if (_battleResult.ContainsKey ("rival_rank") && _battleResult ["rival_rank"] != null) 
			{
				_reportParam.rivalRank = Utils.TryParseLong (_battleResult, "rival_rank", 0);
			}

			// bool.TryParse accepts only "True" or "False" in any case; a value such as "1" fails
			// the parse and leaves winWar false.
			if (_battleResult.ContainsKey("win") && _battleResult["win"] != null)
			{
				// 我方是否赢得胜利
				bool.TryParse(_battleResult["win"].ToString(), out _reportParam.winWar);
			}

			// 映射战报
			if (_battleResult.ContainsKey ("detail") && _battleResult ["detail"] != null)
			{
				_reportParam.mailData = _battleResult ["detail"] as Hashtable;
			}
			_reportParam.isFightMonster = false;
			_reportParam._reportType = reportType;
		}
	}

	public void OpenWarReport(bool fromViewLog)
	{
		// The flag is written into the shared parameter object and passed to the popup along with
		// it.
		_reportParam.fromViewLog = fromViewLog;

		UI.UIManager.inst.OpenPopup("MagicLadder/MagicLadderWarReportPopup", _reportParam);
	}

	// 解析魔能天梯日志
	public void DecodeLogDatas(Hashtable source, MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData data)
	{
		// A null source, or any missing or null key, leaves the matching field of data as it was.
		if (source != null)
		{
			// 战报ID
			if (source.ContainsKey("report_id") && source["report_id"] != null)
			{
				data.reportID = Utils.TryParseLong(source, "report_id", 0);
			}

			// 复仇冷却时间
			if (source.ContainsKey("revenge_cd_time") && source["revenge_cd_time"] != null)
			{
				data.revengeCD = Utils.TryParseLong(source, "revenge_cd_time", 0);
			}

			// 复仇成功、失败
			if (source.ContainsKey("revenged") && source["revenged"] != null)
			{
				long revengedValue = Utils.TryParseLong(source, "revenged", 0);
				// Only a value of exactly 1 counts as success; 0, 2 or an unparsable value give
				// false.
				data.revengeSuccess = (revengedValue == 1) ? true : false;
			}

			// 日志记录时间
			if (source.ContainsKey ("ctime") && source ["ctime"] != null) 
			{
				data.logTime = Utils.TryParseLong (source, "ctime", 0);
			}

			// 获得资源信息
			if (source.ContainsKey("gain_info") && source["gain_info"] != null)
			{
				var battleInfo = source["gain_info"] as Hashtable;
				if (battleInfo != null)
				{
					// A new dictionary for each call keeps gains from one log out of another, and
					// it lets DecodeLogResources use Add without meeting a duplicate key.
					data.gainRes = new Dictionary<string, long>();
					DecodeLogResources(battleInfo, ref data.gainRes, ref data.cupCount);
				}
			}

			// loss_info is read after gain_info and writes the same cupCount, so a score in
			// loss_info replaces the gained score.
			var lossInfo = source["loss_info"] as Hashtable;
			// No ContainsKey check is needed here: a Hashtable indexer gives null for a missing
			// key, and so does the as cast for a non-Hashtable value.
			if (lossInfo != null)
			{
				data.loseRes = new Dictionary<string, long>();
				DecodeLogResources(lossInfo, ref data.loseRes, ref data.cupCount);
			}

			// 敌方信息
			if (source.ContainsKey("rival_info") && source["rival_info"] != null)
			{
				// A rival_info value that is not a Hashtable is skipped without error.
				var rivlInfo = source["rival_info"] as Hashtable;
				if (rivlInfo != null)
				{
					// 敌方ID
					if (rivlInfo.ContainsKey("uid") && rivlInfo["uid"] != null)
					{
						data.uid = Utils.TryParseLong(rivlInfo, "uid", 0);
					}

					if (rivlInfo.ContainsKey("portrait") && rivlInfo["portrait"] != null)
					{
						data.portrait = Utils.TryParseLong(rivlInfo, "portrait", 0);
					}

					if (rivlInfo.ContainsKey("name") && rivlInfo["name"] != null)
					{
						data.name = rivlInfo["name"].ToString();
					}
					
					if (rivlInfo.ContainsKey("icon") && rivlInfo["icon"] != null)
					{
						data.icon = rivlInfo["icon"].ToString();
					}

					// 敌方积分
					if (rivlInfo.ContainsKey("score") && rivlInfo["score"] != null)
					{
						data.rivalScore = Utils.TryParseLong(rivlInfo, "score", 0);
					}

					if (rivlInfo.ContainsKey("city_level") && rivlInfo["city_level"] != null)
					{
						data.strongHoldLevel = Utils.TryParseLong(rivlInfo, "city_level", 0);
					}

					if (rivlInfo.ContainsKey("rank") && rivlInfo["rank"] != null)
					{
						data.grading = Utils.TryParseLong(rivlInfo, "rank", 0);
					}

					if (rivlInfo.ContainsKey("troop_capacity") && rivlInfo["troop_capacity"] != null)
					{
						data.troopsCount = Utils.TryParseLong(rivlInfo, "troop_capacity", 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// The score key, when present, overwrites cupCount, while food, wood, ore and silver are added
	/// and any other resource key is ignored. For example,
	/// {"score":12,"resources":{"food":500,"gold":3}} gives cupCount 12 and the resources
	/// {food:500}.
	/// </summary>
	public void DecodeLogResources(Hashtable source, ref Dictionary<string, long> resources, ref long cupCount)
	{
		if (source.ContainsKey ("score"))
		{
			cupCount = Utils.TryParseLong (source, "score", 0);
		}

		if (source.ContainsKey("resources"))
		{
			var rescources = source["resources"] as Hashtable;
			if (rescources != null)
			{
				if (rescources.ContainsKey("food"))
				{
					resources.Add("food", Utils.TryParseLong(rescources, "food", 0));
				}

				if (rescources.ContainsKey("wood"))
				{
					resources.Add("wood", Utils.TryParseLong(rescources, "wood", 0));
				}

				if (rescources.ContainsKey("ore"))
				{
					resources.Add("ore", Utils.TryParseLong(rescources, "ore", 0));
				}

				if (rescources.ContainsKey("silver"))
				{
					resources.Add("silver", Utils.TryParseLong(rescources, "silver", 0));
				}
			}
		}
	}

	/// <summary>
	/// All four resource entries are queued even when their count is zero, before CollectResource
	/// runs; the cup animation plays only for a positive cup count. The parameter order is food,
	/// wood, silver, ore.
	/// </summary>
	public void ShowCollectResourceAnimation(int foodCount, int woodCount, int silverCount, int oreCount, int cupCount)
	{
		ResRewardsInfo.Data food = new ResRewardsInfo.Data();
		food.count = foodCount;
		food.rt = ResRewardsInfo.ResType.Food;
		RewardsCollectionAnimator.Instance.Ress.Add(food);

		ResRewardsInfo.Data wood = new ResRewardsInfo.Data();
		wood.count = woodCount;
		wood.rt = ResRewardsInfo.ResType.Wood;
		RewardsCollectionAnimator.Instance.Ress.Add(wood);

		ResRewardsInfo.Data silver = new ResRewardsInfo.Data();
		silver.count = silverCount;
		silver.rt = ResRewardsInfo.ResType.Silver;
		RewardsCollectionAnimator.Instance.Ress.Add(silver);
					
		ResRewardsInfo.Data ore = new ResRewardsInfo.Data();
		ore.count = oreCount;
		ore.rt = ResRewardsInfo.ResType.Ore;
		RewardsCollectionAnimator.Instance.Ress.Add(ore);
		
		RewardsCollectionAnimator.Instance.CollectResource(false);
		
		if (cupCount > 0)
		{
			RewardsCollectionAnimator.Instance.CollectMagicLadderCup(cupCount, false);
		}
	}
}


/// <summary>
/// A plain holder for four resource amounts and a cup count; MagicLadderManager keeps one for
/// robbing and one for revenge.
/// </summary>
public class ResourceCupData
{
	public int food;
	public int wood;
	public int silver;
	public int ore;
	public int cup;

	public ResourceCupData()
	{
	}
}
