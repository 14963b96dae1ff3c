/*
 * Owns one in-memory table object for each server data table, created once in a lazily built
 * singleton. LoadDatas empties every table and the job manager, then passes the data to
 * UpdateDatas. UpdateDatas sends each table name that is present to its table's Update in a fixed
 * order, and Rows turns the table value into a list of rows. Events raised by a table during its
 * Update run before later tables in that order are written.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家数据的总入口。服务器应答里的"data"是 表名 -> 行（一行或行的数组）：
	/// 登录时LoadDatas先清空再写入，此后每个请求的应答在回调之前经UpdateDatas写入。
	/// </summary>
	public class DBManager
	{
		static DBManager _inst;

		/// <summary>
		/// Created on first access; later calls return the same instance.
		/// </summary>
		public static DBManager inst
		{
			get
			{
				if (_inst == null)
				{
					_inst = new DBManager();
				}
				return _inst;
			}
		}

		/// <summary>
		/// These are created with the manager and only emptied by LoadDatas, so references to them
		/// taken earlier stay valid after a new login.
		/// </summary>
		public ConsumableItemDB DB_Item = new ConsumableItemDB();
		public UserDB DB_User = new UserDB();
		public CityDB DB_City = new CityDB();
		public AllianceDB DB_Alliance = new AllianceDB();
		public CityMapDB DB_CityMap = new CityMapDB();
		public DemonSnipeDB DB_DemonSnipe = new DemonSnipeDB();
		public StrengthProveDB DB_StrengthProve = new StrengthProveDB();
		public FortuneHeraldDB DB_FortuneHerald = new FortuneHeraldDB();
		public FortuneHeraldBoxDB DB_FortuneHeraldBox = new FortuneHeraldBoxDB();
		public MagicLadderDB DB_MagicLadder = new MagicLadderDB();
		public HolidayCarnivalDB DB_HolidayCarnival = new HolidayCarnivalDB();
		public VIPPackageDB DB_VIPPackage = new VIPPackageDB();
		public GoldBoxDB DB_GoldBox = new GoldBoxDB();
		public AllianceDecorationDB DB_AllianceDecoration = new AllianceDecorationDB();
		public UserTreasureChestDB DB_UserTreasureChest = new UserTreasureChestDB();
		public AllianceFortressDB DB_AllianceFortress = new AllianceFortressDB();
		public LocalBenefitDB DB_Local_Benefit = new LocalBenefitDB();
		public StatsDB DB_Stats = new StatsDB();
		public MarchDB DB_March = new MarchDB();
		public ZoneBorderDB DB_ZoneBorder = new ZoneBorderDB();
		public KingsRoadDB DB_KingsRoad = new KingsRoadDB();
		public KingsRoadQuestDB DB_KingsRoadQuest = new KingsRoadQuestDB();
		public HeroDB DB_hero = new HeroDB();
		public GemDB DB_Gems = new GemDB();
		public ArtifactDB DB_Artifact = new ArtifactDB();
		public AllianceWarehouseDB DB_AllianceWarehouse = new AllianceWarehouseDB();
		public AllianceHospitalDB DB_AllianceHospital = new AllianceHospitalDB();
		public AllianceValhallaDB DB_AllianceValhalla = new AllianceValhallaDB();
		public RallyDB DB_Rally = new RallyDB();
		public AllianceTempleDB DB_AllianceTemple = new AllianceTempleDB();
		public AllianceSuperMineDB DB_AllianceSuperMine = new AllianceSuperMineDB();
		public AllianceMagicDB DB_AllianceMagic = new AllianceMagicDB();
		public LegendTempleDB DB_LegendTemple = new LegendTempleDB();
		public AllianceTechDB DB_AllianceTech = new AllianceTechDB();
		public TimerChestDB DB_Local_TimerChest = new TimerChestDB();
		public DailyActivesDB DB_DailyActives = new DailyActivesDB();
		public QuestDB DB_Quest = new QuestDB();
		public DragonKnightDB DB_DragonKnight = new DragonKnightDB();
		public DragonKnightDungeonDB DB_DragonKnightDungeon = new DragonKnightDungeonDB();
		public TacticsDB DB_Tactics = new TacticsDB();
		public TacticsSkillDB DB_TacticsSkill = new TacticsSkillDB();
		public LegendCardDB DB_LegendCard = new LegendCardDB();
		public DragonDB DB_Dragon = new DragonDB();
		public UserBenefitParamDB DB_UserBenefitParam = new UserBenefitParamDB();
		public UserKingdomQuestDB DB_UserKingdomQuest = new UserKingdomQuestDB();
		public KingdomQuestDB DB_KingdomQuest = new KingdomQuestDB();
		public KingdomQuestLogDB DB_KingdomQuestLog = new KingdomQuestLogDB();
		public KingdomRevolutionDB DB_KingdomRevolution = new KingdomRevolutionDB();
		public KingdomRevolutionChestDB DB_KingdomRevolutionChest = new KingdomRevolutionChestDB();
		public ExpeditionDB DB_Expedition = new ExpeditionDB();
		public UserSeasonTicketDB DB_UserSeasonTicket = new UserSeasonTicketDB();
		public UserSeasonTicketQuestDB DB_UserSeasonTicketQuest = new UserSeasonTicketQuestDB();
		public IapLuckyCardDB DB_IapLuckyCard = new IapLuckyCardDB();
		public IapSingleRebateDB DB_IapSingleRebate = new IapSingleRebateDB();

		/// <summary>
		/// The two equipment bags are reached through GetInventory. UpdateDatas fills them from
		/// "inventory" and "dk_inventory".
		/// </summary>
		InventoryDB _heroInventory = new InventoryDB(BagType.Hero);
		InventoryDB _dragonKnightInventory = new InventoryDB(BagType.DragonKnight);

		/// <summary>
		/// 装备背包：英雄（"inventory"）或龙骑士（"dk_inventory"）。
		/// </summary>
		public InventoryDB GetInventory(BagType bagType)
		{
			// Any bag type other than DragonKnight gets the hero bag.
			return bagType == BagType.DragonKnight ? _dragonKnightInventory : _heroInventory;
		}

		public void LoadDatas(object data, long timestamp)
		{
			// Every table is emptied first, so a table that is missing from the login data ends up
			// empty.
			_heroInventory.Clear();
			DB_Gems.Clear();
			DB_Artifact.Clear();
			_dragonKnightInventory.Clear();
			DB_Item.Clear();
			DB_User.Clear();
			DB_City.Clear();
			DB_Alliance.Clear();
			DB_CityMap.Clear();
			DB_DemonSnipe.Clear();
			DB_StrengthProve.Clear();
			DB_FortuneHerald.Clear();
			DB_FortuneHeraldBox.Clear();
			DB_MagicLadder.Clear();
			DB_HolidayCarnival.Clear();
			DB_VIPPackage.Clear();
			DB_GoldBox.Clear();
			DB_AllianceDecoration.Clear();
			DB_UserTreasureChest.Clear();
			DB_AllianceFortress.Clear();
			DB_Local_Benefit.Clear();
			DB_Stats.Clear();
			DB_March.Clear();
			DB_ZoneBorder.Clear();
			DB_KingsRoad.Clear();
			DB_KingsRoadQuest.Clear();
			DB_hero.Clear();
			DB_AllianceWarehouse.Clear();
			DB_AllianceHospital.Clear();
			DB_AllianceValhalla.Clear();
			DB_Rally.Clear();
			DB_AllianceTemple.Clear();
			DB_AllianceSuperMine.Clear();
			DB_AllianceMagic.Clear();
			DB_LegendTemple.Clear();
			DB_AllianceTech.Clear();
			DB_Local_TimerChest.Clear();
			DB_DailyActives.Clear();
			DB_Quest.Clear();
			DB_DragonKnight.Clear();
			DB_DragonKnightDungeon.Clear();
			DB_Tactics.Clear();
			DB_TacticsSkill.Clear();
			DB_LegendCard.Clear();
			DB_Dragon.Clear();
			DB_UserBenefitParam.Clear();
			DB_UserKingdomQuest.Clear();
			DB_KingdomQuest.Clear();
			DB_KingdomQuestLog.Clear();
			DB_KingdomRevolution.Clear();
			DB_KingdomRevolutionChest.Clear();
			DB_Expedition.Clear();
			DB_UserSeasonTicket.Clear();
			DB_UserSeasonTicketQuest.Clear();
			DB_IapLuckyCard.Clear();
			DB_IapSingleRebate.Clear();
			// Jobs are cleared too, so that the "job" table in the login data replaces them
			// entirely.
			JobManager.Instance.Clear();
			// The login data then goes through the same path as every later response.
			UpdateDatas(data, timestamp);
		}

		public void UpdateDatas(object data, long timestamp)
		{
			// Data that is not a Hashtable changes nothing.
			Hashtable tables = data as Hashtable;
			if (tables == null)
			{
				return;
			}
			// Tables missing from the response keep their current rows. The order below matters
			// because event handlers of a later table see the earlier tables already updated in
			// this call, while later tables still hold old rows.
			if (tables.ContainsKey("user"))
			{
				// The user, city and alliance tables are written first, so handlers of the
				// following tables read current values from them.
				DB_User.Update(tables["user"], timestamp);
			}
			if (tables.ContainsKey("city"))
			{
				DB_City.Update(tables["city"], timestamp);
			}
			if (tables.ContainsKey("alliance"))
			{
				DB_Alliance.Update(tables["alliance"], timestamp);
			}
			if (tables.ContainsKey("user_benefit_param"))
			{
				DB_UserBenefitParam.Update(tables["user_benefit_param"], timestamp);
			}
			if (tables.ContainsKey("city_map"))
			{
				// CityMapDB raises onDataChanged during this call, while later tables such as
				// quest and hero still hold their previous rows.
				DB_CityMap.Update(tables["city_map"], timestamp);
			}
			if (tables.ContainsKey("quest"))
			{
				DB_Quest.Update(tables["quest"], timestamp);
			}
			if (tables.ContainsKey("demon_snipe"))
			{
				DB_DemonSnipe.Update(tables["demon_snipe"], timestamp);
			}
			if (tables.ContainsKey("strength_prove"))
			{
				DB_StrengthProve.Update(tables["strength_prove"], timestamp);
			}
			if (tables.ContainsKey("kings_road"))
			{
				DB_KingsRoad.Update(tables["kings_road"], timestamp);
			}
			if (tables.ContainsKey("kings_road_quest"))
			{
				DB_KingsRoadQuest.Update(tables["kings_road_quest"], timestamp);
			}
			if (tables.ContainsKey("fortune_herald"))
			{
				DB_FortuneHerald.Update(tables["fortune_herald"], timestamp);
			}
			if (tables.ContainsKey("fortune_herald_box"))
			{
				DB_FortuneHeraldBox.Update(tables["fortune_herald_box"], timestamp);
			}
			if (tables.ContainsKey("magic_energy_ladder"))
			{
				DB_MagicLadder.Update(tables["magic_energy_ladder"], timestamp);
			}
			if (tables.ContainsKey("holiday_carnival"))
			{
				DB_HolidayCarnival.Update(tables["holiday_carnival"], timestamp);
			}
			if (tables.ContainsKey("vip_package"))
			{
				DB_VIPPackage.Update(tables["vip_package"], timestamp);
			}
			if (tables.ContainsKey("gold_box"))
			{
				DB_GoldBox.Update(tables["gold_box"], timestamp);
			}
			if (tables.ContainsKey("alliance_decoration"))
			{
				DB_AllianceDecoration.Update(tables["alliance_decoration"], timestamp);
			}
			if (tables.ContainsKey("user_treasure_chest"))
			{
				DB_UserTreasureChest.Update(tables["user_treasure_chest"], timestamp);
			}
			if (tables.ContainsKey("alliance_fortress"))
			{
				DB_AllianceFortress.Update(tables["alliance_fortress"], timestamp);
			}
			if (tables.ContainsKey("benefit"))
			{
				DB_Local_Benefit.Update(tables["benefit"], timestamp);
			}
			if (tables.ContainsKey("stats"))
			{
				DB_Stats.Update(tables["stats"], timestamp);
			}
			if (tables.ContainsKey("zone_border"))
			{
				DB_ZoneBorder.Update(tables["zone_border"], timestamp);
			}
			if (tables.ContainsKey("hero"))
			{
				DB_hero.Update(tables["hero"], timestamp);
			}
			if (tables.ContainsKey("alliance_warehouse"))
			{
				DB_AllianceWarehouse.Update(tables["alliance_warehouse"], timestamp);
			}
			if (tables.ContainsKey("alliance_hospital"))
			{
				DB_AllianceHospital.Update(tables["alliance_hospital"], timestamp);
			}
			if (tables.ContainsKey("alliance_valhalla"))
			{
				DB_AllianceValhalla.Update(tables["alliance_valhalla"], timestamp);
			}
			if (tables.ContainsKey("march"))
			{
				DB_March.Update(tables["march"], timestamp);
			}
			if (tables.ContainsKey("rally"))
			{
				DB_Rally.Update(tables["rally"], timestamp);
			}
			if (tables.ContainsKey("alliance_temple"))
			{
				DB_AllianceTemple.Update(tables["alliance_temple"], timestamp);
			}
			if (tables.ContainsKey("alliance_super_mine"))
			{
				DB_AllianceSuperMine.Update(tables["alliance_super_mine"], timestamp);
			}
			if (tables.ContainsKey("alliance_magic"))
			{
				DB_AllianceMagic.Update(tables["alliance_magic"], timestamp);
			}
			if (tables.ContainsKey("legend_temple"))
			{
				DB_LegendTemple.Update(tables["legend_temple"], timestamp);
			}
			if (tables.ContainsKey("alliance_tech"))
			{
				DB_AllianceTech.Update(tables["alliance_tech"], timestamp);
			}
			if (tables.ContainsKey("timer_chest"))
			{
				DB_Local_TimerChest.Update(tables["timer_chest"], timestamp);
			}
			if (tables.ContainsKey("daily_actives"))
			{
				DB_DailyActives.Update(tables["daily_actives"], timestamp);
			}
			if (tables.ContainsKey("dragon_knight"))
			{
				DB_DragonKnight.Update(tables["dragon_knight"], timestamp);
			}
			if (tables.ContainsKey("dragon_knight_dungeon"))
			{
				DB_DragonKnightDungeon.Update(tables["dragon_knight_dungeon"], timestamp);
			}
			if (tables.ContainsKey("tactics"))
			{
				DB_Tactics.Update(tables["tactics"], timestamp);
			}
			if (tables.ContainsKey("tactics_skill"))
			{
				DB_TacticsSkill.Update(tables["tactics_skill"], timestamp);
			}
			if (tables.ContainsKey("legend_card"))
			{
				DB_LegendCard.Update(tables["legend_card"], timestamp);
			}
			if (tables.ContainsKey("dragon"))
			{
				DB_Dragon.Update(tables["dragon"], timestamp);
			}
			if (tables.ContainsKey("user_kingdom_quest"))
			{
				DB_UserKingdomQuest.Update(tables["user_kingdom_quest"], timestamp);
			}
			if (tables.ContainsKey("kingdom_quest"))
			{
				DB_KingdomQuest.Update(tables["kingdom_quest"], timestamp);
			}
			if (tables.ContainsKey("kingdom_quest_log"))
			{
				DB_KingdomQuestLog.Update(tables["kingdom_quest_log"], timestamp);
			}
			if (tables.ContainsKey("kingdom_revolution"))
			{
				DB_KingdomRevolution.Update(tables["kingdom_revolution"], timestamp);
			}
			if (tables.ContainsKey("kingdom_revolution_chest"))
			{
				DB_KingdomRevolutionChest.Update(tables["kingdom_revolution_chest"], timestamp);
			}
			if (tables.ContainsKey("expedition"))
			{
				DB_Expedition.Update(tables["expedition"], timestamp);
			}
			if (tables.ContainsKey("user_season_ticket"))
			{
				DB_UserSeasonTicket.Update(tables["user_season_ticket"], timestamp);
			}
			if (tables.ContainsKey("user_season_ticket_quest"))
			{
				DB_UserSeasonTicketQuest.Update(tables["user_season_ticket_quest"], timestamp);
			}
			// The gem and artifact tables come before the inventories, which come before items, so
			// an item handler sees current gear.
			if (tables.ContainsKey("gem"))
			{
				DB_Gems.Update(tables["gem"], timestamp);
			}
			if (tables.ContainsKey("artifact"))
			{
				DB_Artifact.Update(tables["artifact"], timestamp);
			}
			if (tables.ContainsKey("inventory"))
			{
				_heroInventory.Update(tables["inventory"], timestamp);
			}
			if (tables.ContainsKey("dk_inventory"))
			{
				_dragonKnightInventory.Update(tables["dk_inventory"], timestamp);
			}
			if (tables.ContainsKey("iap_lucky_card"))
			{
				DB_IapLuckyCard.Update(tables["iap_lucky_card"], timestamp);
			}
			if (tables.ContainsKey("iap_single_rebate"))
			{
				DB_IapSingleRebate.Update(tables["iap_single_rebate"], timestamp);
			}
			// Items are written after all other data tables, so handlers of the item events see
			// the rest of the response already applied.
			if (tables.ContainsKey("item"))
			{
				DB_Item.Update(tables["item"], timestamp);
			}
			// The activity value is passed with `as Hashtable`, so a value of another type arrives
			// as null.
			if (tables.ContainsKey("activity"))
			{
				ActivityManager.Instance.Decode(tables["activity"] as Hashtable);
			}
			// Jobs are decoded last, after every data table from the same response is written.
			if (tables.ContainsKey("job"))
			{
				JobManager.Instance.Decode(tables["job"]);
			}
		}

		/// <summary>
		/// 一张表的数据可以是一行（Hashtable）或多行（ArrayList）。
		/// </summary>
		public static List<Hashtable> Rows(object orgData)
		{
			// Tables arrive either as one row or as a list of rows, and every Update starts from
			// the list this builds.
			List<Hashtable> rows = new List<Hashtable>();
			Hashtable row = orgData as Hashtable;
			if (row != null)
			{
				// A single Hashtable becomes a list of one row.
				rows.Add(row);
			}
			ArrayList list = orgData as ArrayList;
			if (list != null)
			{
				// From a list, only its Hashtable items are kept. For example, [row1, "x", row2]
				// gives [row1, row2].
				foreach (object item in list)
				{
					if (item is Hashtable)
					{
						rows.Add((Hashtable)item);
					}
				}
			}
			// Null or any other type gives an empty list, so the caller's loop does nothing.
			return rows;
		}
	}
}
