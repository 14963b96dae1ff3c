/*
 * Shows the details of one dungeon stage (title, boss, stamina cost, daily attempts and possible
 * rewards) and starts a challenge or a multi-run mop-up from it. OnOpen copies the stage from the
 * Parameter, subscribes to the dragon-knight and dungeon database updates and to the start and
 * continue server responses, then reads player state with UpateDataFromDB and draws everything
 * with UpdateUI. Each database update re-reads state and runs RefreshUI, which redraws text and
 * buttons but not the reward grid. Button handlers check stamina, attempts and quest or unlock
 * rules before opening a mop-up popup or sending a start or continue request, whose response runs
 * EnterDungeon. OnClose removes every subscription made in OnOpen and destroys the reward rows.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class DungeonLevelDetailsPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public DungeonStageInfo stageInfo;
		public long requiredItemID;
		public long requiredItemCount;
	}

	public UILabel title;
	public UIButton mopUpOneBtn;
	public UIButton mopUpXBtn;
	public UIButton challengeBtn;
	public UIButton challengeBtnBig;
	public UITexture bossImage;
	public UISprite bossFrame;
	public UILabel bossName;
	public UILabel bossDes;
	public UILabel endurance;
	public UILabel todayTimes;
	public UILabel maxMopTimes;
	public UILabel challengeLabel;
	public UILabel challengeBigLabel;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject rewardItem;
	public UILabel questDes;

	private DungeonStageInfo stageInfo;
	private List<RewardNormalItem> itemRenderList = new List<RewardNormalItem>();
	/// <summary>
	/// Keyed by stage type; UpdateFrame looks the current type up here, so only types 1, 2 and 3
	/// have a frame color.
	/// </summary>
	private Dictionary<int, Color> colorMap = new Dictionary<int, Color>();
	private List<long> itemList = new List<long>();
	private DungeonLevelDetailsPopup.Parameter parameter;
	private int type;
	private int chapter;
	private int stage;
	/// <summary>
	/// Attempts left today, floored at 0; includes the VIP extra attempts.
	/// </summary>
	private long leftTimes;
	private long currentEndurance;
	private int mopXCount;
	/// <summary>
	/// True when the stored dungeon save is for this chapter and stage and the player is not
	/// currently inside a dungeon, so the challenge buttons offer to continue instead of starting.
	/// </summary>
	private bool isComplete;
	private bool isQuitTemp;
	private DB.DragonKnightData dragonKnightData;
	private DB.DragonKnightDungeonData dragonKnightDungeonData;
	private List<DropMainData> dropItems = new List<DropMainData>();
	private const int QUEST_START_TYPE = 301;
	private int addChallengeTimes = 0;

	private int EnduranceLimit
	{
		// Whole runs the current stamina pays for, e.g. 25 stamina with need_stamina 10 gives 2.5,
		// floored to 2.
		get { return Mathf.FloorToInt(currentEndurance / (float)stageInfo.need_stamina); }
	}

	private int MaxChallengeCount
	{
		get
		{
			// Runs allowed by both stamina and attempts, capped by the configured maximum, e.g.
			// min(2, 5, 10) = 2.
			var limit = Mathf.Min(EnduranceLimit, (int)leftTimes);

			return Mathf.Min(limit, xCount);
		}
	}

	private int xCount
	{
		get
		{
			// Fallback of 10 when the game config has no "dungeon_challenge_times_max" entry.
			var count = 10;
			var cfg = ConfigManager.inst.DB_GameConfig.GetData("dungeon_challenge_times_max");

			if (cfg != null)
			{
				count = cfg.ValueInt;
			}

			return count;
		}
	}

	private DungeonStageInfo openNeedStage
	{
		get
		{
			var cfgID = string.Empty;
			DungeonStageInfo stageInfo = null;
			var cfg = ConfigManager.inst.DB_GameConfig.GetData("dungeon_challenge_open_need_stage");

			if (cfg != null)
			{
				cfgID = cfg.ValueString;
			}

			// When the config entry is missing, the lookup is made with an empty ID.
			stageInfo = ConfigManager.inst.DungeonStage.GetData(cfgID);

			return stageInfo;
		}
	}

	private bool isMopupOpened
	{
		get
		{
			var mopupOpened = false;
			this.dragonKnightData = DB.DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
			// Mop-up opens only once the player is strictly past the configured stage: chapter 3
			// against a required chapter 2 opens it, and in the same chapter stage 5 against stage
			// 4 opens it, but stage 4 itself does not.
			if (this.dragonKnightData.CurrentChapter > openNeedStage.chapter)
			{
				mopupOpened = true;
			}
			else if (this.dragonKnightData.CurrentChapter == openNeedStage.chapter && this.dragonKnightData.CurrentStage > openNeedStage.stage)
			{
				mopupOpened = true;
			}

			return mopupOpened;
		}
	}

	private bool IsCurrentLevelUnlocked
	{
		get
		{
			var isUnlocked = false;

			this.dragonKnightData = DB.DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);

			// Uses <=, so the player's current stage counts as unlocked along with every earlier
			// one.
			if (this.chapter < this.dragonKnightData.CurrentChapter)
			{
				isUnlocked = true;
			}
			else if (this.chapter == this.dragonKnightData.CurrentChapter && this.stage <= this.dragonKnightData.CurrentStage)
			{
				isUnlocked = true;
			}

			return isUnlocked;
		}
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		this.parameter = orgParam as DungeonLevelDetailsPopup.Parameter;

		// With no Parameter the popup stays empty and nothing is subscribed.
		if (this.parameter == null)
		{
			return;
		}

		// Must run before UpdateUI, because UpdateFrame reads colorMap.
		this.InitFrameColor();

		// Chapter, stage and stageInfo are needed by UpateDataFromDB, so they are set before it
		// runs.
		this.type = parameter.stageInfo.type;
		this.chapter = parameter.stageInfo.chapter;
		this.stage = parameter.stageInfo.stage;
		this.stageInfo = parameter.stageInfo;

		DB.DBManager.inst.DB_DragonKnight.onDataUpdate += OnDragonKnightDBChanged;
		DB.DBManager.inst.DB_DragonKnightDungeon.onDataUpdate += OnDragonKnightDungeonDBChanged;
		MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeStart").AddEvent(EnterDungeon);
		MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeContinue").AddEvent(EnterDungeon);

		this.rewardItem.SetActive(false);
		// Read before UpateDataFromDB because the left-attempts count adds it.
		this.addChallengeTimes = DragonKnightUtils.GetVIPExtraTimes();
		this.UpateDataFromDB();
		this.UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);

		DB.DBManager.inst.DB_DragonKnight.onDataUpdate -= OnDragonKnightDBChanged;
		DB.DBManager.inst.DB_DragonKnightDungeon.onDataUpdate -= OnDragonKnightDungeonDBChanged;
		MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeStart").RemoveEvent(EnterDungeon);
		MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeContinue").RemoveEvent(EnterDungeon);
		// Destroys the reward rows that UpdateRewards instantiated for this opening.
		ClearData();
	}

	private void UpdateUI()
	{
		// Rewards are built only here, on open; database updates call RefreshUI alone, so the grid
		// is not rebuilt.
		RefreshUI();

		UpdateRewards();
	}

	private void RefreshUI()
	{
		UpdateInfo();

		UpdateButtons();

		UpdateFrame();
	}

	private void UpdateFrame()
	{
		bossFrame.color = colorMap[type];
	}

	private void InitFrameColor()
	{
		this.colorMap.Clear();
		this.colorMap.Add(1, Utils.GetColorFromHex(0x61FF15));
		this.colorMap.Add(2, Utils.GetColorFromHex(0xFF00CE));
		this.colorMap.Add(3, Utils.GetColorFromHex(0xFFAE00));

	}

	private void OnDragonKnightDBChanged(DB.DragonKnightData data)
	{
		this.UpateDataFromDB();
		this.RefreshUI();
	}

	private void OnDragonKnightDungeonDBChanged(DB.DragonKnightDungeonData data)
	{
		this.UpateDataFromDB();
		this.RefreshUI();
	}

	private void UpateDataFromDB()
	{
		this.dragonKnightData = DB.DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
		this.dragonKnightDungeonData = DB.DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(PlayerData.inst.uid);

		// If either record is missing, the fields keep their previous values.
		if (dragonKnightData == null || dragonKnightDungeonData == null)
		{
			return;
		}

		this.currentEndurance = dragonKnightData.Spirit;
		this.isComplete = dragonKnightData.IsCompleted(this.chapter, this.stage);
		this.isQuitTemp = !dragonKnightData.IsInDungeon && dragonKnightDungeonData.Level > 0 && this.chapter == dragonKnightDungeonData.Chapter && this.stage == dragonKnightDungeonData.Stage;

		long times = 0;
		// Nested history lookup: chapter to stage to times played today; a chapter or stage with
		// no entry counts as 0 plays.
		var chaptorDic = dragonKnightData.DungeonData.historyDic;

		if (chaptorDic.ContainsKey(this.chapter))
		{
			var stageDic = chaptorDic[this.chapter];

			if (stageDic.ContainsKey(this.stage))
			{
				times = stageDic[this.stage];
			}
		}

		// Example: challenge_times 5, played 3, VIP extra 2 gives 4 left; playing more than the
		// total is clamped to 0 below.
		this.leftTimes = this.stageInfo.challenge_times - times + addChallengeTimes;

		if (leftTimes < 0)
		{
			leftTimes = 0;
		}
	}

	private void UpdateInfo()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();

		param.Add("0", this.chapter.ToString());
		param.Add("1", this.stage.ToString());
		param.Add("2", Utils.XLAT(this.stageInfo.stageName));
		this.title.text = ScriptLocalization.GetWithPara("dragon_knight_mission_compelete_numbers_1", param, true);
		param.Clear();

		param.Add("0", this.stageInfo.need_stamina.ToString());
		this.endurance.text = ScriptLocalization.GetWithPara("id_stamina_consumption", param, true);
		param.Clear();

		param.Add("0", this.leftTimes.ToString());
		param.Add("1", (this.stageInfo.challenge_times + addChallengeTimes).ToString());
		this.todayTimes.text = ScriptLocalization.GetWithPara("id_complete_times", param, true);
		this.bossName.text = Utils.XLAT(this.stageInfo.bossName);
		this.bossDes.text = Utils.XLAT(this.stageInfo.bossDes);

		BuilderFactory.Instance.HandyBuild(this.bossImage, stageInfo.BossImagePath, null);

		// Only ever set to red here; nothing in this method restores the color.
		if (this.leftTimes <= 0)
		{
			this.todayTimes.color = Color.red;
		}

		// Quest text shows only while the stage's quest group is still unmet.
		if (stageInfo.questID != 0)
		{
			//Quest
			if (AreAllTaskDone())
			{
				this.questDes.gameObject.SetActive(false);
			}
			else
			{
				this.questDes.gameObject.SetActive(true);

				var cfg = ConfigManager.inst.DB_QuestGroup.GetData(stageInfo.questID);

				if (cfg != null)
				{
					param.Clear();
					param.Add("0", cfg.Rank.ToString());

					this.questDes.text = ScriptLocalization.GetWithPara("dragon_knight_challenge_limit", param, true);
				}
			}
		}
	}

	private bool AreAllTaskDone()
	{
		// Stages with no quest group, or quest groups with no quests, count as done.
		var done = true;

		// A completed stage skips the quest check entirely.
		if (isComplete)
		{
			return done;
		}

		if (stageInfo.questID != 0)
		{
			var quests = ConfigManager.inst.DB_Quest.GetDatas(stageInfo.questID);
			var questGroupCfg = ConfigManager.inst.DB_QuestGroup.GetData(stageInfo.questID);
			var playerQuests = DB.DBManager.inst.DB_Quest.GetDatas(QUEST_START_TYPE);

			foreach (var quest in quests)
			{
				var data = DB.DBManager.inst.DB_Quest.Get(quest.internalId);
				// A quest record with Status 0 means that quest is not finished yet.
				if (data != null && data.Status == 0)
				{
					done = false;
					break;
				}
				else if (data == null && questGroupCfg != null)
				{
					var questRank = 0;
					var done2 = true;

					int.TryParse(questGroupCfg.ID, out questRank);

					foreach (var data2 in playerQuests)
					{
						if (data2.Type < questRank)
						{
							done2 = false;
							break;
						}
					}

					if (!done2)
					{
						done = done2;
						break;
					}
				}
			}
		}

		return done;
	}

	/// <summary>
	/// Shows the three small buttons together or the single big challenge button, never both.
	/// </summary>
	private void UpdateButtons(bool show)
	{
		this.mopUpOneBtn.gameObject.SetActive(show);
		this.mopUpXBtn.gameObject.SetActive(show);
		this.challengeBtn.gameObject.SetActive(show);
		this.challengeBtnBig.gameObject.SetActive(!show);
	}

	private void UpdateButtons()
	{
		if (isQuitTemp)
		{
			this.challengeBigLabel.text = Utils.XLAT("id_continue_adventure");
		}
		else
		{
			this.challengeBigLabel.text = Utils.XLAT("dragon_knight_challenge");
		}

		// Type 1 stages show only the big challenge button and hide the attempt counter; mop-up is
		// not offered for them.
		if (this.type == 1)
		{
			UpdateButtons(false);
			this.todayTimes.gameObject.SetActive(false);

			return;
		}

		this.todayTimes.gameObject.SetActive(true);

		Dictionary<string, string> param = new Dictionary<string, string>();

		if (isQuitTemp)
		{
			this.challengeLabel.text = Utils.XLAT("id_continue_adventure");
		}
		else
		{
			this.challengeLabel.text = Utils.XLAT("dragon_knight_challenge");
		}

		// When at most one run is possible, the label still shows the configured maximum but the
		// multi-run button is disabled, e.g. MaxChallengeCount 1 leaves count at 10.
		var count = xCount;
		if (MaxChallengeCount > 1)
		{
			count = MaxChallengeCount;
			this.mopUpXBtn.isEnabled = true;
		}
		else
		{
			this.mopUpXBtn.isEnabled = false;
		}

		this.mopXCount = count;
		param.Add("0", count.ToString());
		this.maxMopTimes.text = ScriptLocalization.GetWithPara("dragon_knight_clear_at_once_times", param, true);

		// Mop-up needs a completed stage; uncompleted stages only get the big challenge button.
		if (isComplete)
		{
			UpdateButtons(true);
		}
		else
		{
			UpdateButtons(false);
		}
	}

	private void UpdateRewards()
	{
		DungeonLevelInfo levelInfo = ConfigManager.inst.DungeonLevel.GetData(chapter, stage);
		List<DungeonMonsterGroupStaticInfo> monsterGroupList = new List<DungeonMonsterGroupStaticInfo>();
		itemList.Clear();
		dropItems.Clear();

		if (levelInfo != null)
		{
			List<long> monsterGroupIDList = levelInfo.monsterGroupIDList;
			for (int i = 0; i < monsterGroupIDList.Count; i++)
			{
				DungeonMonsterGroupStaticInfo monster = ConfigManager.inst.DungeonMonsterGroup.GetData(monsterGroupIDList[i]);
				monsterGroupList.Add(monster);
			}

			// Adds the drops of the level's random chest before the monster groups' drops.
			DungeonChestStaticInfo chest = ConfigManager.inst.DB_DungeonChest.GetDataByLevel(levelInfo.random_chest_level);
			AddItemList(chest.dropGroupID);
		}

		for (int i = 0; i < monsterGroupList.Count; i++)
		{
			AddItemList(monsterGroupList[i].dropGroupID);
		}

		// Sorting before removing duplicates means each item appears once, at the position of its
		// best-ranked drop entry.
		dropItems.Sort(CompareRewards);

		for (int i = 0; i < dropItems.Count; i++)
		{
			if (!itemList.Contains(dropItems[i].ItemId))
			{
				itemList.Add(dropItems[i].ItemId);
			}
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			// Clones the hidden template row; OnOpen deactivated the template, so each clone is
			// activated explicitly.
			GameObject itemObj = Instantiate(rewardItem);
			itemObj.transform.parent = grid.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;
			itemObj.SetActive(true);

			RewardNormalItem item = itemObj.GetComponent<RewardNormalItem>();
			item.SetData(RewardNormalItem.RewardType.item, 0, itemList[i]);
			itemRenderList.Add(item);
		}
		grid.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Order: higher quality first, then higher drop chance, then lower internalId; if either item
	/// has no config, the pair compares as equal.
	/// </summary>
	private int CompareRewards(DropMainData data1, DropMainData data2)
	{
		ItemStaticInfo itemData1 = ConfigManager.inst.DB_Items.GetItem(data1.ItemId);
		ItemStaticInfo itemData2 = ConfigManager.inst.DB_Items.GetItem(data2.ItemId);

		if (itemData1 != null && itemData2 != null)
		{
			if (itemData1.Quality == itemData2.Quality)
			{
				if (data2.Chance == data1.Chance)
				{
					return itemData1.internalId.CompareTo(itemData2.internalId);
				}
				else
				{
					return data2.Chance.CompareTo(data1.Chance);
				}
			}
			else
			{
				return itemData2.Quality.CompareTo(itemData1.Quality);
			}
		}
		else
		{
			return 0;
		}
	}

	private void AddItemList(long dropGroupID)
	{
		if (dropGroupID != 0)
		{
			List<DropMainData> dropMainDataList = ConfigManager.inst.DB_DropMain.GetDropMainDataListByDropGroupId(dropGroupID);

			for (int i = 0; i < dropMainDataList.Count; i++)
			{
				// Entries with zero chance are left out, so they never appear as possible rewards.
				if (dropMainDataList[i] != null && dropMainDataList[i].Chance > 0)
				{
					this.dropItems.Add(dropMainDataList[i]);
				}
			}
		}
	}

	private void ClearData()
	{
		for (int i = 0; i < itemRenderList.Count; i++)
		{
			itemRenderList[i].transform.parent = null;
			itemRenderList[i].gameObject.SetActive(false);
			Destroy(itemRenderList[i].gameObject);
		}
		itemRenderList.Clear();
	}

	private void OpenBuyEndurancePopup()
	{
		MessageBoxWith1Button.Parameter msgParam = new MessageBoxWith1Button.Parameter();
		msgParam.Title = Utils.XLAT("dragon_knight_stamina_insufficient");
		msgParam.Content = Utils.XLAT("dragon_knight_stamina_insufficient_tip");
		msgParam.Okay = ScriptLocalization.Get("construction_requirements_get_more", true);
		msgParam.OkayCallback = OnGetMoreClicked;
		msgParam.OnCloseCallback = null;

		UIManager.inst.OpenPopup("MessageBoxWith1Button", msgParam);
	}

	private void OnGetMoreClicked()
	{
		// Closes this popup before opening the stamina item dialog.
		OnCloseBtnClicked();

		UIManager.inst.OpenDlg("TuiTu/DungeonEnduranceItemsDlg", null, true, true, true);
	}

	public void OnMopupOneBtnClicked()
	{
		if (!IsMopupSatisfied())
		{
			return;
		}

		ShowMopupPopup(this.chapter, this.stage, 1, this.parameter.requiredItemID, this.parameter.requiredItemCount);
	}

	public void OnMopupXBtnClicked()
	{
		if (!IsMopupSatisfied())
		{
			return;
		}

		ShowMopupPopup(this.chapter, this.stage, this.mopXCount, this.parameter.requiredItemID, this.parameter.requiredItemCount);
	}

	/// <summary>
	/// Opens the mop-up result popup and passes the stage, the run count and the required item from
	/// the opening Parameter.
	/// </summary>
	protected void ShowMopupPopup(long chapterNumber, long stage, long times, long requiredItemId, long requiredItemCount)
	{
		DungeonMopupPopup.Parameter msgParam = new DungeonMopupPopup.Parameter();
		msgParam.ChapterNumber = chapterNumber;
		msgParam.StageNumber = stage;
		msgParam.Times = times;
		msgParam.RequireItemId = requiredItemId;
		msgParam.RequireCount = requiredItemCount;
		UIManager.inst.OpenPopup("Tuitu/Dungeon2MopupCompletePopup", msgParam);
	}

	private bool IsMopupSatisfied()
	{
		// Checks run in order: stamina, then attempts left, then whether mop-up is unlocked, and
		// only the first failure is reported.
		var isOk = true;

		if (this.currentEndurance < stageInfo.need_stamina)
		{
			OpenBuyEndurancePopup();

			return false;
		}

		if (this.leftTimes <= 0)
		{
			ScaleTodayTimes();

			return false;
		}

		// A completed stage before the unlock stage shows a toast naming the required chapter.
		if (this.isComplete && !this.isMopupOpened)
		{
			var param = new Dictionary<string, string>();
			param.Add("0", this.openNeedStage.chapter.ToString());

			UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("dragon_knight_clear_limit", param, true), null, 3, false);

			return false;
		}

		return isOk;
	}

	public void OnChallengeBtnClicked()
	{
		// A saved run being continued skips the stamina, attempt and quest checks.
		if (!isQuitTemp)
		{
			if (this.currentEndurance < stageInfo.need_stamina)
			{
				OpenBuyEndurancePopup();

				return;
			}

			// Type 1 stages ignore the attempt limit.
			if ((this.type != 1) && (this.leftTimes <= 0))
			{
				ScaleTodayTimes();

				return;
			}

			if (!AreAllTaskDone() && stageInfo.questID != 0)
			{
				var cfg = ConfigManager.inst.DB_QuestGroup.GetData(stageInfo.questID);
				// Without a quest group config, the quest check does not block the challenge.
				if (cfg != null)
				{
					var param = new Dictionary<string, string>();
					param.Add("0", cfg.Rank.ToString());
					UIManager.inst.toast.Show(ScriptLocalization.GetWithPara("dragon_knight_challenge_limit", param, true), null, 3, false);

					return;
				}
			}
		}

		if (isQuitTemp)
		{
			MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeContinue").SendRequest(null, null);
		}
		else if (dragonKnightDungeonData.Level > 0)
		{
			var param = new DoubleButtonPopup.Parameter();
			param.title = Utils.XLAT("dragon_knight_save_delete_name");
			param.description = Utils.XLAT("dragon_knight_save_delete_description", "0", dragonKnightDungeonData.Chapter.ToString(), "1", dragonKnightDungeonData.Stage.ToString()) + "\n" + Utils.XLAT("dragon_knight_save_delete_rewards");
			param.rightButtonText = Utils.XLAT("id_uppercase_confirm");
			param.leftButtonText = Utils.XLAT("id_uppercase_cancel");
			param.rightButtonClickEvent += () =>
			{
				Hashtable data = new Hashtable();
				data.Add("chapter", chapter);
				data.Add("stage", stage);

				MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeStart").SendRequest(data, null);
			};
			UIManager.inst.OpenPopup("DoubleButtonPopup", param);
		}
		else
		{
			Hashtable data = new Hashtable();
			data.Add("chapter", chapter);
			data.Add("stage", stage);

			MessageHub.inst.GetPortByAction("DragonKnight:dungeonChallengeStart").SendRequest(data, null);
		}
	}

	/// <summary>
	/// Handles responses to both start and continue: closes all popups and the dialog, loads the
	/// dungeon record into DragonKnightSystem and switches the game mode.
	/// </summary>
	private void EnterDungeon(object data)
	{
		UI.UIManager.inst.CloseAllPopup();
		UI.UIManager.inst.CloseDlg();

		var data2 = DB.DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0);
		DragonKnightSystem.Instance.SetData(data2);

		GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.DragonKnight;
	}

	private void ScaleTodayTimes()
	{
		TweenScale tweenSC = null;

		// If a TweenScale is already attached, nothing plays, so repeated taps during the
		// animation do not stack tweens.
		if (this.todayTimes.gameObject.GetComponent<TweenScale>() == null)
		{
			tweenSC = this.todayTimes.gameObject.AddComponent<TweenScale>();
		}

		if (null != tweenSC)
		{
			tweenSC.from = todayTimes.transform.localScale;
			tweenSC.to = new Vector3(1.5f, 1.5f, 1.5f);
			tweenSC.duration = 0.2f;
			tweenSC.AddOnFinished(ScaleFinish);
			tweenSC.Play(true);
		}
	}

	private void ScaleFinish()
	{
		// Resets the scale and removes the tween, so the next failed check can play it again.
		this.todayTimes.transform.localScale = Vector3.one;

		if (this.todayTimes.gameObject.GetComponent<TweenScale>() != null)
		{
			Destroy(this.todayTimes.gameObject.GetComponent<TweenScale>());
		}
	}

	public void OnCloseBtnClicked()
	{
		// Closes through UIManager, which runs OnClose and its unsubscriptions.
		UIManager.inst.ClosePopup(this.ID);
	}
}
