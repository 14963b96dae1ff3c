/*
 * Renders one row of a battle log for a ladder mode. FeedData stores the row's data, subscribes to
 * a per-second tick and calls UpdateUI, which picks one of three layouts by log type (rob, defense
 * success, defense failure) and then fills in player info and the log time. For a failed defense,
 * the row shows a revenge-success mark, a cooldown button with a gold price, or a revenge button;
 * the cooldown state is refreshed each second through OnSecondUpdate and UpdateRevengeCD. Each
 * button handler first checks MagicLadderManager.IsClosePushed. Dispose removes the tick
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class MagicLadderBattleLogItemRender : MonoBehaviour
{
	public UITexture _playerImage;
	public UITexture _gradingIcon;
	public UILabel _playerName;
	public UILabel _gradeName;
	public UILabel _strongHoldLevel;
	public UILabel _troopsCount;
	public UILabel _cupCount;
	public UILabel _foodCount;
	public UILabel _woodCount;
	public UILabel _silverCount;
	public UILabel _oreCount;
	public UILabel _cupInner;
	public UILabel _revengeCDLabel;
	public UILabel _coinCount;
	public UILabel _battleLogTime;
	public UILabel _defendSuccess;
	public UILabel _defendSuccessBottom;
	public UILabel _defendFailed;
	public UILabel _defendFailedBottom;
	public UILabel _revengeSuccess;

	public GameObject _revengePart;
	public GameObject _bgRed;
	public GameObject _bgGreen;

	public UIButton _revengeBtn;
	public UIButton _revengeCDBtn;
	public GameObject _resources;

	protected MagicLadderBattleLogItemRenderData _data;
	/// <summary>
	/// Reused by UpdateRevengeCD on every tick as the localization parameter map; it is cleared
	/// before each fill.
	/// </summary>
	protected Dictionary<string, string> time = new Dictionary<string, string>();

	/// <summary>
	/// Declared but never raised in this class.
	/// </summary>
	public event Action CloseLogPopupEvent;
	/// <summary>
	/// Raised by OnViewBtnClicked with a Hashtable holding "rival_uid" and "report_id".
	/// </summary>
	public event Action<Hashtable> ViewReportEvent;

	protected BattleLogPopup.LogType _logType;

	protected bool _isRobSuccess;
	protected bool _isRevengeSuccess;
	protected bool _isInRevenge;

	/// <summary>
	/// Each call subscribes to the tick again. Calling it twice without Dispose in between makes
	/// OnSecondUpdate run twice per second.
	/// </summary>
	public void FeedData(MagicLadderBattleLogItemRenderData data)
	{
		_data = data;
		AddEventHandler();
		UpdateUI();
	}

	public void Dispose()
	{
		RemoveEventHandler();
	}

	void AddEventHandler()
	{
		Oscillator.Instance.secondEvent += OnSecondUpdate;
	}

	void RemoveEventHandler()
	{
		// Skips unsubscribing when Oscillator reports it is not available, so Instance is not
		// touched then.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondUpdate;
		}
	}

	private void OnSecondUpdate(int obj)
	{
		// Refreshes only while the cooldown has not passed. On the tick where the timestamp equals
		// revengeCD, the remaining time is 0, and UpdateRevengeCD swaps the cooldown button for
		// the revenge button. After that the condition is false and refreshing stops.
		if (NetServerTime.inst.ServerTimestamp <= _data.revengeCD)
		{
			UpdateRevengeCD();
		}
	}

	protected void UpdateUI()
	{
		// _logType must be set before UpdatePlayerInfo, which reads it to choose the troop label
		// text.
		_logType = _data.logType;

		switch (_logType)
		{
			case BattleLogPopup.LogType.Rob:
				UpdateRobLog();
				break;
			case BattleLogPopup.LogType.DefendSuceess:
				UpdateDefendSuccessLog();
				break;
			case BattleLogPopup.LogType.DefendFailed:
				UpdateDefendFailedLog();
				break;
		}

		UpdatePlayerInfo();

		_battleLogTime.text = Utils.FormatReportTime(_data.logTime);
	}

	/// <summary>
	/// Rob entries never show the revenge section. A win shows the success labels and the gained
	/// resources; a loss shows the failure labels and hides the resources.
	/// </summary>
	private void UpdateRobLog()
	{
		_revengePart.SetActive(false);
		_isRobSuccess = _data.isWin;
		if (_isRobSuccess)
		{
			_bgGreen.SetActive(true);
			_bgRed.SetActive(false);

			_defendSuccess.gameObject.SetActive(true);
			_defendSuccessBottom.gameObject.SetActive(true);
			_resources.SetActive(true);

			_defendFailed.gameObject.SetActive(false);
			_defendFailedBottom.gameObject.SetActive(false);
			_defendSuccess.color = _defendSuccessBottom.color = Utils.GetColorFromHex(0x43e024);
			_defendSuccess.text = Utils.XLAT("event_magic_tower_defeated_enemy");
			_defendSuccessBottom.text = Utils.XLAT("event_magic_tower_plundered_resources");

			UpdateResources(BattleLogPopup.LogType.Rob);
		}
		else
		{
			_bgGreen.SetActive(false);
			_bgRed.SetActive(true);

			_defendSuccess.gameObject.SetActive(false);
			_defendSuccessBottom.gameObject.SetActive(false);
			_resources.SetActive(false);

			_defendFailed.gameObject.SetActive(true);
			_defendFailedBottom.gameObject.SetActive(true);
			_defendFailed.color = _defendFailedBottom.color = Utils.GetColorFromHex(0xfb1506);
			_defendFailed.text = Utils.XLAT("event_magic_tower_challenge_failed");
			_defendFailedBottom.text = Utils.XLAT("event_magic_tower_no_resources_plundered");
		}
	}

	/// <summary>
	/// The _defendFailed labels carry the success message here, with the top label emptied and the
	/// same color used for the wins in UpdateRobLog. The resource block and revenge section stay
	/// hidden.
	/// </summary>
	private void UpdateDefendSuccessLog()
	{
		_bgGreen.SetActive(true);
		_bgRed.SetActive(false);

		_resources.gameObject.SetActive(false);

		_defendSuccess.gameObject.SetActive(false);
		_defendSuccessBottom.gameObject.SetActive(false);

		_defendFailed.gameObject.SetActive(true);
		_defendFailedBottom.gameObject.SetActive(true);

		_revengePart.SetActive(false);

		_defendFailed.color = _defendFailedBottom.color = Utils.GetColorFromHex(0x43e024);
		_defendFailed.text = string.Empty;
		_defendFailedBottom.text = Utils.XLAT("event_magic_tower_defense_success");
	}

	/// <summary>
	/// The labels named for success carry the defeat text in this layout. The cup line is hidden
	/// before UpdateResources fills the lost amounts.
	/// </summary>
	private void UpdateDefendFailedLog()
	{
		_revengePart.SetActive(true);
		_isRevengeSuccess = _data.revengeSuccess;

		_bgGreen.SetActive(false);
		_bgRed.SetActive(true);

		_defendSuccess.gameObject.SetActive(true);
		_defendSuccessBottom.gameObject.SetActive(true);

		_defendFailed.gameObject.SetActive(false);
		_defendFailedBottom.gameObject.SetActive(false);

		_defendSuccess.text = Utils.XLAT("event_magic_tower_defeated_by_enemy");
		_defendSuccess.color = Utils.GetColorFromHex(0xfb1506);

		_resources.SetActive(true);
		_cupInner.gameObject.SetActive(false);
		UpdateResources(BattleLogPopup.LogType.DefendFailed);

		// There are three outcomes: revenge already succeeded (no buttons, success mark), cooldown
		// still running (cooldown button), or cooldown over (revenge button, unless nothing was
		// lost).
		if (_isRevengeSuccess)
		{
			_revengeBtn.gameObject.SetActive(false);
			_revengeCDBtn.gameObject.SetActive(false);

			_revengeSuccess.gameObject.SetActive(true);

			_defendSuccessBottom.text = Utils.XLAT("event_magic_tower_resources_retrieve");
			_defendSuccessBottom.color = Utils.GetColorFromHex(0x43e024);
		}
		else
		{
			_revengeSuccess.gameObject.SetActive(false);
			_defendSuccessBottom.text = Utils.XLAT("event_magic_tower_resources_plundered_by_enemy");
			_defendSuccessBottom.color = Utils.GetColorFromHex(0xfb1506);

			// Uses <=, the same test as OnSecondUpdate and GetPriority. With revengeCD 1000, a
			// timestamp of 1000 still counts as cooling down.
			_isInRevenge = NetServerTime.inst.ServerTimestamp <= _data.revengeCD;
			if (_isInRevenge)
			{
				_revengeBtn.gameObject.SetActive(false);
				_revengeCDBtn.gameObject.SetActive(true);
				UpdateRevengeCD();
			}
			else
			{
				// An empty loseRes, or one with all four amounts at zero, means there is nothing
				// to win back. The revenge button is then hidden and a no-loss message is shown. A
				// non-empty loseRes must contain all four keys, or the Dictionary indexer throws.
				if (_data.loseRes.Count == 0 || (_data.loseRes["food"] == 0 && _data.loseRes["wood"] == 0 && _data.loseRes["ore"] == 0 && _data.loseRes["silver"] == 0))
				{
					_revengeBtn.gameObject.SetActive(false);
					_defendSuccessBottom.gameObject.SetActive(false);
					_defendFailedBottom.gameObject.SetActive(true);
					_defendFailedBottom.text = Utils.XLAT("event_resource_no_loss");
				}
				else
				{
					_defendSuccessBottom.gameObject.SetActive(true);
					_defendFailedBottom.gameObject.SetActive(false);
					_revengeBtn.gameObject.SetActive(true);
				}
				_revengeCDBtn.gameObject.SetActive(false);
			}
		}
	}

	void UpdateRevengeCD()
	{
		// Remaining cooldown is revengeCD minus the server timestamp. A result of zero or less
		// means revenge is available.
		long revengeCD = _data.revengeCD - NetServerTime.inst.ServerTimestamp;
		if (revengeCD <= 0)
		{
			_revengeBtn.gameObject.SetActive(true);
			_revengeCDBtn.gameObject.SetActive(false);
		}
		else
		{
			_revengeBtn.gameObject.SetActive(false);
			_revengeCDBtn.gameObject.SetActive(true);

			// The price is the remaining seconds divided by CDSecondPerGold, computed as a float
			// and passed to Utils.CeilToLong. For example, 130 seconds at 60 seconds per gold
			// gives about 2.17 before that call. OnRevengeCDBtnClicked repeats the same formula.
			long goldNumToReset = Utils.CeilToLong(revengeCD * 1f / MagicLadderManager.Instance.CDSecondPerGold);
			_coinCount.text = goldNumToReset.ToString();

			// Cleared first because Add throws on the key "0" left over from the previous tick.
			time.Clear();
			time.Add("0", Utils.FormatTime(revengeCD, true, true, true));
			_revengeCDLabel.text = ScriptLocalization.GetWithPara("event_magic_tower_revenge_cd", time, true);

			// The price is shown in red when the player's currency is below it. In that case,
			// OnRevengeCDBtnClicked opens the store instead of the confirm popup.
			if (PlayerData.inst.hostPlayer.Currency < goldNumToReset)
			{
				_coinCount.color = Color.red;
			}
			else
			{
				_coinCount.color = Utils.GetColorFromHex(0xf4b52d);
			}
		}
	}

	void UpdatePlayerInfo()
	{
		// A single map is reused for both localized strings; it is cleared before each Add for the
		// same duplicate-key reason.
		Dictionary<string, string> para = new Dictionary<string, string>();
		string portraitIconPath = DB.UserData.GetPortraitIconPath(_data.portrait);
		CustomIconLoader.Instance.requestCustomIcon(_playerImage, portraitIconPath, _data.icon);
		_playerName.text = _data.name;

		MagicEnergyLadderInfo info = ConfigManager.inst.DB_MagicEnergyLadder.GetByRank(_data.grading);
		// Without a matching ladder rank, the grading icon and grade name keep whatever they
		// showed before.
		if (info != null)
		{
			BuilderFactory.Instance.HandyBuild(_gradingIcon, info.GradingIcon, null);
			_gradeName.text = info.GradingLocName;
		}
		para.Clear();
		para.Add("0", _data.strongHoldLevel.ToString());
		_strongHoldLevel.text = ScriptLocalization.GetWithPara("event_magic_tower_stronghold_level", para, true);

		_cupCount.text = Utils.FormatShortThousandsLong(_data.rivalScore);

		para.Clear();
		para.Add("0", _data.troopsCount.ToString());
		if (_logType == BattleLogPopup.LogType.Rob)
		{
			_troopsCount.text = ScriptLocalization.GetWithPara("event_magic_tower_def_troop_num", para, true);
		}
		else
		{
			_troopsCount.text = ScriptLocalization.GetWithPara("event_magic_tower_enemy_troops_info", para, true);
		}
	}

	void UpdateResources(BattleLogPopup.LogType logType)
	{
		if (logType == BattleLogPopup.LogType.Rob)
		{
			// A "+" is added only for positive amounts, so zero shows unsigned. gainRes must
			// contain all four resource keys.
			_foodCount.text = (_data.gainRes["food"] > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.gainRes["food"]);
			_woodCount.text = (_data.gainRes["wood"] > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.gainRes["wood"]);
			_oreCount.text = (_data.gainRes["ore"] > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.gainRes["ore"]);
			_silverCount.text = (_data.gainRes["silver"] > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.gainRes["silver"]);
			_cupInner.text = (_data.cupCount > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.cupCount);
		}
		else if (logType == BattleLogPopup.LogType.DefendFailed)
		{
			// Same no-loss test as UpdateDefendFailedLog. Here it hides only the four resource
			// labels, leaving the resource block active.
			if (_data.loseRes.Count == 0 || (_data.loseRes["food"] == 0 && _data.loseRes["wood"] == 0 && _data.loseRes["ore"] == 0 && _data.loseRes["silver"] == 0))
			{
				ShowResources(false);
			}
			else
			{
				ShowResources(true);
				// Losses show "-". After a successful revenge, the same amounts are shown as "+"
				// because they were won back.
				string flag = "-";
				if (_data.revengeSuccess)
				{
					flag = "+";
				}
				_foodCount.text = flag + Utils.FormatShortThousandsLong(_data.loseRes["food"]);
				_woodCount.text = flag + Utils.FormatShortThousandsLong(_data.loseRes["wood"]);
				_oreCount.text = flag + Utils.FormatShortThousandsLong(_data.loseRes["ore"]);
				_silverCount.text = flag + Utils.FormatShortThousandsLong(_data.loseRes["silver"]);
				_cupInner.text = (_data.cupCount > 0 ? "+" : string.Empty) + Utils.FormatShortThousandsLong(_data.cupCount);
			}
		}
	}

	void ShowResources(bool show)
	{
		_foodCount.gameObject.SetActive(show);
		_woodCount.gameObject.SetActive(show);
		_oreCount.gameObject.SetActive(show);
		_silverCount.gameObject.SetActive(show);
	}

	public void OnViewBtnClicked()
	{
		// While IsClosePushed is set, every button shows the same toast and does nothing else.
		if (MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}

		if (ViewReportEvent != null)
		{
			ViewReportEvent(new Hashtable()
			{
				{ "rival_uid", _data.uid },
				{ "report_id", _data.reportID },
			});
		}
	}

	public void OnRevengeBtnClicked()
	{
		if (MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}

		// Writes the lost resources and cups into a fresh ResourceCupData on the manager
		// singleton, for use after the march dialog opens. The long values are narrowed to int by
		// explicit casts, and loseRes must contain all four keys.
		MagicLadderManager.Instance.revengeResourceData = new ResourceCupData();
		MagicLadderManager.Instance.revengeResourceData.food = (int)_data.loseRes["food"];
		MagicLadderManager.Instance.revengeResourceData.wood = (int)_data.loseRes["wood"];
		MagicLadderManager.Instance.revengeResourceData.silver = (int)_data.loseRes["silver"];
		MagicLadderManager.Instance.revengeResourceData.ore = (int)_data.loseRes["ore"];
		MagicLadderManager.Instance.revengeResourceData.cup = (int)_data.cupCount;

		// setTroops false and isRevenge true, along with the report and rival ids, configure the
		// march dialog for a revenge march against this entry's rival.
		MagicLadderMarchAllocDlg.Parameter para = new MagicLadderMarchAllocDlg.Parameter();
		para.OnSendMarchHandler = DoRevenge;
		para.setTroops = false;

		para.isRevenge = true;
		para.reportID = _data.reportID;
		para.rivalUID = _data.uid;
		UIManager.inst.OpenDlg("MagicLadder/MagicLadderMarchAllocDlg", para, true, true, true);
	}

	void DoRevenge()
	{
	}

	public void OnRevengeCDBtnClicked()
	{
		if (MagicLadderManager.Instance.IsClosePushed)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}

		// The price is recomputed at click time instead of being read from _coinCount, so it
		// matches the current second.
		long revengeCD = _data.revengeCD - NetServerTime.inst.ServerTimestamp;
		long goldNumToReset = Utils.CeilToLong(revengeCD * 1f / MagicLadderManager.Instance.CDSecondPerGold);
		if (PlayerData.inst.hostPlayer.Currency < goldNumToReset)
		{
			Utils.ShowIAPStore();
			return;
		}

		// The clear request is sent only if the player confirms in the popup. Nothing in this row
		// changes locally when it is sent.
		UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter
		{
			confirmButtonClickEvent = () =>
			{
				Hashtable data = new Hashtable();
				data["rival_uid"] = _data.uid;
				data["report_id"] = _data.reportID;
				MessageHub.inst.GetPortByAction("magicEnergyLadder:clearRevengeCDByGold").SendRequest(data);
			},
			description = Utils.XLAT("event_magic_tower_gold_reset_revenge_time"),
			goldNum = goldNumToReset
		});
	}

	public class MagicLadderBattleLogItemRenderData
	{
		public BattleLogPopup.LogType logType;
		public long reportID;
		public long revengeCD;
		public bool isWin;
		public bool revengeSuccess;
		public long cupCount;
		public long troopsCount;
		public Hashtable troops;
		public Dictionary<string, long> gainRes;
		public Dictionary<string, long> loseRes;
		public long uid;
		public string name;
		public string icon;
		public long portrait;
		public long strongHoldLevel;
		public long grading;
		public long logTime;
		public long rivalScore;

		enum Priority
		{
			NotRevenge = 1,
			RevengeCD = 2,
			RevengeSuccess = 3,
		}

		/// <summary>
		/// Returns 3 once revenge has succeeded, 2 while the timestamp is at or before revengeCD,
		/// and 1 otherwise. For example, with revengeCD 1000 a timestamp of 1000 gives 2 and 1001
		/// gives 1. The rank depends only on revengeSuccess and revengeCD, not on the log type.
		/// </summary>
		public int GetPriority()
		{
			if (revengeSuccess)
			{
				return (int)Priority.RevengeSuccess;
			}

			if (NetServerTime.inst.ServerTimestamp > revengeCD)
			{
				return (int)Priority.NotRevenge;
			}
			else
			{
				return (int)Priority.RevengeCD;
			}
		}
	}
}
