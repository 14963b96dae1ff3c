/*
 * Runs a turn-based battle between two camps through a lazily created singleton. Setup or SetupPVP
 * fills the combatant dictionaries and the attack queue. Start hooks Process into the per-frame
 * update and schedules the first NextRound. Each step first settles the previous small round by
 * pruning the dead, and at the end of a full round rebuilds the queue by speed. It then picks the
 * next attacker and its targets, builds a SmallRound with precomputed results and hands it to the
 * replay service. Finish adds up heal and damage per camp and reports the result, either to
 * OnResultHandler or to the server, which then drives the result popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using DB;
using UI;

public class BattleManager
{
		/// <summary>
		/// Invoked with the new id only when ChangeTarget actually changes the target; Clear drops
		/// all subscribers.
		/// </summary>
		public System.Action<long> OnTargetChanged;
		private static BattleManager _instance;
	private long _skillId;
	private long _skillOwner;
	private long _targetId;
	/// <summary>
	/// Read through NeedToValidate when a moral-camp round is created. Every ChangeTarget call
	/// leaves it true, and CalculationResults resets it to false unless _nextRoundTargetChange is
	/// set.
	/// </summary>
	private bool _needToValidate;
	/// <summary>
	/// Set when the target changes after every living moral has already attacked this round, so
	/// CalculationResults keeps validation on into the next round.
	/// </summary>
	private bool _nextRoundTargetChange;
	private bool _gameOver;
	private long _groupId;
	/// <summary>
	/// Result codes stored in _isWin; the draw value is only assigned by RoundFinish when an arena
	/// battle hits its round cap.
	/// </summary>
	public const int BATTLE_RESULT_LOST = 0;
	public const int BATTLE_RESULT_WIN = 1;
	public const int BATTLE_RESULT_DRAW = 2;
	private bool _isFinish;
	private UnityEngine.Coroutine _coroutine;
	public System.Action<Hashtable> OnResultHandler;
	private bool _pause;
	private int _isWin;
	/// <summary>
	/// Tells Process to recompute Time.timeScale on its next frame.
	/// </summary>
	private bool _speedDirty;
	/// <summary>
	/// Only set by InitializePVP; AutoAttack treats a non-null list, or a positive _groupId, as a
	/// battle being set up.
	/// </summary>
	private List<long> _uids;
	private List<List<long>> _playerSkill;
	/// <summary>
	/// Every combatant keyed by PlayerId. Check removes dead ones from the alive, moral and evil
	/// maps but never from this one, so end-of-battle totals still include the dead.
	/// </summary>
	private Dictionary<long, RoundPlayer> _allCombatants = new Dictionary<long, RoundPlayer> ();
	private Dictionary<long, RoundPlayer> _aliveCombatants = new Dictionary<long, RoundPlayer> ();
	/// <summary>
	/// Living members of each camp; an empty camp is what IsBattleFinish reports as the end of the
	/// battle.
	/// </summary>
	private Dictionary<long, RoundPlayer> _morals = new Dictionary<long, RoundPlayer> ();
	private Dictionary<long, RoundPlayer> _evils = new Dictionary<long, RoundPlayer> ();
	/// <summary>
	/// Turn order of player ids. GetNextSmallRoundTrigger rotates it (dequeue, re-enqueue), and
	/// CalculationResults rebuilds it by speed after each full round.
	/// </summary>
	private Queue<long> _attackQueue = new Queue<long> ();
	/// <summary>
	/// Ids that have triggered a small round in the current full round; cleared together with the
	/// queue rebuild.
	/// </summary>
	private List<long> _attackFlags = new List<long> ();
	private RoundReplayService _replay = new RoundReplayService ();
	/// <summary>
	/// _roundGuid grows by one per small round and becomes its GUID, which NextRound uses to ignore
	/// stale calls. _roundIndex counts full rounds starting at 1.
	/// </summary>
	private int _roundGuid = 1;
	private int _roundIndex = 1;
	private RoundPlayerCreater _creater = new RoundPlayerCreater ();
	private SmallRoundResultCreater _resultCreater = new SmallRoundResultCreater ();
	private Hashtable _logDatas = new Hashtable ();
	/// <summary>
	/// A negative value means the base speed has not been read from config yet.
	/// </summary>
	private float _battleSpeed = -1f;
	private float _speedUp = 1f;

	public void SetFlag ()
	{
		// Clears only the finish flag; the rest of the battle state is left as is.
		_isFinish = false;
	}

	/// <summary>
	/// Lazily creates the single shared instance on first access.
	/// </summary>
	static public BattleManager Instance {
		get {
			if (_instance == null) {
				_instance = new BattleManager ();
			}
			return _instance;
		}
	}

	public bool TargetIsMultiple (RoundPlayer trigger)
	{
		// Looks at the opposing camp: an evil trigger counts morals, any other trigger counts
		// evils.
		if (trigger.PlayerCamp == RoundPlayer.Camp.Evil) {
			return _morals.Count > 1;
		}
		return _evils.Count > 1;
	}

	/// <summary>
	/// Automatic battle of all now
	/// </summary>
	public void AutoAttack ()
	{
		// Neither a monster group nor a PVP list is set up, so there is no battle to run.
		if (_groupId <= 0 && _uids == null) {
			return;
		}

		// Unhooks the frame update and pauses, so NextRound calls coming from replay callbacks
		// return at once while this loop resolves the rest of the battle synchronously.
		Oscillator.Instance.updateEvent -= Process;
		Pause ();
		if (_coroutine != null) {
			Utils.StopCoroutine (_coroutine);
			_coroutine = null;
		}

		// With needPlayer false, each round is stepped through AutoStep and its buffs are applied
		// straight away. The loop runs until RoundNextStep reports the battle over, by which point
		// BattleIsOver has already called Finish.
		bool result = RoundNextStep (false);
		Stopwatch sw = new Stopwatch ();
		sw.Reset ();
		sw.Start ();
		while (result) {
			result = RoundNextStep (false);
		}

		sw.Stop ();
	}

	public RoundPlayer GetMyPlayer ()
	{
		// Id 1 stands for the local player, matching the default owner in UserSkill.
		return GetPlayer (1);
	}

	public RoundPlayer GetPlayer (long playerId)
	{
		RoundPlayer player;
		// Leaves player null for an unknown id, so the caller gets null.
		_allCombatants.TryGetValue (playerId, out player);
		return player;
	}

	public void Pause ()
	{
		_pause = true;
	}

	public void Resume ()
	{
		_pause = false;
		// While paused, NextRound returns without acting, so a round that finished during the
		// pause never got its follow-up; this restarts the step.
		if (_replay.CurrentRound != null && _replay.CurrentRound.IsFinish) {
			NextRound ();
		}
	}

	public long TargetId { get { return _targetId; } }
	public RoundPlayer Trigger {
		get {
			if (_replay.CurrentRound != null) {
				return _replay.CurrentRound.Trigger;	
			}
			return null;
		}
	}

	/// <summary>
	/// Received a network packet
	/// </summary>
	/// <param name="packet">Packet.</param>
	public void SendPacket (DragonKnightPacket packet)
	{
		// Packets are ignored when no round is running. Hit and SpellHit notify the round, Finish
		// marks it only once, and all other packets go to the living combatant with the packet's
		// PlayerId. Dead or unknown ids are dropped.
		IRound round = _replay.CurrentRound;
		if (round != null) {
			switch (packet.Type) {
			case DragonKnightPacket.PacketType.Hit:
			case DragonKnightPacket.PacketType.SpellHit:
				round.UnderAttack ();
				break;
			case DragonKnightPacket.PacketType.Finish:
				if (!round.IsFinish) {
					round.MarkFinish ();
				}
				break;
			default:
				RoundPlayer player;
				_aliveCombatants.TryGetValue (packet.PlayerId, out player);
				if (player != null)
					player.Receive (packet);
				break;
			}
		}
	}

	/// <summary>
	/// Start a new command
	/// </summary>
	/// <param name="guid">push order id</param>
    public void NextRound(int guid = -1)
    {
        // Resume restarts stepping once the pause is lifted.
        if (_pause) {
			return;
		}

		//Old order, not need to re-execute
		if (guid > 0 && _replay.CurrentRound != null && _replay.CurrentRound.GUID != guid) {
			return;
		}

        RoundNextStep();
    }
    
    private bool RoundNextStep(bool needPlayer = true) {
        // BattleIsOver first settles the previous round, then the target is checked so a dead main
        // target is replaced before targets are chosen. Returns true while the battle continues,
        // even when no trigger could be found.
        if (!BattleIsOver()) {
			AutoCheckTarget ();
			IRound round = CreateSmallRound (needPlayer);
			if (round != null) {
                // Records the trigger as having acted this round; IsRoundFinish compares these
                // flags against the queue.
                if (!_attackFlags.Contains(round.Trigger.PlayerId)) {
                    _attackFlags.Add (round.Trigger.PlayerId);
                }
				//the trigger uses a skill
				if (round.Trigger.SkillId > 0) {
					// Stores the skill's heal and damage flags on the round for whoever plays it
					// back.
					DragonKnightTalentInfo talent = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo (round.Trigger.SkillId);
					round.SetData ("isHeal", talent.IsHeal ());
                    round.SetData("targetIsEnemy", talent.HasDamge());
                }
				_replay.AddRound (round);
                // Interactive battles play the round through Start; automatic ones resolve it at
                // once with AutoStep.
                if (needPlayer) {
                    _replay.Start();
                } else {
                    _replay.AutoStep();
                }
            }
            return true;
        }
		return false;
    }

	private bool BattleIsOver ()
	{
        // The order matters. The dead are pruned first so IsRoundFinish does not wait on them, and
        // CalculationResults can set _gameOver through RoundFinish, which is only checked after
        // camp emptiness. Either end path calls Finish.
        if (_replay.CurrentRound != null) {
            SmallRoundFinish(_replay.CurrentRound);
        }
        if (IsRoundFinish()) {
            CalculationResults();
        }
        if (IsBattleFinish()) {
			Finish ();
            return true;
        }

        if (_gameOver) {
            Finish();
            return true;
        }
		return false;
	}

	public void Shutdown ()
	{
		// Stops updates first, shuts down every combatant, then resets all battle state.
		Stop ();
		foreach (var player in _allCombatants) {
			player.Value.Shutdown ();
		}
		Clear ();
	}

	protected int IsWin {
		get {
			return _isWin;
		}
		set {
			_isWin = value;
		}
	}

	void Finish ()
	{
		// When the arena activity has ended, the game returns to city mode and shows the
		// season-over box. It then returns before Stop, result reporting or any popup.
		_isFinish = true;
		if (IsArenaBattle && !ActivityManager.Instance.dkArenaActivity.IsStart()) {
			GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;

			string title = I2.Loc.ScriptLocalization.Get("dragon_knight_pvp_arena_season_finish_title");
			string message = I2.Loc.ScriptLocalization.Get("dragon_knight_pvp_arena_season_finish_description");

			MessageBoxWith1Button.Parameter param = new MessageBoxWith1Button.Parameter();
			param.Content = message;
			param.Title = title;
			param.Okay = Utils.XLAT("id_okay");
			UIManager.inst.OpenPopup("MessageBoxWith1Button", param);
			return;
		}

		Stop ();
        // An empty evil camp is a win and an empty moral camp a loss; otherwise IsWin keeps
        // whatever RoundFinish set at the round cap (0 or 2).
        if (_evils.Count == 0) {
            IsWin = 1;
        } else if (_morals.Count == 0) {
            IsWin = 0;
        }

		var it = _allCombatants.GetEnumerator ();
		int myHeal = 0;
		int myHurt = 0;
		int evilHeal = 0;
		int evilHurt = 0;
        int win = IsWin;
        // _roundIndex starts at 1 and rises after each full round, so completed rounds are index
        // minus one. This is floored at 1: a battle ending in its first round gives 1 − 1 = 0,
        // reported as 1.
        int totalRound = _roundIndex - 1;
        if (totalRound == 0)
        {
            totalRound = 1;
        }

        // Sums each camp's TotalHeal and TotalHurt and shuts every combatant down. Below, each
        // side's damage is reported as the other camp's TotalHurt sum.
        while (it.MoveNext ()) {
			if (it.Current.Value.PlayerCamp == RoundPlayer.Camp.Moral) {
				myHeal += it.Current.Value.TotalHeal;
				myHurt += it.Current.Value.TotalHurt;
			} else {
				evilHeal += it.Current.Value.TotalHeal;
				evilHurt += it.Current.Value.TotalHurt;
			}
			it.Current.Value.Shutdown ();
		}

        // When a handler is set, the caller gets the summary table and nothing is sent to the
        // server and no popup opens.
        if (OnResultHandler != null) {
            Hashtable ht = new Hashtable();
            ht.Add("win", win);
            ht.Add("totalRound", totalRound);
            ht.Add("sourceHeal", myHeal);
            ht.Add("sourceDamage", evilHurt);
            ht.Add("targetHeal", evilHeal);
            ht.Add("targetDamage", myHurt);
            OnResultHandler(ht);
            return;
        }

		//Battle results
		var result = GetBattleResult ();

		if (DragonKnightSystem.Instance.IsReady) {
			DragonKnightSystem.Instance.Controller.BattleScene.Shutdown ();
			DragonKnightSystem.Instance.Controller.BattleHud.ShowBagAndItems();
			DragonKnightSystem.Instance.Controller.BattleHud.HideSpeedAndQuickBattle();
			// On success, the log is sent in the editor, PVP or arena battles open the comparison
			// popup, room progress is updated and the win or loss popups open. On failure, the log
			// is sent and the game returns to city mode.
			SendResult (win, result, _replay.GetNeedValidateData(), (bool requestResult, object data) => {
				if (requestResult) {
					if (UnityEngine.Application.isEditor) {
						SendLogData ();
					}
					if (!DragonKnightSystem.Instance.IsReady) {
						return;
					}
					bool isPvp = DragonKnightSystem.Instance.RoomManager.CurrentRoom.RoomType == "pvp";
					bool isArena = DragonKnightSystem.Instance.RoomManager.CurrentRoom.RoomType == "arena";
					if (isPvp || isArena) {
						// The opponent is taken as the first entry of the current room's player
						// list.
						long targetUid = DragonKnightSystem.Instance.RoomManager.CurrentRoom.AllPlayer[0];
						Hashtable postData = new Hashtable();
						postData["opp_uid"] = targetUid;
						MessageHub.inst.GetPortByAction("dragonKnight:getPvpCompareInfo").SendRequest(postData, (ret, orgData) =>
							{
								if (ret) {
									DragonKnightPVPResultPopup.Parameter resultParam = new DragonKnightPVPResultPopup.Parameter();
									resultParam.source =  DB.PlayerData.inst.userData;
									resultParam.sourceAlliance = DB.PlayerData.inst.allianceData;
									resultParam.sourceDK = DB.PlayerData.inst.dragonKnightData;
									resultParam.sourceEquipments = DB.DBManager.inst.GetInventory(BagType.DragonKnight).GetEquippedItemsByID(resultParam.source.uid);
									resultParam.sourceHeal = myHeal;
									resultParam.sourceDamage = evilHurt;
									resultParam.sourceTalent1 = DB.DBManager.inst.DB_DragonKnightTalent.GetTalentTreeTalentCount(1);
									resultParam.sourceTalent2 = DB.DBManager.inst.DB_DragonKnightTalent.GetTalentTreeTalentCount(2);
									resultParam.sourceTalent3 = DB.DBManager.inst.DB_DragonKnightTalent.GetTalentTreeTalentCount(3);

									resultParam.target = DB.DBManager.inst.DB_User.Get(targetUid);
									resultParam.targetAlliance = DB.DBManager.inst.DB_Alliance.Get(resultParam.target.allianceId);
									resultParam.targetDK = DB.DBManager.inst.DB_DragonKnight.Get(targetUid);
									resultParam.targetEquipments = DB.DBManager.inst.GetInventory(BagType.DragonKnight).GetEquippedItemsByID(resultParam.target.uid);
									resultParam.targetHeal = evilHeal;
									resultParam.targetDamage = myHurt;
									var datahash = orgData as Hashtable;
									// Opponent talent counts come from the response's "talent"
									// table under the keys "1", "2" and "3"; without it they keep
									// their defaults.
									if (datahash != null && datahash.ContainsKey("talent")) {
										var talentHash = datahash["talent"] as Hashtable;
										if (talentHash != null) {
											DatabaseTools.UpdateData(talentHash, "1", ref resultParam.targetTalent1);
											DatabaseTools.UpdateData(talentHash, "2", ref resultParam.targetTalent2);
											DatabaseTools.UpdateData(talentHash, "3", ref resultParam.targetTalent3);
										}
									}
									resultParam.win = win;
									resultParam.totalRounds = totalRound;
									var dkArena = DB.DBManager.inst.DB_DKArenaDB.GetCurrentData();
									var dkArenaOpp = DB.DBManager.inst.DB_DKArenaDB.GetDataById(targetUid);
									// Missing arena records fall back to a score of 0.
									resultParam.oldSocre = dkArena != null ? dkArena.oldSocre : 0;
									resultParam.score = dkArena != null ? dkArena.score : 0;
									resultParam.oppScore = dkArenaOpp != null ? dkArenaOpp.score : 0;
									if (isArena) {
										resultParam.isArena = true;
										resultParam.callback = () =>
										{
											ActivityManager.Instance.ContinueDKArean();
										};
										DragonKnightUtils.SaveArenaHistory(resultParam);
										UIManager.inst.OpenPopup("DragonKnight/DragonKnightArenaResultPopup", resultParam);
									} else {
										UIManager.inst.OpenPopup("DragonKnight/DragonKnightPVPResultPopup", resultParam);
									}
								}
							}, true);
					}
					if (!IsArenaBattle) {
						DragonKnightSystem.Instance.Controller.BattleHud.MyHUD.Reset();
					}
				
					// Outside the arena, a win clears the room's monsters and completes its event.
					// A loss completes it with !isPvp.
					if (IsWin > 0) {
						//Victory
						if (!IsArenaBattle) {
							DragonKnightSystem.Instance.RoomManager.CurrentRoom.ClearAllMonster();
							DragonKnightSystem.Instance.RoomManager.CurrentRoomEventCompelted(false);
						}
					} else if (IsWin == 0 && !IsArenaBattle) {
						DragonKnightSystem.Instance.RoomManager.CurrentRoomEventCompelted(!isPvp);
					}

					//Success
					if (!IsArenaBattle) {
						if (IsWin == 1) {
						
							// Boss fights first play NPC dialog 3 on a win or 4 on a loss, and
							// open the popup from the dialog's callback.
							if (DragonKnightSystem.Instance.IsBoss) {
								DragonKnightSystem.Instance.TriggerNPCDialog(3, () =>
								{
									OpenBattleVictoryPopup(data);
								});

							} else {
								OpenBattleVictoryPopup(data);
							}
						} else if (IsWin == 0) {
							if (DragonKnightSystem.Instance.IsBoss) {
								DragonKnightSystem.Instance.TriggerNPCDialog(4, () =>
								{
									UIManager.inst.OpenPopup("Tuitu/DungeonLevelPassPopup",  new DungeonLevelPassPopup.Parameter() {IsWin = false});
								});
								
							} else {
								UIManager.inst.OpenPopup("Tuitu/DungeonLevelPassPopup",  new DungeonLevelPassPopup.Parameter() {IsWin = false});
							}
						}
				
						// Rewards from the server response are added only outside arena battles.
						Hashtable ht = data as Hashtable;
						if (ht != null && ht.ContainsKey("rewards")) {
							Hashtable rewards = ht ["rewards"] as Hashtable;
							DragonKnightSystem.Instance.AddRewards(rewards);
						}
					}
				} else {
					SendLogData ();
					GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
				}
			});
		}
	}

	private void OpenBattleVictoryPopup(object data)
	{
		// Expects the server response table to hold "xp"; an unparsable value leaves xp at 0.
		// Rewards stay null when absent.
		Hashtable ht = data as Hashtable;
		long xp = 0;
		long.TryParse(ht["xp"].ToString(), out xp);
		Hashtable rewards = null;
		if (ht["rewards"] != null)
		{
			rewards = ht["rewards"] as Hashtable;
		}
		UIManager.inst.OpenPopup("TuiTu/DungeonBattleVictoryPopup", new DungeonBattleVictoryPopup.Parameter() 
			                           {result = IsWin == 1, xp = xp, rewards = rewards});
	}

	Hashtable GetBattleResult ()
	{
		Hashtable ht = null;
		// Reports the local player's remaining hp and mp plus the completed round count, only
		// after a win.
		if (IsWin == 1) {
			ht = new Hashtable ();
			var role = GetMyPlayer ();
			if (role != null) {
				ht.Add ("hp", role.Health);
				ht.Add ("mp", role.Mana);
			}
			ht.Add ("total_round", _roundIndex - 1);
			return ht;
		}

		return null;
	}

	RoundPlayer GetAlivePlayer ()
	{
		// Returns the first living combatant in dictionary enumeration order, or null when none
		// remain.
		if (_aliveCombatants.Count > 0) {
			var it = _aliveCombatants.Values.GetEnumerator ();
			while (it.MoveNext ()) {
				return it.Current;
			}
		}
		return null;
	}

	public bool IsArenaBattle {
		get {
			// Reads the current room's type on every access, so it depends on the room manager
			// having a current room.
			return DragonKnightSystem.Instance.RoomManager.CurrentRoom.RoomType == "arena";
		}
	}

    private void SendResult (int isWin, Hashtable result = null, Hashtable roundSeq = null, System.Action<bool, object> callback = null)
    {
        Hashtable param = new Hashtable();
		// Arena battles report to a separate port; result and op_seq are added only when
		// non-empty.
		string port = "dragonKnight:battle2";
		if (IsArenaBattle) {
			port = "dragonKnight:arenaBattle";
		}
        param.Add("is_win", isWin);
        if (result != null && result.Count > 0) {
            param.Add("result", result);
        }
        if (roundSeq != null && roundSeq.Count > 0) {
            param.Add("op_seq", roundSeq);
        }
        param.Add("uid", PlayerData.inst.uid);
        RequestManager.inst.SendRequest(port, param, callback, true);
    }

    public bool IsFinish {
        get { return _isFinish; }
    }

	void Clear ()
	{
		// Resets per-battle state, but keeps _battleSpeed and _speedUp, so the configured speed
		// and multiplier carry into the next battle.
		_logDatas = new Hashtable ();
        _isFinish = false;
		_isWin = 0;
        _groupId = 0;
        _uids = null;
        _playerSkill = null;
        _gameOver = false;
		_roundIndex = 1;
		_roundGuid = 1;
		_targetId = 0;
		_skillId = 0;
		_skillOwner = 0;
		_replay.Clear ();
		_allCombatants.Clear ();
		_aliveCombatants.Clear ();
		_evils.Clear ();
		_morals.Clear ();
		_pause = false;
        _attackQueue.Clear();
        _attackFlags.Clear();
		OnTargetChanged = null;
	}

	public void AddMoral (RoundPlayer unit)
	{
		// Registers the unit in three maps; adding an existing id again replaces the earlier unit.
		_allCombatants [unit.PlayerId] = unit;
		_aliveCombatants [unit.PlayerId] = unit;
		_morals [unit.PlayerId] = unit;
	}

	public void AddEvil (RoundPlayer unit)
	{
		_allCombatants [unit.PlayerId] = unit;
		_aliveCombatants [unit.PlayerId] = unit;
		_evils [unit.PlayerId] = unit;
	}

	/// <summary>
	/// Sets up a battle for a monster group and starts the battle scene
	/// </summary>
	/// <param name="groupId">Monster group id.</param>
	public void Setup (long groupId)
	{
        // Builds combatants for the monster group, then starts the scene with both camps.
        Initialize(groupId);
		DragonKnightSystem.Instance.Controller.BattleScene.Startup (_morals, _evils);
	}

	public void SetupPVP(List<long> uids, List<List<long>> playerSkill, bool setupScene = true)
	{
		// With setupScene false, the battle state is built without starting the scene.
		InitializePVP(uids, playerSkill);
		if (setupScene)
		{
			DragonKnightSystem.Instance.Controller.BattleScene.Startup(_morals, _evils); 
		}
	}

	protected float BattleSpeed {
		get {
			// Loaded once from config, defaulting to 1.4.
			if (_battleSpeed < 0) {
				_battleSpeed = (float)ConfigManager.inst.DB_GameConfig.GetDoubleValue ("dungeon_attack_speed", 1.4f);
			}
			return _battleSpeed;
		}
	}

	public void SetSpeedUp (float speedUp)
	{
		// Effective speed is BattleSpeed × speedUp, applied on the next Process frame. For
		// example, 1.4 × 2 gives a timeScale of 2.8.
		_speedUp = speedUp;
		_speedDirty = true;
	}

	public void Start ()
	{
		// Marks the speed as dirty so the first frame applies the current multiplier.
		SetSpeedUp (_speedUp);

		// Removing before adding keeps Process from being subscribed twice when Start is called
		// again.
		Oscillator.Instance.updateEvent -= Process;
		Oscillator.Instance.updateEvent += Process;
		foreach (var v in _allCombatants.Values) {
			v.StateMacine.SetState ("guard_idle");
		}

		AutoCheckTarget ();
		// The first round begins after a two-second delay. The handle is cleared before NextRound
		// so Stop and AutoAttack do not cancel a finished coroutine.
		_coroutine = Utils.ExecuteInSecs (2f, () => {
			_coroutine = null;
			NextRound ();
		});
	}

	//Battle update frame by frame
	void Process (double time)
	{
		// Runs every frame: it applies pending speed changes, ticks every combatant, dead ones
		// included, and then advances the replay.
		if (_speedDirty) {
			UnityEngine.Time.timeScale = BattleSpeed * _speedUp;
			_speedDirty = false;
		}
		if (_allCombatants.Count > 0) {
			var it = _allCombatants.GetEnumerator ();
			while (it.MoveNext ()) {
				it.Current.Value.OnProcess ();
			}
			_replay.Process ();
		}
	}

	/// <summary>
	/// Stop battle
	/// </summary>
	public void Stop ()
	{
		// Restores normal time scale, unhooks the update when the oscillator still exists, and
		// cancels a pending first-round start.
		UnityEngine.Time.timeScale = 1;
		if (Oscillator.IsAvailable) {
			Oscillator.Instance.updateEvent -= Process;
		}
		if (_coroutine != null) {
			Utils.StopCoroutine (_coroutine);
			_coroutine = null;
		}
	}

	public void UserSkill (long skillId, long playerId = 1)
	{
		// Queues a skill for one player; CreateSmallRound clears it once that player triggers a
		// round with it.
		_skillId = skillId;
		_skillOwner = playerId;
	}

	public void ChangeTarget (long playerId)
	{
		// Subscribers are only told about an actual change of id.
		if (_targetId != playerId) {
			_targetId = playerId;
			if (OnTargetChanged != null) {
				OnTargetChanged (_targetId);
			}
		}
        // Whichever branch runs, _needToValidate ends up true. If all morals have already attacked
        // this round, the change also has to survive the reset in CalculationResults.
        if (IsMoralAttackFinish()) {
            _nextRoundTargetChange = true;
        } else {
            _needToValidate = false;
        }
		_needToValidate = true;
	}
	//Create an action command
	private IRound CreateSmallRound (bool needPlayer = true)
	{
		// The round is published to _resultCreater first so result creation and logging can see
		// it. The steps then run in order: pick the trigger (which may run AutoAction), pick
		// targets, compute results, then assign the GUID by post-increment.
		var round = new SmallRound ();
        _resultCreater.currentRound = round;
		//Find all the attacker who can end, location, skills, buffer status
		var trigger = GetNextSmallRoundTrigger (needPlayer);
		if (trigger == null) {
			//findless
			return null;
		}

		round.SkillId = trigger.SkillId;
		round.Trigger = trigger;
		round.Targets = GetNextSmallRoundTargets (trigger);
		round.GUID = _roundGuid++;
		round.RoundID = _roundIndex;
        round.Results = _resultCreater.CreateSmallRoundResults(trigger, round.Targets);

        // Automatic mode has no replay to do this, so the trigger's state is reset and each
        // result's buffs are applied to its target here.
        if (!needPlayer) {
			trigger.ResetRoundPlayerState ();
            for (int i = 0; i < round.Results.Count; i++) {
                RoundResult result = round.Results[i];
                if (result.Buffs != null && result.Buffs.Count > 0) {
                    result.Target.AddBuffs(result.Buffs);
                }
            }
        }

        if (trigger.PlayerCamp == RoundPlayer.Camp.Moral) {
            // A moral-camp round needs validation when the target changed or a skill is used;
            // rounds from other camps keep the round's default.
            round.IsNeedToValidate = NeedToValidate || round.SkillId > 0;
        }
        round.MainTargetId = _targetId;
        // Consumes the pending skill once its owner has triggered with it.
        if (round.SkillId > 0 && round.Trigger.PlayerId == _skillOwner) {
			_skillOwner = 0;
			_skillId = 0;
        }
        return round;
    }

	/// <summary>
	/// finds the next player to attack
	/// </summary>
	/// <returns>player.</returns>
	RoundPlayer GetNextSmallRoundTrigger (bool needPlayer = true)
	{
		long playerId = 0;
        // Dead ids at the head are dequeued and dropped; the first living one goes back to the
        // tail. For example, queue [3,1,2] with 3 dead picks 1 and leaves [2,1].
        playerId = _attackQueue.Dequeue();
        while (!_aliveCombatants.ContainsKey(playerId))
        {
            playerId = _attackQueue.Dequeue();
        }
        _attackQueue.Enqueue(playerId);
		//judge whether this player has the skills
		long skillId = 0;
		if (_skillOwner == playerId) {
			skillId = _skillId;
		}

		RoundPlayer player = _aliveCombatants[playerId];
		// If the chosen player cannot attack, it tries at most queue-length more players, rotating
		// each one to the back. Only the skill owner gets the pending skill.
		int tries = _attackQueue.Count;
		while (!player.CanAttack (skillId) && tries-- > 0) {
			playerId = _attackQueue.Dequeue ();
			_attackQueue.Enqueue (playerId);
			player = _aliveCombatants [playerId];
			skillId = 0;
			if (_skillOwner == playerId) {
				skillId = _skillId;
			}
		}

		// Returns null when the last candidate still cannot attack, which makes CreateSmallRound
		// create no round.
		if (!player.CanAttack (skillId)) {
			return null;
		}

        player.SkillId = skillId;
        // Evil triggers always act on their own, and so does every trigger in automatic mode;
        // SkillId has to be set before AutoAction runs.
        if (!needPlayer || player.PlayerCamp == RoundPlayer.Camp.Evil)
        {
            player.AutoAction(); //Must be executed at the end,Because the skill was completed when execution
        }
        return player;
	}

	List<RoundPlayer> GetNextSmallRoundTargets (RoundPlayer trigger)
	{
		// Self skills target the trigger alone, or the first member of its own camp. Single
		// attacks, which include every skill-less attack, hit the first moral for evils or the
		// main target for morals. Other skills hit the whole opposing camp.
		List<RoundPlayer> targets = new List<RoundPlayer> ();
		bool isMyself = IsMyself (trigger);//whether it's self-skill
		bool isSingleAttack = IsSingleAttack (trigger);//whether it's single attack
		bool isEvilAttack = false;
        Dictionary<long, RoundPlayer> tmp = _evils;
        if (_evils.ContainsKey(trigger.PlayerId)) {
			isEvilAttack = true;
		}
		//if is my-self skill
		if (isMyself) {
			if (isSingleAttack) {
				targets.Add (trigger);
				return targets;
			}
			if (isEvilAttack) {
				tmp = _evils;
			} else {
				tmp = _morals;
			}
			var it = tmp.Keys.GetEnumerator ();
			while (it.MoveNext ()) {
				targets.Add (tmp [it.Current]);
				break;
			}
		} else if (isSingleAttack) {//one to one  or one to all
			if (isEvilAttack) {
				var it = _morals.Keys.GetEnumerator ();
				while (it.MoveNext ()) {
					targets.Add (_morals [it.Current]);
					break;
				}
			} else {
					// Relies on AutoCheckTarget having left _targetId pointing at a living evil.
					targets.Add (_evils [_targetId]);
			}
		} else {
			if (isEvilAttack) {
				tmp = _morals;
			} else {
				tmp = _evils;
			}
			targets = FindTargets (tmp, isEvilAttack);
		}

		return targets;
	}

    private bool NeedToValidate {
        get { return _needToValidate; }
    }

	/// <summary>
	/// Collects the whole camp. For moral attackers, the current target is swapped to the front, so
	/// [A,B,C] with target C gives [C,B,A]. If the target is gone, the first member becomes the new
	/// target.
	/// </summary>
	private List<RoundPlayer> FindTargets (Dictionary<long, RoundPlayer> tmp, bool isEvilAttack = false)
	{
		List<RoundPlayer> targets = new List<RoundPlayer> ();
		RoundPlayer target = null;
		var it = tmp.Keys.GetEnumerator ();
		while (it.MoveNext ()) {
			if (_targetId == it.Current) {
				target = tmp [it.Current];
			}
			targets.Add (tmp [it.Current]);
		}

        if (!isEvilAttack) {
            if (target == null)
            {
                // Current target is dead, chose the first one as current target
                if (targets.Count > 0)
                {
                    target = targets[0];
                    ChangeTarget(target.PlayerId);
                }
            }
            else
            {//Current target move to top
                int targetIdx = targets.IndexOf(target);
                if (targetIdx > 0)
                {
                    RoundPlayer swap = targets[0];
                    targets[0] = target;
                    targets[targetIdx] = swap;
                }
            }
        }
		return targets;
	}

	//Is the self-skill
	bool IsMyself (RoundPlayer trigger)
	{
		// Without a skill, the attack is never a self skill.
		if (trigger.SkillId > 0) {
			var talent = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo (trigger.SkillId);
			return talent.IsMyself ();
		}
		return false;
	}
	//whether it's single attack
	bool IsSingleAttack(RoundPlayer trigger)
	{
        // An attack without a skill counts as a single-target attack.
        if (trigger.SkillId > 0)
            {
            var talent = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo (trigger.SkillId);
            return talent.IsSingleAttack();
		}
		return true;
	}

	private void SmallRoundFinish (IRound smallRound)
	{
		// Only the round's trigger and targets are checked, so only combatants that took part can
		// be pruned here.
		RoundPlayer trigger = smallRound.Trigger;
		List<RoundPlayer> targets = smallRound.Targets;
		List<RoundResult> results = smallRound.Results;

		//Check the dead
		Check (trigger);
		for (int i = 0; i < targets.Count; ++i) {
			Check (targets [i]);
		}
	}

	/// <summary>
	/// Target changed to next one
	/// </summary>
	private void AutoCheckTarget ()
	{
		// Keeps the target while it is a living evil. Otherwise it tries the next id, then the
		// lowest living id. For example, target 5 dead with 6 alive picks 6; with only {9,7} left
		// it picks 7.
		List<RoundPlayer> targets = new List<RoundPlayer> ();
		RoundPlayer target = null;
		Dictionary<long, RoundPlayer> tmp = _evils;
		if (tmp.ContainsKey (_targetId)) {
			return;
		}

		long nextId = _targetId + 1;
		if (tmp.ContainsKey (nextId)) {
			ChangeTarget (nextId);
			return;
		}

		var it = tmp.Keys.GetEnumerator ();
		while (it.MoveNext ()) {
			targets.Add (tmp [it.Current]);
		}

		targets.Sort (CompareByPlayerId);
		if (targets.Count > 0) {
			ChangeTarget (targets [0].PlayerId);
		}
	}

	/// <summary>
	/// Compare the specified a and b by player id.
	/// </summary>
	/// <param name="a">The first player.</param>
	/// <param name="b">The second player.</param>
	private int CompareByPlayerId (RoundPlayer a, RoundPlayer b)
	{
		// Orders players by ascending id, so AutoCheckTarget's fallback picks the lowest id.
		return a.PlayerId.CompareTo (b.PlayerId);
	}

	private void Check (RoundPlayer player)
	{
		// Health at or below zero removes the player from the alive map and from its camp.
		if (player.Health <= 0) {
			_aliveCombatants.Remove (player.PlayerId);
			if (_evils.ContainsKey (player.PlayerId)) {
				_evils.Remove (player.PlayerId);
			}
			if (_morals.ContainsKey (player.PlayerId)) {
				_morals.Remove (player.PlayerId);
			}
		}
	}

    private void Initialize(long groupId) {
		// Clears the previous battle before building the new one.
		Clear ();
        _groupId = groupId;
		List<RoundPlayer> tmp = _creater.CreateData(groupId);
        SetUpPlayers(tmp);
    }

	private void InitializePVP(List<long> uids, List<List<long>> playerSkill)
	{
		Clear();
		// Kept so AutoAttack can tell a PVP battle is set up.
		_uids = uids;
		_playerSkill = playerSkill;
		List<RoundPlayer> tmp = _creater.CreateData(uids, playerSkill);
		SetUpPlayers(tmp);
	}

	private void SetUpPlayers (List<RoundPlayer> tmp)
	{
		// The initial turn order is the creator's list order; speed ordering only applies from the
		// second round on.
		_attackQueue.Clear ();
		for (int i = 0; i < tmp.Count; ++i) {
			_attackQueue.Enqueue (tmp [i].PlayerId);
			// RoundPlayerEvil instances join the evil camp and every other player joins the moral
			// camp.
			if (tmp [i] is RoundPlayerEvil) {
				AddEvil (tmp [i]);
			} else {
				AddMoral (tmp [i]);
			}
		}
		
		// Records every combatant's starting stats under "init_attribute".
		SetPlayerLog ("init_attribute");
	}

	/// <summary>
	/// Compare the specified a and b by speed, then by player id.
	/// </summary>
	/// <param name="a">The first player.</param>
	/// <param name="b">The second player.</param>
	private int Compare (RoundPlayer a, RoundPlayer b)
	{
		// Faster players come first, and ties go to the lower id. Speeds 12 (id 3), 10 (id 1) and
		// 10 (id 2) sort as 3, 1, 2.
		if (a.Speed > b.Speed) {
			return -1;
		} else if (a.Speed == b.Speed) {
			return a.PlayerId.CompareTo (b.PlayerId);
		} else {
			return 1;
		}
	}

	/// <summary>
	/// judge whether round is finish, every player attacks once
	/// </summary>
	/// <returns>The round is finish</returns>
    private bool IsRoundFinish()
    {
        // Reports false before anyone has acted. Once a camp is empty it reports true at once, so
        // the end-of-round bookkeeping still runs.
        if (_attackQueue.Count == 0 || _attackFlags.Count == 0) {
            return false;
        }
        if (IsBattleFinish()) {
            return true;
        }
        bool finish = true;
        foreach (long playerId in _attackQueue)
        {
            // Dead ids still in the queue are not waited for.
            if (!_attackFlags.Contains(playerId) && _aliveCombatants.ContainsKey(playerId)) {
                finish = false;
                break;
            }
        }
        return finish;
    }

	///<summary>
	///Display the final result of the round of battle
	///</summary>
	private void CalculationResults ()
	{
        // Clears validation unless a target change came in after all morals had attacked, then
        // consumes that flag.
        if (!_nextRoundTargetChange) {
            _needToValidate = false;
        }
        _nextRoundTargetChange = false;
		//order players by their' speed
		List<RoundPlayer> tmpPlayers = new List<RoundPlayer> ();
		var it = _aliveCombatants.Values.GetEnumerator ();
		while (it.MoveNext ()) {
			// Each living player's RoundFinish runs before the new order is built.
			it.Current.RoundFinish ();
			tmpPlayers.Add (it.Current);
		}

		tmpPlayers.Sort (Compare);
        // The queue now holds only living players, sorted by speed, with all flags cleared.
        _attackQueue.Clear();
		_attackFlags.Clear();
        for (int i = 0; i < tmpPlayers.Count; i++) {
            _attackQueue.Enqueue(tmpPlayers[i].PlayerId);
        }
        RoundFinish ();
    }

    private bool IsMoralAttackFinish() {
        // Returns true when every living moral has its flag; an empty moral camp also counts as
        // finished.
        bool finish = true;
        var it = _morals.Keys.GetEnumerator();
        while (it.MoveNext()) {
            if (!_attackFlags.Contains(it.Current)) {
                finish = false;
                break;
            }
        }
        return finish;
    }

	private void RoundFinish ()
	{
		// Arena battles use their own cap key. With a cap of 30, finishing round 30 raises the
		// index to 31, which exceeds it and ends the battle. When the key is missing there is no
		// cap.
		_roundIndex++;
		string key = "dungeon_monster_max_round";

		if (IsArenaBattle) {
			key = "dk_arena_max_round";
		}
		
		var maxRound = ConfigManager.inst.DB_GameConfig.GetData(key);
		if (maxRound != null && _roundIndex > maxRound.ValueInt) {
			// Arena battles end in a draw at the cap; other battles count it as a loss.
			_gameOver = true;                 
			if (IsArenaBattle) {
				// Max round, draw
				IsWin = 2;
			} else {
				IsWin = 0;
			}
		}
	}

    private bool IsBattleFinish() {
        // The battle is over as soon as either camp has no living member.
        if (_evils.Count == 0 || _morals.Count == 0) {
            return true;
        }
        return false;
    }

    #region Log Operate
    public void SetPlayerLog(string key = "", long playId = 0)
    {
        // With a key, the snapshot is stored once under that key. Without one, the stats are
        // merged into the current round's entry for playId without overwriting keys already there.
        var playerInfo = GetPlayerInfo(playId);
        if (!string.IsNullOrEmpty(key)) {
            AddLogData(key, GetPlayerInfo(playId));
        } else {
            int roundId = 0;
            // Prefers the replay's current round id and falls back to the round being created; 0
            // when neither exists.
            if (_resultCreater.currentRound != null) {
                roundId = _resultCreater.currentRound.RoundID;
            }
            if (_replay.CurrentRound != null) {
                roundId = _replay.CurrentRound.RoundID;
            }
            Hashtable data = GetSmallRoundData(roundId, playId);
            foreach (var info in playerInfo.Keys)
            {
                if (!data.ContainsKey(info)) {
                    data.Add(info, playerInfo[info]);
                }
            }
        }
    }

    public void AddRoundLogData(IRound round, Hashtable resultData)
    {
        // A single target is logged under the trigger's id; several targets are logged under
        // "trigger_target" keys.
        if (round.Targets.Count == 1) {
            Hashtable data = GetSmallRoundData(round.RoundID, round.Trigger.PlayerId);
            var it = resultData.Keys.GetEnumerator();
            
            while (it.MoveNext()) {
                if (data.ContainsKey(it.Current)) {
                } else {
                    data.Add(it.Current, resultData[it.Current]);
                }
            }
        } else {
            for (int i = 0; i < round.Targets.Count; i++) {
                Hashtable data = GetSmallRoundData(round.RoundID, round.Trigger.PlayerId, round.Targets[i].PlayerId);
                var it = resultData.Keys.GetEnumerator();
                
                while (it.MoveNext()) {
                    // For each target, copying stops at the first key the entry already holds.
                    if (data.ContainsKey(it.Current)) {
                        break;
                    } else {
                        data.Add(it.Current, resultData[it.Current]);
                    }
                }
            }
        }
    }

    private void AddLogData(string key, Hashtable data)
    {
        // The first value stored under a key is kept, and later calls with the same key are
        // ignored.
        if (!_logDatas.ContainsKey(key)) {
            _logDatas.Add(key, data);
        }
    }

    private void SendLogData()
    {
        RequestManager.inst.SendLoader("dragonKnight:battleLog", Utils.Hash("uid", PlayerData.inst.uid, "log", _logDatas), null, false, false);
    }

    /// <summary>
    /// Creates the nested tables on demand: "op_seq", then the round id, then the player key. For
    /// example, trigger 1 with target 5 gives key "1_5", and no target gives "1".
    /// </summary>
    private Hashtable GetSmallRoundData(int roundId, long playId, long targetId = 0)
    {
        Hashtable roundArr = null;
        if (_logDatas.ContainsKey("op_seq")) {
            roundArr = _logDatas["op_seq"] as Hashtable;
        } else {
            roundArr = new Hashtable();
            _logDatas.Add("op_seq", roundArr);
        }
        Hashtable roundHt = null;
        if (roundArr.ContainsKey(roundId)) {
            roundHt = roundArr[roundId] as Hashtable;
        } else {
            roundHt = new Hashtable();
            roundArr.Add(roundId, roundHt);
        }
        Hashtable playHt = null;
        string key = playId + "";
        if (targetId > 0) {
            key = playId + "_" + targetId;
        }
        if (roundHt.ContainsKey(key)) {
            playHt = roundHt[key] as Hashtable;
        } else {
            playHt = new Hashtable();
            roundHt.Add(key, playHt);
        }
        return playHt;
    }

    private Hashtable GetPlayerInfo(long playId = 0)
    {
        // The result is keyed by combatant id, with one stats table per entry; playId 0 includes
        // every combatant, dead or alive.
        var it = _allCombatants.GetEnumerator();
        Hashtable result = new Hashtable();
        while (it.MoveNext()) {
            if (playId != 0) {//Log for a single person playId = 0
                if (it.Current.Value.PlayerId != playId) {
                    continue;
                }
            }
            Hashtable ht = new Hashtable();
            ht.Add("hp", it.Current.Value.Health);
            ht.Add("mp", it.Current.Value.Mana);
            ht.Add("attack", it.Current.Value.Damge);
            ht.Add("defens", it.Current.Value.Defense);
            ht.Add("magic", it.Current.Value.MagicDamge);

            ht.Add("strong", it.Current.Value.Strong);
            ht.Add("aromor", it.Current.Value.Aromor);
            ht.Add("intelligent", it.Current.Value.Intelligent);
            ht.Add("constitution", it.Current.Value.Constitution);

            ht.Add("fireDamge", it.Current.Value.FireDamge);
            ht.Add("waterDamge", it.Current.Value.WaterDamge);
            ht.Add("natureDamge", it.Current.Value.NatureDamge);

            ht.Add("rebund", it.Current.Value.Rebund);
            ht.Add("speed", it.Current.Value.Speed);

            ht.Add("skills", it.Current.Value.GetAllSkills());

            result.Add(it.Current.Key, ht);
        }
        return result;
    }
    #endregion

	/// <summary>
	/// Dragon knight level up
	/// </summary>
	public void TriggerDragonLevelUp()
	{
		// Clears the level-up flag before queueing the popup, so each level-up opens it only once.
		var dragonKnightData = PlayerData.inst.dragonKnightData;
		if (dragonKnightData != null && dragonKnightData.IsLevelUp) {
			dragonKnightData.IsLevelUp = false;
			var param = new DragonKnightLevelUpPopup.Parameter();
			param.dragonKnightData = dragonKnightData;
			UIManager.inst.priorityPopupQueue.OpenPopup("DragonKnight/DragonKnightLevelUpPopup", param, 0);
		}
	}
}
