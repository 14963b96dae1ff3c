/*
 * Main screen for a seasonal ladder mode. On open it reads the player's ladder record from the
 * local DB and subscribes to a one-second tick, DB changes, a manager event and several server
 * message ports. It then branches on season state: not opened only renders; opened but not joined
 * prompts a defensive troop setup; joined may show a welcome popup and request rivals, then asks
 * for user data and the battle summary. Server replies and pushes come back into UpdateUI, which
 * rebuilds every panel from _magicLadderData and MagicLadderManager flags and switches between two
 * pages. The tick keeps the countdown and refresh red point live and closes screens at season end.
 * OnClose undoes the subscriptions, disposes pages and effects, and stops the pending delayed
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UI;
using I2.Loc;
using DB;

/// <summary>
/// OnOpen and OnClose bracket all subscriptions, so every handler added in AddEventHandler has a
/// matching removal in RemoveEventHandler.
/// </summary>
public class MagicLadderMainDlg : UI.Dialog
{
	//魔能天梯状态，进行中/未开始
	public UILabel _seasonState;
	//赛季未开始Page
	public SeasonNotOpenedPage _seasonNotOpenedPage;
	//赛季已开始Page
	public SeasonInProgressPage _seasonOpenedPage;

	/// <summary>
	/// Header widgets for portrait, name, cup count and grading, filled by RefreshPlayerInfo and
	/// RefreshGradingInfo.
	/// </summary>
	public UITexture _playerImage;
	public UILabel _playerName;
	public UILabel _cupCount;
	public UITexture _cupIcon;
	public UILabel _gradingName;
	public UITexture _gradingImage;
    //当前赛季宝箱状态
	public UILabel _chestState;
	/// <summary>
	/// Defended troop count plus rob and defend totals and win rates, written by RefreshTroopsInfo
	/// and RefreshBattleInfo.
	/// </summary>
	public UILabel _troopsCount;
    public UILabel _robTimes;
	public UILabel _robRate;
    public UILabel _defendTimes;
	public UILabel _defendRate;
	/// <summary>
	/// Badge with the number of battle log entries newer than the last viewed time; hidden on open
	/// and when the manager raises ViewFailedLogEvent.
	/// </summary>
	public UILabel _redPointCount;

	public UIButton _battleLogBtn;
	public UIButton _setTroopsBtn;

	/// <summary>
	/// The BoxCollider on _chestObj gates chest clicks and is switched by RefreshChestState and
	/// ShowGrayChest.
	/// </summary>
	public GameObject _chestObj;
	public GameObject _chestVFX;
	public UITexture _chestIcon;

	/// <summary>
	/// Player's ladder record, loaded on open, reloaded in RefreshChestState and replaced by
	/// OnMagicDataChanged; it can be null, which RefreshChestState and RefreshRobRedPoint handle.
	/// </summary>
	private DB.MagicLadderData _magicLadderData;
    /// <summary>
    /// Red point on the rival refresh control, recomputed every second by RefreshRobRedPoint.
    /// </summary>
    public GameObject _refreshRedPoint;
	/// <summary>
	/// Config row for the record's current grading, looked up in RefreshGradingInfo.
	/// </summary>
	private MagicEnergyLadderInfo _magicLadderInfo;
	/// <summary>
	/// Instantiated grading effect owned by this dialog; destroyed before a replacement is built
	/// and again in ClearData.
	/// </summary>
	private GameObject _gradingVfx;
	//结算中，对方出战禁止挑战
	private const int ERRNO_MAGIC_ENERGY_LADDER_RIVAL_IS_IN_BATTLE = 4700101;
	//未加入赛季，无法查看排行榜和出战
	private const int ERRNO_MAGIC_ENERGY_LADDER_REPORT_NOT_JOIN_SEASON = 4700081;

	/// <summary>
	/// Handle of the five-second delayed user data request, stopped in OnClose so it does not fire
	/// after the dialog closes.
	/// </summary>
	private Coroutine _delayRequestCoroutine;

	public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
        // Loaded before AddEventHandler and the first redraw so both see the record; the result is
        // null when no record exists.
        _magicLadderData = DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        // The unread log badge stays hidden until OnGetLogCallback counts new entries.
        _redPointCount.gameObject.SetActive(false);
        AddEventHandler();
		BuilderFactory.Instance.HandyBuild (_cupIcon, "Texture/MagicLadder/magic_energy_ladder_cup", null);

		if(MagicLadderManager.Instance.IsSeasonOpened)
		{
			if(MagicLadderManager.Instance.IsNotJoinedSeason)
			{
				// Not joined yet: prompt for defensive troops and render the zeroed view; this
				// branch sends no data requests.
				OpenSetTroopsDialog ();
				UpdateUI();
			}
			else
			{
				// Time stored when rivals were last refreshed or troops were last set.
				int mainDlgLastOpenTime = PlayerPrefsEx.GetIntByUid (MagicLadderManager.Instance.LAST_REFRESH_TIME_KEY);
				// True when the stored time lies after StartTime and at or before EndTime.
				// Example: StartTime 1000, EndTime 2000, stored 1500 gives true; a stored 0 gives
				// false.
				bool inLastSeason = (mainDlgLastOpenTime > MagicLadderManager.Instance.StartTime) && (mainDlgLastOpenTime <= MagicLadderManager.Instance.EndTime);
				// Joined but with no rivals and no refresh inside this season window: show the
				// welcome popup, clear the no-target flag and request rivals;
				// OnRefreshRivalCallback records the outcome.
				if(_magicLadderData != null && _magicLadderData.RivalList.Count <= 0 && inLastSeason == false)
				{
					ArrangeDefendTroopsPopup.Parameter parameter = new ArrangeDefendTroopsPopup.Parameter();
					parameter.type = ArrangeDefendTroopsPopup.PopupShowType.WELCOME;
					UI.UIManager.inst.OpenPopup("MagicLadder/ArrangeDefendTroopsPopup", parameter);
					PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 0);
					MessageHub.inst.GetPortByAction ("magicEnergyLadder:refreshRivals").SendRequest(null);
				}
				// Runs for every joined player, whether or not the welcome popup was shown.
				SendRequests ();
			}
		}
		else
		{
			// Season not opened: render the countdown and the not-opened page from local state
			// only.
			UpdateUI();
		}
	}

	public override void OnClose(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		// Handlers are removed before the pages are disposed, so later replies and ticks no longer
		// redraw this dialog.
		RemoveEventHandler();
		ClearData();
		if(_delayRequestCoroutine != null)
		{
			Utils.StopCoroutine(_delayRequestCoroutine);
			_delayRequestCoroutine = null;
		}
		// Resets the per-user "ClaimOrRob" preference and saves it on every close.
		PlayerPrefsEx.SetIntByUid ("ClaimOrRob", 0);
		PlayerPrefsEx.Save ();
	}

    #region ADD/REMOVE EVENT

    /// <summary>
    /// Covers the second tick, local DB changes, the manager's log-viewed event, six server ports,
    /// the request manager's no-popup error event and getBattleLogEvent.
    /// </summary>
    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecondUpdate;
        DBManager.inst.DB_MagicLadder.onDataChanged += OnMagicDataChanged;
        MagicLadderManager.Instance.ViewFailedLogEvent += OnFailedLogViewedHandler;
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:getUserData").AddEvent (OnGetUserDataCallback);
		MessageHub.inst.GetPortByAction ("magic_energy_ladder_defend").AddEvent (OnDefendLosePushed);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:receiveDailyReward").AddEvent (OnClaimDailyRewardCallback);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:setDefendDetails").AddEvent (SetTroopsCallback);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:getActivityInfo").AddEvent (OnGetActivityDataBack);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:refreshRivals").AddEvent (OnRefreshRivalCallback);
        RequestManager.inst.WithOutPopupEvent += OnServerExeptionHandler;
        // getBattleLogEvent is raised by the battle summary reply inside SendRequests.
        getBattleLogEvent += OnGetLogCallback;
    }

    private void RemoveEventHandler()
    {
        Oscillator.Instance.secondEvent -= OnSecondUpdate;
        DBManager.inst.DB_MagicLadder.onDataChanged -= OnMagicDataChanged;
        MagicLadderManager.Instance.ViewFailedLogEvent -= OnFailedLogViewedHandler;
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:getUserData").RemoveEvent (OnGetUserDataCallback);
		MessageHub.inst.GetPortByAction ("magic_energy_ladder_defend").RemoveEvent (OnDefendLosePushed);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:receiveDailyReward").RemoveEvent (OnClaimDailyRewardCallback);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:setDefendDetails").RemoveEvent (SetTroopsCallback);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:getActivityInfo").RemoveEvent (OnGetActivityDataBack);
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:refreshRivals").RemoveEvent (OnRefreshRivalCallback);
        RequestManager.inst.WithOutPopupEvent -= OnServerExeptionHandler;
        getBattleLogEvent -= OnGetLogCallback;
    }

	/// <summary>
	/// Receives server errors reported without a popup; only the two ladder error codes are acted
	/// on, and others are ignored here.
	/// </summary>
	private void OnServerExeptionHandler(long errorNum)
    {        
        if(errorNum == ERRNO_MAGIC_ENERGY_LADDER_RIVAL_IS_IN_BATTLE)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_lock_fail"));
			// Rival busy: toast, then re-request user data after five seconds; the handle is kept
			// so OnClose can stop it.
			_delayRequestCoroutine = Utils.ExecuteInSecs(5f, () => { MessageHub.inst.GetPortByAction("magicEnergyLadder:getUserData").SendRequest(null); });
        }
        else if(errorNum == ERRNO_MAGIC_ENERGY_LADDER_REPORT_NOT_JOIN_SEASON)
        {
            // Re-checks that the season is open and the player has not joined before prompting
            // troop setup.
            if(MagicLadderManager.Instance.IsSeasonOpened && MagicLadderManager.Instance.IsNotJoinedSeason)
            {
                OpenSetTroopsDialog();
                UpdateUI();
			}
        }        
    }

    #endregion
    
    
    #region EVENT HANDLER

    private void OnFailedLogViewedHandler()
    {
        _redPointCount.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// DB change events can carry any player's record; only the local uid's record replaces
    /// _magicLadderData and triggers a redraw.
    /// </summary>
    private void OnMagicDataChanged(MagicLadderData obj)
    {
        if (obj.UID == PlayerData.inst.uid)
        {
            _magicLadderData = obj;
            UpdateUI();
        }
    }

    /// <summary>
    /// Redraws only when the reply is non-null.
    /// </summary>
    private void OnGetUserDataCallback(object data)
    {
        if(data != null)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// After defence details are saved, chain a getActivityInfo request; OnGetActivityDataBack
    /// decodes it and redraws.
    /// </summary>
    private void SetTroopsCallback(object data)
    {
        if (data != null)
        {
			MessageHub.inst.GetPortByAction ("magicEnergyLadder:getActivityInfo").SendRequest (null);
        }
    }

	private void OnGetActivityDataBack(object data)
	{
		if (data != null) 
		{
			// Decodes into ActivityManager's shared ladder data before the redraw, so state read
			// through the managers is current.
			ActivityManager.Instance.magicLadderData.Decode (data as Hashtable);
			UpdateUI ();
		}
	}

	/// <summary>
	/// rival_count of 0, or a missing or unparsable value (the default is 0), sets the no-target
	/// flag to 1. Any other count clears the flag and zeroes RobSuccessTime. Either way the refresh
	/// time is stored.
	/// </summary>
	private void OnRefreshRivalCallback(object obj)
	{
		Hashtable hashTable = obj as Hashtable;
		long rivalCount = 0;
		if(hashTable != null && hashTable.ContainsKey("rival_count"))
		{
			rivalCount = Utils.TryParseLong(hashTable, "rival_count", 0);
		}

		if(rivalCount == 0)
		{
			PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 1);
		}
		else
		{
			PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 0);
			if(MagicLadderManager.Instance.RobSuccessTime != 0)
			{
				MagicLadderManager.Instance.RobSuccessTime = 0;
			}
		}
		// This is the time OnOpen compares with the season window.
		PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.LAST_REFRESH_TIME_KEY, NetServerTime.inst.ServerTimestamp);
		PlayerPrefsEx.Save();
	}

    /// <summary>
    /// Called once per tick of the Oscillator second event.
    /// </summary>
    private void OnSecondUpdate(int time)
    {
        RefreshSeasonState();
        RefreshRobRedPoint();
        
        // On the tick whose server time equals StartTime, re-fetch user data so the view picks up
        // the newly started season.
        if (NetServerTime.inst.ServerTimestamp - MagicLadderManager.Instance.StartTime == 0)
        {
			MessageHub.inst.GetPortByAction ("magicEnergyLadder:getUserData").SendRequest (null);
        }

        // At or after EndTime, close all popups and the current dialog.
        if (NetServerTime.inst.ServerTimestamp >= MagicLadderManager.Instance.EndTime)
        {
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
        }
    }
    #endregion
    
    #region UPDATE UI
    
    /// <summary>
    /// 全局刷新界面
    /// </summary>
    private void UpdateUI()
    {
        // Order matters only for shared state: RefreshChestState rereads _magicLadderData from the
        // DB, so the later steps use that copy.
        RefreshPlayerInfo();
        RefreshGradingInfo();
        RefreshChestState();
        RefreshTroopsInfo();
        RefreshBattleInfo();
        RefreshSeasonState();
        SwitchPage();
    }

	/// <summary>
	/// 弹出调整防守阵型面板
	/// </summary>
	private void OpenSetTroopsDialog()
	{
		ArrangeDefendTroopsPopup.Parameter parameter = new ArrangeDefendTroopsPopup.Parameter ();
		// OnSetTroopsComplete runs when the popup finishes; it stores the refresh time and redraws
		// the troop count. TRIGGER_GUIDE differs from the WELCOME type used in OnOpen.
		parameter.SetTroopsHandler = OnSetTroopsComplete;
		parameter.type  = ArrangeDefendTroopsPopup.PopupShowType.TRIGGER_GUIDE;
		UI.UIManager.inst.OpenPopup ("MagicLadder/ArrangeDefendTroopsPopup", parameter);
	}

    /// <summary>
    /// 刷新高方玩家信息
    /// </summary>
    private void RefreshPlayerInfo()
    {
        // With an alliance the name gets its tag in brackets. Example: tag ABC and name Bob give
        // "[ABC]Bob"; without an alliance only the name is shown.
        string acronym = string.Empty;

		CustomIconLoader.Instance.requestCustomIcon(_playerImage, PlayerData.inst.userData.PortraitIconPath, PlayerData.inst.userData.Icon);
        AllianceData me = DBManager.inst.DB_Alliance.Get(PlayerData.inst.allianceId);
        if (me != null)
        {
            acronym = string.Format("[{0}]", me.allianceAcronym);
        }
        _playerName.text = acronym + PlayerData.inst.userData.userName;

		// Cups show "0" unless the player has joined an open season; otherwise the record's
		// LadderCup is shown.
		if(!MagicLadderManager.Instance.IsSeasonOpened || MagicLadderManager.Instance.IsNotJoinedSeason)
		{
			_cupCount.text = "0";
		}
		else
		{
			_cupCount.text = _magicLadderData.LadderCup.ToString();
		}
    }
    
    /// <summary>
    /// 刷新高防段位信息
    /// </summary>
    private void RefreshGradingInfo()
    {
		// Outside a joined, open season only the no-rank text is set, and the image and effect are
		// left untouched.
		if(!MagicLadderManager.Instance.IsSeasonOpened || MagicLadderManager.Instance.IsNotJoinedSeason)
		{
			_gradingName.text = Utils.XLAT("event_magic_tower_no_rank");
		}
		else
		{
			// The config is looked up by the record's Grading; if no row is found, the image, name
			// and effect keep their previous state.
			_magicLadderInfo = ConfigManager.inst.DB_MagicEnergyLadder.GetByRank(_magicLadderData.Grading);
			if(_magicLadderInfo != null)
			{
                BuilderFactory.Instance.HandyBuild(_gradingImage, _magicLadderInfo.GradingIcon);
				_gradingName.text = _magicLadderInfo.GradingLocName;
				
				//===============加载段位变化下特效，刷新时销毁之前的特效，换上新特效==============
				if(null != _gradingVfx)
				{
					// The old effect is destroyed first, so only one effect stays parented under
					// the grading image.
					UnityEngine.Object.Destroy(_gradingVfx);
					_gradingVfx = null;
				}
				
				if(null == _gradingVfx)
				{
					// Loads the prefab asset, then instantiates a copy under _gradingImage at zero
					// offset and unit scale, with particles scaled to 0.4.
					_gradingVfx = AssetManager.Instance.HandyLoad(_magicLadderInfo.VfxPath, typeof(GameObject)) as GameObject;
					if(_gradingVfx)
					{
						_gradingVfx = UnityEngine.Object.Instantiate(_gradingVfx);
						_gradingVfx.transform.parent = _gradingImage.transform;
						_gradingVfx.transform.localPosition = UnityEngine.Vector3.zero;
						_gradingVfx.transform.localScale = UnityEngine.Vector3.one;
						ParticleScaler particleScaler = _gradingVfx.GetComponent<ParticleScaler>();
						particleScaler.particleScale = 0.4f;
					}
				}
			}
		}
    }
    
    /// <summary>
    /// 刷新排名到宝箱状态
    /// </summary>
    private void RefreshChestState()
    {
        // Rereads the record, because this method also runs on its own after a claim reply.
        _magicLadderData = DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        if(_magicLadderData != null)
        {
            // The chest is gray and unclickable with no record, a closed season, or a season
            // refreshed today or never (time 0). It is full with effects when today's daily reward
            // is unclaimed, and empty once LastDailyTime is today.
            if(!MagicLadderManager.Instance.IsSeasonOpened)
            {
				_chestState.text = Utils.XLAT("event_magic_tower_rank_daily_reward_receive");
                ShowGrayChest();
            }
            else
            {
                if(NetServerTime.inst.IsToday(_magicLadderData.SeasonRefreshTime) || _magicLadderData.SeasonRefreshTime == 0)
                {
					_chestState.text = Utils.XLAT("event_magic_tower_first_day_no_claim");
                    ShowGrayChest();
                }
                else
                {
                    // The collider is on for both the full and the empty chest, so a click on an
                    // empty chest reaches the already-claimed toast in OnGradingChestClicked.
                    _chestObj.GetComponent<BoxCollider>().enabled = true;

                    if(!NetServerTime.inst.IsToday(_magicLadderData.LastDailyTime))
                    {
                        // The label names yesterday's grading; when the manager returns none, the
                        // label keeps its previous text.
                        MagicEnergyLadderInfo yestodayLadderInfo = MagicLadderManager.Instance.GetYestodayLadderInfo();
                        if(yestodayLadderInfo != null)
                        {
                            Dictionary<string,string> para = new Dictionary<string,string>();
                            para.Add("0", yestodayLadderInfo.GradingLocName);
                            _chestState.text = ScriptLocalization.GetWithPara("event_magic_tower_you_rank", para, true);//杯类型或昨天排名等级(非排名奖励)
                        }
                        BuilderFactory.Instance.HandyBuild(_chestIcon, "Texture/Valhalla/valhalla_celebration_chest_full", null);
                        _chestVFX.SetActive(true);
                    }
                    else
                    {
                        _chestVFX.SetActive(false);
                        BuilderFactory.Instance.HandyBuild(_chestIcon, "Texture/Valhalla/valhalla_celebration_chest_empty", null);
						_chestState.text = Utils.XLAT("event_magic_tower_claimed_rank_chest");
                    }
                }
            }
        }
        else
        {
			_chestState.text = Utils.XLAT("event_magic_tower_rank_daily_reward_receive");
            ShowGrayChest();
        }
    }

    private void ShowGrayChest()
    {
        // Gray art together with a disabled collider, so the chest cannot be clicked.
        BuilderFactory.Instance.HandyBuild(_chestIcon, "Texture/Valhalla/valhalla_celebration_chest_gray", null);
        _chestObj.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 刷新布防部队信息
    /// </summary>
    private void RefreshTroopsInfo()
    {
        Dictionary<string,string> para = new Dictionary<string,string>();

		// Placeholder {0} is 0 unless the player has joined an open season; otherwise it is the
		// record's DefendTroopsCount.
		if(!MagicLadderManager.Instance.IsSeasonOpened || MagicLadderManager.Instance.IsNotJoinedSeason)
		{
			para.Add("0","0");
		}
		else
		{
			para.Add("0", _magicLadderData.DefendTroopsCount.ToString());
		}
		
        _troopsCount.text = I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_def_troop_num", para, true);

        // This button depends only on the season being open, so it stays enabled for a player who
        // has not joined yet.
        if(!MagicLadderManager.Instance.IsSeasonOpened)
        {
            _setTroopsBtn.isEnabled = false;
        }
        else
        {
            _setTroopsBtn.isEnabled = true;
        }
    }
    
    /// <summary>
    /// 刷新出战/防守战绩
    /// </summary>
    private void RefreshBattleInfo()
    {
        // The counters stay 0 unless the player has joined an open season, so all texts then show
        // 0 times and 0%.
        long robTotal = 0;
        long robWin = 0;
        long defendTotal = 0;
        long defendWin = 0;
        
        Dictionary<string,string> para = new Dictionary<string,string>();

		if(MagicLadderManager.Instance.IsSeasonOpened && !MagicLadderManager.Instance.IsNotJoinedSeason)
		{
			robTotal = _magicLadderData.RobTotalTimes;
			robWin = _magicLadderData.RobWinTimes;
			defendTotal = _magicLadderData.DefendTotalTimes;
			defendWin = _magicLadderData.DefendWinTimes;
		}

        para.Clear();
        para.Add("0", robTotal.ToString());
        _robTimes.text = I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_times", para, true);
        

        para.Clear();
        // Win rate is wins over total as a percent rounded to two decimals, and zero wins shows
        // "0%". Example: 3 wins of 7 gives 42.86%.
        if(robWin == 0)
        {
            para.Add("0","0%");
        }
        else
        {
            para.Add("0",Math.Round((double)(robWin * 1.0f / robTotal * 100.0f),2).ToString() + "%");
        }
        _robRate.text =  I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_win_rate", para, true);
        para.Clear();
        para.Add("0", defendTotal.ToString());
        _defendTimes.text =  I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_times", para, true);

        para.Clear();
        if(defendWin == 0)
        {
            para.Add("0","0%");
        }
        else
        {
            para.Add("0",Math.Round((double)(defendWin * 1.0f / defendTotal * 100.0f),2).ToString() + "%");
        }
        _defendRate.text =  I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_win_rate", para, true);
        
        // The battle log button needs a joined, open season, the same test used for the counters.
        if(!MagicLadderManager.Instance.IsSeasonOpened || MagicLadderManager.Instance.IsNotJoinedSeason)
        {
            _battleLogBtn.isEnabled = false;
        }
        else
        {
            _battleLogBtn.isEnabled = true;
        }
    }
    
    /// <summary>
    /// 刷新魔能天梯活动状态
    /// </summary>
    private void RefreshSeasonState()
    {
        Dictionary<string,string> para = new Dictionary<string,string>();

        // Open: a green countdown to EndTime. Otherwise a red countdown to StartTime. Both use
        // server time and are refreshed every second by OnSecondUpdate.
        if(MagicLadderManager.Instance.IsSeasonOpened)
        {
            para.Add("0", Utils.FormatTime(MagicLadderManager.Instance.EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
            _seasonState.text = ScriptLocalization.GetWithPara("event_magic_tower_season_ends_in", para, true);
            _seasonState.color = Color.green;
        }
        else
        {
            para.Add("0", Utils.FormatTime(MagicLadderManager.Instance.StartTime - NetServerTime.inst.ServerTimestamp, true, true, true));
            _seasonState.text = ScriptLocalization.GetWithPara("event_magic_tower_season_starts_in", para, true);
            _seasonState.color = Color.red;
        }
    }

	/// <summary>
	///刷新挑战次数的红点
    /// </summary>
    private void RefreshRobRedPoint ()
	{
        // Off when there is no record or the daily allowance RefreshEnemyCount is used up.
        // Otherwise it is on if the RefreshRivalsCD cooldown has passed or RobSuccessTime has
        // reached ResetRefreshRivalTimes. Example: allowance 5, used 2, cooldown running, 3 robs
        // against a threshold of 3 gives on.
        int enemyCount = MagicLadderManager.Instance.RefreshEnemyCount;
        if(_magicLadderData == null)
        {
            _refreshRedPoint.SetActive(false);
            return;
        }
        long dailyRefreshedTimes = _magicLadderData.DailyRefreshedTimes;

        if(dailyRefreshedTimes >= enemyCount)
        {
            _refreshRedPoint.SetActive(false);
        }
        else
        {
            if(NetServerTime.inst.ServerTimestamp > _magicLadderData.RefreshRivalsCD)
            {
                _refreshRedPoint.SetActive(true);
            }
            else
            {
                int resetRefreshTime = MagicLadderManager.Instance.ResetRefreshRivalTimes;
                if(MagicLadderManager.Instance.RobSuccessTime >= resetRefreshTime)
                {
                    _refreshRedPoint.SetActive(true);
                }
                else
                {
                    _refreshRedPoint.SetActive(false);
                }
            }
        }
    }

	private void SwitchPage()
	{
		// Each call disposes one page and initializes the other; the not-opened page is reused
		// with different text keys for "not joined" and "season not started".
		if(MagicLadderManager.Instance.IsSeasonOpened)
		{
			if(MagicLadderManager.Instance.IsNotJoinedSeason)
			{
				_seasonOpenedPage.DisposePage();
				_seasonNotOpenedPage.InitPage("event_magic_tower_operate_after_match");
			}
			else
			{
				_seasonNotOpenedPage.DisposePage();
				_seasonOpenedPage.InitPage();
			}
		}
		else
		{
			_seasonOpenedPage.DisposePage();
			_seasonNotOpenedPage.InitPage("event_magic_tower_start_produce_resources");
		}
	}


	/// <summary>
	/// 销毁数据
	/// </summary>
	private void ClearData()
	{
		// Called from OnClose after the handlers are removed; it disposes both pages and the
		// grading effect.
		_seasonOpenedPage.DisposePage();
		_seasonNotOpenedPage.DisposePage();
		if(null != _gradingVfx)
		{
			UnityEngine.Object.Destroy(_gradingVfx);
			_gradingVfx = null;
		}
	}

    #endregion
    
    #region BUTTONS HANDLER

	/// <summary>
	/// 段位奖励界面
	/// </summary>
	public void OnViewGradingBtnClicked()
	{
		UI.UIManager.inst.OpenDlg ("MagicLadder/GradingRewardsDlg");
	}

	/// <summary>
	/// 布防界面
	/// </summary>
	public void OnArrageTroopsBtnClicked()
	{
		// IsClosePushed blocks the troop, log, chest and claim actions with the same toast.
		if(MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}
		MagicLadderMarchAllocDlg.Parameter parameter = new MagicLadderMarchAllocDlg.Parameter();
		// The march allocation dialog gets setTroops set and OnSetTroopsComplete as its completion
		// callback.
		parameter.OnSetTroopsHandler = OnSetTroopsComplete;
		parameter.setTroops = true;
		UIManager.inst.OpenDlg("MagicLadder/MagicLadderMarchAllocDlg", parameter);
	}

	private void OnSetTroopsComplete()
	{
		// Storing now as the refresh time makes a later OnOpen in this season treat rivals as
		// refreshed and skip the welcome popup.
		PlayerPrefsEx.SetIntByUid (MagicLadderManager.Instance.LAST_REFRESH_TIME_KEY, NetServerTime.inst.ServerTimestamp);
		PlayerPrefsEx.Save ();
		RefreshTroopsInfo();
	}

	/// <summary>
	/// 查看战备界面
	/// </summary>
	public void OnViewBattleLogBtnClicked()
	{
		if(MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}
		UIManager.inst.OpenDlg("MagicLadder/MagicLadderLogPopup");
	}

	/// <summary>
	/// 宝箱
	/// </summary>
	public void OnGradingChestClicked()
	{
		if(MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}

        // Already claimed today: show the claimed toast instead of the chest popup.
        if (_magicLadderData != null && NetServerTime.inst.IsToday(_magicLadderData.LastDailyTime))
        {
			UIManager.inst.toast.Show(Utils.XLAT("event_magic_tower_claimed_rank_chest"));
            return;
        }

        // The popup lists yesterday grading's daily rewards, and its claim button calls
        // OnClaimBtnClickedHandler; nothing opens when the manager has no such grading.
        MagicEnergyLadderInfo yestodayLadderInfo = MagicLadderManager.Instance.GetYestodayLadderInfo();
        if(yestodayLadderInfo != null)
        {
            List<Reward.RewardsValuePair> rewardsList = yestodayLadderInfo.dailyRewards.GetRewards ();

            ChestDetailPopup.Parameter parameter = new ChestDetailPopup.Parameter();
            parameter.chests = rewardsList;
            parameter.claimHandler = OnClaimBtnClickedHandler;
            Dictionary<string,string> para = new Dictionary<string,string>();
            para.Add("0", yestodayLadderInfo.GradingLocName);
            parameter.chestName = I2.Loc.ScriptLocalization.GetWithPara("event_magic_tower_rank_chest", para, true);//杯类型或昨天排名等级(非排名奖励)
            UIManager.inst.OpenPopup("MagicLadder/ChestDetailPopup", parameter);
        }
    }

	private void OnClaimDailyRewardCallback(object data)
	{
		// RefreshChestState rereads the record from the DB, so the chest reflects whatever the
		// store holds when this reply arrives.
		RefreshChestState();
	}

    private void OnClaimBtnClickedHandler()
    {
		if(MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}
		// The reply arrives at OnClaimDailyRewardCallback.
		MessageHub.inst.GetPortByAction ("magicEnergyLadder:receiveDailyReward").SendRequest(null);
	}

    /// <summary>
    /// 防守失败推送
    /// </summary>
    private void OnDefendLosePushed(object data)
    {
		// Push after a defence. UpdateData on "win" sets nothingChanged through ref, and the
		// manager decodes loss_info into resource amounts. Any non-null push re-fetches user data.
		Hashtable dataHashTable = data as Hashtable;

		bool nothingChanged = false;
		if(dataHashTable != null)
		{
			if(dataHashTable.ContainsKey("win"))
			{
				DatabaseTools.UpdateData(dataHashTable, "win", ref nothingChanged);
			}

			long resonceTime = 0;
			Hashtable lossInfoData = null;
			Dictionary<string,long> resourceDict = new Dictionary<string,long>();
			if(dataHashTable.ContainsKey("loss_info"))
			{
				lossInfoData = dataHashTable["loss_info"] as Hashtable;
				if(lossInfoData != null)
				{
					MagicLadderManager.Instance.DecodeLogResources(lossInfoData, ref resourceDict, ref resonceTime);
				}
			}

			// A non-empty dictionary is read by the keys food, wood, ore and silver; something
			// counts as looted when at least one of them is nonzero.
			bool nothingLooted = resourceDict.Count == 0 || (resourceDict["food"] == 0 && resourceDict["wood"] == 0 && resourceDict["ore"] == 0 && resourceDict["silver"] == 0);
			// The toast needs both a reported change and a nonzero loss.
			if(!nothingChanged && !nothingLooted)
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_resource_change"));
			}
			MessageHub.inst.GetPortByAction("magicEnergyLadder:getUserData").SendRequest(null);
		}
	}

	private void OnGetLogCallback(object logData)
	{
		if(logData != null)
		{
			// A missing or unparsable saved time parses to 0, so every entry then counts as new.
			string lastTime = PlayerPrefsEx.GetStringByUid(MagicLadderManager.Instance.LAST_VIEWED_FAILED_LOG_TIME_KEY);
			long lastViewTime = 0;
			long.TryParse(lastTime, out lastViewTime);

			int count = 0;
			
			Hashtable dataHashTable = logData as Hashtable;
			
			// Entries sit under key "0" as an ArrayList of hashtables, each decoded by the manager
			// into a render data item to read its logTime.
			if(dataHashTable.ContainsKey ("0"))
			{
				var array = dataHashTable["0"] as ArrayList;
				for(int i = 0; i < array.Count; i++)
				{
					var itemData = new MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData();
					var hashTable = array[i] as Hashtable;
					MagicLadderManager.Instance.DecodeLogDatas(hashTable, itemData);
					if(itemData.logTime > lastViewTime)
					{
						count++;
					}
				}
				
				// The badge shows the count of newer entries and is hidden when there are none.
				if(count != 0)
				{
					_redPointCount.text = count.ToString ();
					_redPointCount.gameObject.SetActive(true);
				}
				else
				{
					_redPointCount.gameObject.SetActive(false);
				}
			}
		}
	}

	private void SendRequests()
	{
		// The user data reply reaches OnGetUserDataCallback. The battle summary, sent with
		// attacker and win both 0, is passed to getBattleLogEvent only when ret is true.
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getUserData").SendRequest(null);
		Hashtable postData = new Hashtable();
		postData["attacker"] = 0;
		postData["win"] = 0;
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleSummary").SendRequest(postData, delegate(bool ret, object data)
		{
			if(ret)
			{
				if(getBattleLogEvent != null)
				{
					getBattleLogEvent(data);
				}
			}
		});
	}

    public void OnPlotBtnClicked()
    {
        string picturePath = "Texture/GUI_Textures/magic_tower_plot_banner";
		// Opens the general story popup with the ladder's title key, description key and banner
		// texture.
		Utils.OpenGeneralPlotPopup ("id_lowercase_magic_tower", "event_magic_tower_story_description", picturePath);
	}

	/// <summary>
	/// Private event that links the battle summary reply to OnGetLogCallback; it is added and
	/// removed with the other handlers.
	/// </summary>
	private event Action<object> getBattleLogEvent;
	#endregion

}
