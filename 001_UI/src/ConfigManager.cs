/*
 * Gives one shared ConfigManager through inst, and each table property hands its private field and
 * a file name to Load. Load builds a table object once: it creates the object, stores it in the
 * field, then calls the object's BuildDB(object) by reflection with the Hashtable from LoadTable.
 * Later reads return the stored object, so each table is a per-manager cache filled on demand, in
 * the order the game first asks for tables. The equipment, equipment property and scroll tables
 * each keep two objects, and the GetEquipment methods choose between them and their files by
 * BagType.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 所有配表的入口。每张表在第一次取用时由AssetManager读取"TextAsset/Config/表名"（data目录下的JSON：
/// internalId -> {列名: 值}）并BuildDB；没有表文件时建一张空表。
/// 服务器下发的表可以直接Clear后BuildDB重建（见GoldBoxManager）。
/// </summary>
public class ConfigManager
{
	/// <summary>
	/// LoadTable puts this before the table name, so file item is requested from AssetManager as
	/// TextAsset/Config/item. Because it is public and const, other code can build the same path,
	/// and changing it moves every table at once.
	/// </summary>
	public const string CONFIG_PATH = "TextAsset/Config/";

	/// <summary>
	/// Stays null until inst is first read; nothing else assigns it.
	/// </summary>
	static ConfigManager _inst;

	/// <summary>
	/// Creates the manager on the first read and returns that same object on every later read.
	/// Creating it reads no file, because all table fields start null and each is filled only when
	/// its own property is read.
	/// </summary>
	public static ConfigManager inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new ConfigManager();
			}
			return _inst;
		}
	}

	/// <summary>
	/// Shared by every table property. The field comes in by ref, so the object built here is
	/// written straight into the caller's private field and stays there. T must have a
	/// parameterless constructor and a public instance method BuildDB that takes one object. The
	/// name is used only on the first call for a field; once the field is set, later calls return
	/// the same object whatever name they pass.
	/// </summary>
	T Load<T>(ref T table, string name) where T : class, new()
	{
		// A null field is the only trigger for a build, so each field's file is read at most once
		// per manager, and every later read costs just this check.
		if (table == null)
		{
			// The object is stored through the ref before BuildDB runs, so if BuildDB itself reads
			// the same property, it gets this object back instead of starting a second load.
			table = new T();
			// BuildDB is found by reflection with an exact single object parameter rather than
			// through a shared base type. This lets plain classes such as ConfigIAPPackage and
			// ConfigIAPPrice load the same way as the ConfigBase tables. A type with no such
			// public method gets null from GetMethod, and the Invoke call then throws. An
			// exception inside BuildDB reaches the caller wrapped in TargetInvocationException.
			typeof(T).GetMethod("BuildDB", new System.Type[] { typeof(object) }).Invoke(table, new object[] { LoadTable(name) });
		}
		return table;
	}

	/// <summary>
	/// 读取data/Config下的表文件，解析为Hashtable。
	/// </summary>
	public static Hashtable LoadTable(string name)
	{
		// The as cast turns a missing asset, or one that is not a TextAsset, into null rather than
		// an exception.
		TextAsset asset = AssetManager.Instance.Load(CONFIG_PATH + name, typeof(TextAsset)) as TextAsset;
		// Parsing is skipped for a null asset, and any parse result that is not a Hashtable also
		// ends as null through the as cast.
		Hashtable table = asset != null ? Utils.Json2Object(asset.text, true) as Hashtable : null;
		// Callers never get null here: an empty Hashtable is returned for a missing or unusable
		// file, so BuildDB receives a table with no rows rather than null.
		return table != null ? table : new Hashtable();
	}

	/// <summary>
	/// Each table is a private field plus a property that passes that field and a file name to
	/// Load. The string literal alone picks the data, e.g. DB_Audio reads TextAsset/Config/audio.
	/// </summary>
	ConfigAudio _Audio;
	public ConfigAudio DB_Audio { get { return Load(ref _Audio, "audio"); } }
	/// <summary>
	/// The file read here also backs DB_AllianceWarScoreReward, which returns this same object.
	/// </summary>
	ConfigAlliance1v1ScoreReward _Alliance1v1ScoreReward;
	public ConfigAlliance1v1ScoreReward DB_Alliance1v1ScoreReward { get { return Load(ref _Alliance1v1ScoreReward, "alliance1v1_score_reward"); } }
	ConfigAlliance1v1Shop _Alliance1v1Shop;
	public ConfigAlliance1v1Shop DB_Alliance1v1Shop { get { return Load(ref _Alliance1v1Shop, "alliance1v1_shop"); } }
	ConfigAllianceDisplayAppearance _AllianceDisplayAppearance;
	public ConfigAllianceDisplayAppearance DB_AllianceDisplayAppearance { get { return Load(ref _AllianceDisplayAppearance, "alliance_display_appearance"); } }
	/// <summary>
	/// The order of declaration has no effect on loading. Files load in the order the game first
	/// reads each property, and reading one property never loads its neighbours.
	/// </summary>
	ConfigAllianceDisplayGroup _AllianceDisplayGroup;
	public ConfigAllianceDisplayGroup DB_AllianceDisplayGroup { get { return Load(ref _AllianceDisplayGroup, "alliance_display_group"); } }
	ConfigAllianceDisplayMain _AllianceDisplayMain;
	public ConfigAllianceDisplayMain DB_AllianceDisplayMain { get { return Load(ref _AllianceDisplayMain, "alliance_display_main"); } }
	ConfigArmySkillLevel _ArmySkillLevel;
	public ConfigArmySkillLevel DB_ArmySkillLevel { get { return Load(ref _ArmySkillLevel, "army_skill_level"); } }
	ConfigArmySkillPoints _ArmySkillPoints;
	public ConfigArmySkillPoints DB_ArmySkillPoints { get { return Load(ref _ArmySkillPoints, "army_skill_points"); } }
	/// <summary>
	/// Unlike its neighbours, both the field and property names carry Config after the prefix, so a
	/// search for DB_HonorPass does not find it, though its file sits beside honor_pass_treasure.
	/// </summary>
	ConfigHonorPassTreasureOpenReward _ConfigHonorPassTreasureOpenReward;
	public ConfigHonorPassTreasureOpenReward DB_ConfigHonorPassTreasureOpenReward { get { return Load(ref _ConfigHonorPassTreasureOpenReward, "honor_pass_treasure_open_reward"); } }
	ConfigDailyDeedPriority _DailyDeedPriority;
	public ConfigDailyDeedPriority DB_DailyDeedPriority { get { return Load(ref _DailyDeedPriority, "daily_deed_priority"); } }
	ConfigAssistantSort _AssistantSort;
	public ConfigAssistantSort DB_AssistantSort { get { return Load(ref _AssistantSort, "assistant_sort"); } }
	ConfigAssistantType _AssistantType;
	public ConfigAssistantType DB_AssistantType { get { return Load(ref _AssistantType, "assistant_type"); } }
	ConfigAssistantGroup _AssistantGroup;
	public ConfigAssistantGroup DB_AssistantGroup { get { return Load(ref _AssistantGroup, "assistant_group"); } }
	ConfigAssistantMain _AssistantMain;
	public ConfigAssistantMain DB_AssistantMain { get { return Load(ref _AssistantMain, "assistant_main"); } }
	/// <summary>
	/// The four baptize tables are separate objects over separate files; reading one of them leaves
	/// the other three unloaded.
	/// </summary>
	ConfigEquipmentBaptize _EquipmentBaptize;
	public ConfigEquipmentBaptize DB_EquipmentBaptize { get { return Load(ref _EquipmentBaptize, "equipment_baptize"); } }
	ConfigEquipmentBaptizeGroup _EquipmentBaptizeGroup;
	public ConfigEquipmentBaptizeGroup DB_EquipmentBaptizeGroup { get { return Load(ref _EquipmentBaptizeGroup, "equipment_baptize_group"); } }
	ConfigEquipmentBaptizeLevel _EquipmentBaptizeLevel;
	public ConfigEquipmentBaptizeLevel DB_EquipmentBaptizeLevel { get { return Load(ref _EquipmentBaptizeLevel, "equipment_baptize_level"); } }
	ConfigEquipmentBaptizeSource _EquipmentBaptizeSource;
	public ConfigEquipmentBaptizeSource DB_EquipmentBaptizeSource { get { return Load(ref _EquipmentBaptizeSource, "equipment_baptize_source"); } }
	ConfigEventMonster _EventMonster;
	public ConfigEventMonster DB_EventMonster { get { return Load(ref _EventMonster, "event_monster"); } }
	ConfigEventMonsterGroup _EventMonsterGroup;
	public ConfigEventMonsterGroup DB_EventMonsterGroup { get { return Load(ref _EventMonsterGroup, "event_monster_group"); } }
	ConfigEventMonsterQuestMain _EventMonsterQuestMain;
	public ConfigEventMonsterQuestMain DB_EventMonsterQuestMain { get { return Load(ref _EventMonsterQuestMain, "event_monster_quest_main"); } }
	/// <summary>
	/// The property names here keep an underscore after Expedition, while the file names follow
	/// their own spelling, e.g. DB_Expedition_PlayerUnit reads expedition_player_unit.
	/// </summary>
	ConfigExpeditionGroup _Expedition_Group;
	public ConfigExpeditionGroup DB_Expedition_Group { get { return Load(ref _Expedition_Group, "expedition_group"); } }
	ConfigExpeditionLayer _Expedition_Layer;
	public ConfigExpeditionLayer DB_Expedition_Layer { get { return Load(ref _Expedition_Layer, "expedition_layer"); } }
	ConfigExpeditionMain _Expedition_Main;
	public ConfigExpeditionMain DB_Expedition_Main { get { return Load(ref _Expedition_Main, "expedition_main"); } }
	ConfigExpeditionPlayerUnit _Expedition_PlayerUnit;
	public ConfigExpeditionPlayerUnit DB_Expedition_PlayerUnit { get { return Load(ref _Expedition_PlayerUnit, "expedition_player_unit"); } }
	ConfigExpeditionReward _Expedition_Reward;
	public ConfigExpeditionReward DB_Expedition_Reward { get { return Load(ref _Expedition_Reward, "expedition_reward"); } }
	ConfigFortuneHeraldAlliance1v1 _FortuneHeraldAlliance1v1;
	public ConfigFortuneHeraldAlliance1v1 DB_FortuneHeraldAlliance1v1 { get { return Load(ref _FortuneHeraldAlliance1v1, "fortune_herald_alliance1v1"); } }
	ConfigFortuneHeraldAllianceWarfare _FortuneHeraldAllianceWarfare;
	public ConfigFortuneHeraldAllianceWarfare DB_FortuneHeraldAllianceWarfare { get { return Load(ref _FortuneHeraldAllianceWarfare, "fortune_herald_alliance_warfare"); } }
	ConfigFortuneHeraldDemonInvade _FortuneHeraldDemonInvade;
	public ConfigFortuneHeraldDemonInvade DB_FortuneHeraldDemonInvade { get { return Load(ref _FortuneHeraldDemonInvade, "fortune_herald_demon_invade"); } }
	ConfigFortuneHeraldGroup _FortuneHeraldGroup;
	public ConfigFortuneHeraldGroup DB_FortuneHeraldGroup { get { return Load(ref _FortuneHeraldGroup, "fortune_herald_group"); } }
	ConfigFortuneHeraldLayer _FortuneHeraldLayer;
	public ConfigFortuneHeraldLayer DB_FortuneHeraldLayer { get { return Load(ref _FortuneHeraldLayer, "fortune_herald_layer"); } }
	ConfigFortuneHeraldMagicTower _FortuneHeraldMagicTower;
	public ConfigFortuneHeraldMagicTower DB_FortuneHeraldMagicTower { get { return Load(ref _FortuneHeraldMagicTower, "fortune_herald_magic_tower"); } }
	ConfigFortuneHeraldRewards _FortuneHeraldRewards;
	public ConfigFortuneHeraldRewards DB_FortuneHeraldRewards { get { return Load(ref _FortuneHeraldRewards, "fortune_herald_rewards"); } }
	ConfigFortuneHeraldSacrifice _FortuneHeraldSacrifice;
	public ConfigFortuneHeraldSacrifice DB_FortuneHeraldSacrifice { get { return Load(ref _FortuneHeraldSacrifice, "fortune_herald_sacrifice"); } }
	/// <summary>
	/// ConfigGameConfig's GetLongValue, GetIntValue, GetDoubleValue and GetStringValue return the
	/// caller's default for an id with no row. That covers every id when game_config is absent and
	/// Load was handed an empty Hashtable.
	/// </summary>
	ConfigGameConfig _GameConfig;
	public ConfigGameConfig DB_GameConfig { get { return Load(ref _GameConfig, "game_config"); } }
	ConfigGoldenBoxDrop _GoldenBoxDrop;
	public ConfigGoldenBoxDrop DB_GoldenBoxDrop { get { return Load(ref _GoldenBoxDrop, "golden_box_drop"); } }
	ConfigGoldenBoxGlobalRankReward _GoldenBoxGlobalRankReward;
	public ConfigGoldenBoxGlobalRankReward DB_GoldenBoxGlobalRankReward { get { return Load(ref _GoldenBoxGlobalRankReward, "golden_box_global_rank_reward"); } }
	ConfigGoldenBoxMain _GoldenBoxMain;
	public ConfigGoldenBoxMain DB_GoldenBoxMain { get { return Load(ref _GoldenBoxMain, "golden_box_main"); } }
	ConfigGoldenBoxScoreReward _GoldenBoxScoreReward;
	public ConfigGoldenBoxScoreReward DB_GoldenBoxScoreReward { get { return Load(ref _GoldenBoxScoreReward, "golden_box_score_reward"); } }
	ConfigGoldenBoxServerRankReward _GoldenBoxServerRankReward;
	public ConfigGoldenBoxServerRankReward DB_GoldenBoxServerRankReward { get { return Load(ref _GoldenBoxServerRankReward, "golden_box_server_rank_reward"); } }
	ConfigIAP_PackageGroupCategory _IAPPackageGroupCategory;
	public ConfigIAP_PackageGroupCategory DB_IAPPackageGroupCategory { get { return Load(ref _IAPPackageGroupCategory, "iap_package_group_category"); } }
	ConfigIapSingleRebate _IapSingleRebate;
	public ConfigIapSingleRebate DB_IapSingleRebate { get { return Load(ref _IapSingleRebate, "iap_single_rebate"); } }
	/// <summary>
	/// ConfigItemCompose.GetItemComposeInfoListByComposeResultItemId scans every row of this table
	/// on each call, so callers in a loop pay a full scan per call.
	/// </summary>
	ConfigItemCompose _ItemCompose;
	public ConfigItemCompose DB_ItemCompose { get { return Load(ref _ItemCompose, "item_compose"); } }
	/// <summary>
	/// ConfigEquipmentGemInfo.ItemInfo reads through this property, so the first ItemInfo read on
	/// any gem loads the whole item file if nothing has read DB_Items before.
	/// </summary>
	ConfigItem _Items;
	public ConfigItem DB_Items { get { return Load(ref _Items, "item"); } }
	ConfigKDActivityAllianceLevel _KDActivityAllianceLevel;
	public ConfigKDActivityAllianceLevel DB_KDActivityAllianceLevel { get { return Load(ref _KDActivityAllianceLevel, "kd_activity_alliance_level"); } }
	ConfigKDActivityRankRewards _KDActivityRankRewards;
	public ConfigKDActivityRankRewards DB_KDActivityRankRewards { get { return Load(ref _KDActivityRankRewards, "kd_activity_rank_rewards"); } }
	ConfigKDActivityRefreshRelease _KDActivityRefreshRelease;
	public ConfigKDActivityRefreshRelease DB_KDActivityRefreshRelease { get { return Load(ref _KDActivityRefreshRelease, "kd_activity_refresh_release"); } }
	ConfigKDActivitySettlementRewards _KDActivitySettlementRewards;
	public ConfigKDActivitySettlementRewards DB_KDActivitySettlementRewards { get { return Load(ref _KDActivitySettlementRewards, "kd_activity_settlement_rewards"); } }
	/// <summary>
	/// Getters have no side effect after the first read and return the same object each time, so
	/// code may read a DB_ property as often as it likes instead of keeping its own copy.
	/// </summary>
	ConfigKDActivityTask _KDActivityTask;
	public ConfigKDActivityTask DB_KDActivityTask { get { return Load(ref _KDActivityTask, "kd_activity_task"); } }
	ConfigKDActivityTaskPlank _KDActivityTaskPlank;
	public ConfigKDActivityTaskPlank DB_KDActivityTaskPlank { get { return Load(ref _KDActivityTaskPlank, "kd_activity_task_plank"); } }
	ConfigKDActivityTaskRewards _KDActivityTaskRewards;
	public ConfigKDActivityTaskRewards DB_KDActivityTaskRewards { get { return Load(ref _KDActivityTaskRewards, "kd_activity_task_rewards"); } }
	ConfigKingdomBoss _KingdomBoss;
	public ConfigKingdomBoss DB_KingdomBoss { get { return Load(ref _KingdomBoss, "kingdom_boss"); } }
	ConfigLuckyCardPayReward _LuckyCardPayReward;
	public ConfigLuckyCardPayReward DB_LuckyCardPayReward { get { return Load(ref _LuckyCardPayReward, "lucky_card_pay_reward"); } }
	ConfigLuckyCardReq _LuckyCardReq;
	public ConfigLuckyCardReq DB_LuckyCardReq { get { return Load(ref _LuckyCardReq, "lucky_card_req"); } }
	ConfigMagicEnergyLadder _MagicEnergyLadder;
	public ConfigMagicEnergyLadder DB_MagicEnergyLadder { get { return Load(ref _MagicEnergyLadder, "magic_energy_ladder"); } }
	ConfigPowerActivityBasics _PowerActivityBasics;
	public ConfigPowerActivityBasics DB_PowerActivityBasics { get { return Load(ref _PowerActivityBasics, "power_activity_basics"); } }
	ConfigPowerActivityParticular _PowerActivityParticular;
	public ConfigPowerActivityParticular DB_PowerActivityParticular { get { return Load(ref _PowerActivityParticular, "power_activity_particular"); } }
	ConfigProperties _Properties;
	public ConfigProperties DB_Properties { get { return Load(ref _Properties, "properties"); } }
	ConfigRewardsSpecial _RewardsSpecial;
	public ConfigRewardsSpecial DB_RewardsSpecial { get { return Load(ref _RewardsSpecial, "rewards_special"); } }
	ConfigShop _Shop;
	public ConfigShop DB_Shop { get { return Load(ref _Shop, "shop"); } }
	ConfigSpecialItemDropGroup _SpecialItemDropGroup;
	public ConfigSpecialItemDropGroup DB_SpecialItemDropGroup { get { return Load(ref _SpecialItemDropGroup, "special_item_drop_group"); } }
	ConfigActivityMainSub _ActivityMainSub;
	public ConfigActivityMainSub DB_ActivityMainSub { get { return Load(ref _ActivityMainSub, "activity_main_sub"); } }
	/// <summary>
	/// An alias with no field of its own: it returns the object of DB_Alliance1v1ScoreReward,
	/// loading alliance1v1_score_reward if needed. Both names therefore see the same rows, and no
	/// separate file is read for this one.
	/// </summary>
	public ConfigAlliance1v1ScoreReward DB_AllianceWarScoreReward { get { return DB_Alliance1v1ScoreReward; } }
	ConfigMagicTowerMain _MagicTowerMain;
	public ConfigMagicTowerMain DB_MagicTowerMain { get { return Load(ref _MagicTowerMain, "magic_tower_main"); } }
	ConfigPlotVideo _PlotVideo;
	public ConfigPlotVideo DB_PlotVideo { get { return Load(ref _PlotVideo, "plot_video"); } }
	ConfigWorldEncount _WorldEncount;
	public ConfigWorldEncount DB_WorldEncount { get { return Load(ref _WorldEncount, "world_encount"); } }
	/// <summary>
	/// Each honor pass table maps to one honor_pass_ file; the treasure open reward table that
	/// belongs with them is declared earlier under a name with a Config prefix.
	/// </summary>
	ConfigHonorPassChallenge _HonorPassChallenge;
	public ConfigHonorPassChallenge DB_HonorPassChallenge { get { return Load(ref _HonorPassChallenge, "honor_pass_challenge"); } }
	ConfigHonorPassChallengeCategory _HonorPassChallengeCategory;
	public ConfigHonorPassChallengeCategory DB_HonorPassChallengeCategory { get { return Load(ref _HonorPassChallengeCategory, "honor_pass_challenge_category"); } }
	ConfigHonorPassGroup _HonorPassGroup;
	public ConfigHonorPassGroup DB_HonorPassGroup { get { return Load(ref _HonorPassGroup, "honor_pass_group"); } }
	ConfigHonorPassLevel _HonorPassLevel;
	public ConfigHonorPassLevel DB_HonorPassLevel { get { return Load(ref _HonorPassLevel, "honor_pass_level"); } }
	ConfigHonorPassMain _HonorPassMain;
	public ConfigHonorPassMain DB_HonorPassMain { get { return Load(ref _HonorPassMain, "honor_pass_main"); } }
	ConfigHonorPassSeason _HonorPassSeason;
	public ConfigHonorPassSeason DB_HonorPassSeason { get { return Load(ref _HonorPassSeason, "honor_pass_season"); } }
	ConfigHonorPassTreasure _HonorPassTreasure;
	public ConfigHonorPassTreasure DB_HonorPassTreasure { get { return Load(ref _HonorPassTreasure, "honor_pass_treasure"); } }
	/// <summary>
	/// ConfigBuilding loads from building; building_idle, building_idle_common and building_statue
	/// are separate objects declared further down.
	/// </summary>
	ConfigBuilding _Building;
	public ConfigBuilding DB_Building { get { return Load(ref _Building, "building"); } }
	ConfigLordTitleMain _LordTitleMain;
	public ConfigLordTitleMain DB_LordTitleMain { get { return Load(ref _LordTitleMain, "lord_title_main"); } }
	ConfigUnit_Statistics _Unit_Statistics;
	public ConfigUnit_Statistics DB_Unit_Statistics { get { return Load(ref _Unit_Statistics, "unit_statistics"); } }
	ConfigQuestLinkHud _QuestLinkHud;
	public ConfigQuestLinkHud DB_QuestLinkHud { get { return Load(ref _QuestLinkHud, "quest_link_hud"); } }
	/// <summary>
	/// These four IAP classes are not ConfigBase tables. Load reaches their own BuildDB(object),
	/// which has ConfigParse key each row by its string id column and also fill a second,
	/// long-keyed dictionary.
	/// </summary>
	ConfigIAPPackage _IAPPackage;
	public ConfigIAPPackage DB_IAPPackage { get { return Load(ref _IAPPackage, "iap_package"); } }
	ConfigIAPPackageGroup _IAPPackageGroup;
	public ConfigIAPPackageGroup DB_IAPPackageGroup { get { return Load(ref _IAPPackageGroup, "iap_package_group"); } }
	ConfigIAPPrice _IAPPrice;
	/// <summary>
	/// The iap_price rows are ConfigIAPFakePriceInfo; GetPriceInfos copies them from the long-keyed
	/// dictionary into a new list on each call.
	/// </summary>
	public ConfigIAPPrice DB_IAPPrice { get { return Load(ref _IAPPrice, "iap_price"); } }
	ConfigIAPPaymentLevel _IAPPaymentLevel;
	/// <summary>
	/// GetLevel on this table gives 0 for a pay id it does not hold; the table behind
	/// DB_IAPPaymentLevel_New keys by internalId instead.
	/// </summary>
	public ConfigIAPPaymentLevel DB_IAPPaymentLevel { get { return Load(ref _IAPPaymentLevel, "iap_payment_level"); } }
	ConfigActivitySevenDayQuestChest _ActivitySevenDayQuestChest;
	public ConfigActivitySevenDayQuestChest DB_ActivitySevenDayQuestChest { get { return Load(ref _ActivitySevenDayQuestChest, "activity_seven_day_quest_chest"); } }
	ConfigActivitySevenDayQuestMain _ActivitySevenDayQuestMain;
	public ConfigActivitySevenDayQuestMain DB_ActivitySevenDayQuestMain { get { return Load(ref _ActivitySevenDayQuestMain, "activity_seven_day_quest_main"); } }
	ConfigActivitySevenDayQuestTab _ActivitySevenDayQuestTab;
	public ConfigActivitySevenDayQuestTab DB_ActivitySevenDayQuestTab { get { return Load(ref _ActivitySevenDayQuestTab, "activity_seven_day_quest_tab"); } }
	ConfigAlliance1v1Buildings _Alliance1v1Buildings;
	public ConfigAlliance1v1Buildings DB_Alliance1v1Buildings { get { return Load(ref _Alliance1v1Buildings, "alliance1v1_buildings"); } }
	ConfigAlliance1v1Monster _Alliance1v1Monster;
	public ConfigAlliance1v1Monster DB_Alliance1v1Monster { get { return Load(ref _Alliance1v1Monster, "alliance1v1_monster"); } }
	ConfigAlliance1v1Rewards _Alliance1v1Rewards;
	public ConfigAlliance1v1Rewards DB_Alliance1v1Rewards { get { return Load(ref _Alliance1v1Rewards, "alliance1v1_rewards"); } }
	ConfigEquipmentGemHandbook _GemHandbook;
	public ConfigEquipmentGemHandbook DB_GemHandbook { get { return Load(ref _GemHandbook, "gem_handbook"); } }
	ConfigEquipmentGemHandbookSort _GemHandbookSort;
	public ConfigEquipmentGemHandbookSort DB_GemHandbookSort { get { return Load(ref _GemHandbookSort, "gem_handbook_sort"); } }
	ConfigActivitySevenDayGroup _ActivitySevenDayGroup;
	public ConfigActivitySevenDayGroup DB_ActivitySevenDayGroup { get { return Load(ref _ActivitySevenDayGroup, "activity_seven_day_group"); } }

	/// <summary>
	/// Three table kinds keep one object per bag. These fields have no DB_ property and are reached
	/// only through the GetEquipment methods below, which pick the field and file together.
	/// </summary>
	ConfigEquipmentMain _EquipmentMain;
	ConfigEquipmentMain _DKEquipmentMain;
	ConfigEquipmentProperty _EquipmentProperty;
	ConfigEquipmentProperty _DKEquipmentProperty;
	ConfigEquipmentScroll _EquipmentScroll;
	ConfigEquipmentScroll _DKEquipmentScroll;

	/// <summary>
	/// 装备表：英雄装备或龙骑士装备（"dk_"开头的表）。
	/// </summary>
	public ConfigEquipmentMain GetEquipmentMain(BagType bagType)
	{
		// Only BagType.DragonKnight selects the dk_ file; every other BagType value reads the hero
		// table. Both objects can be loaded at the same time, each at most once.
		return bagType == BagType.DragonKnight ? Load(ref _DKEquipmentMain, "dk_equipment_main") : Load(ref _EquipmentMain, "equipment_main");
	}

	public ConfigEquipmentProperty GetEquipmentProperty(BagType bagType)
	{
		// Uses the same bag switch as GetEquipmentMain. For example,
		// GetEquipmentProperty(BagType.DragonKnight) fills _DKEquipmentProperty from
		// dk_equipment_property, and a later call with any other bag loads equipment_property into
		// _EquipmentProperty on its own.
		return bagType == BagType.DragonKnight ? Load(ref _DKEquipmentProperty, "dk_equipment_property") : Load(ref _EquipmentProperty, "equipment_property");
	}

	public ConfigEquipmentScroll GetEquipmentScroll(BagType bagType)
	{
		// ConfigEquipmentScrollInfo.ImagePath takes a BagType of its own, separate from the one
		// that chooses the file here.
		return bagType == BagType.DragonKnight ? Load(ref _DKEquipmentScroll, "dk_equipment_scroll") : Load(ref _EquipmentScroll, "equipment_scroll");
	}
	ConfigBenefitCalc _BenefitCalc;
	public ConfigBenefitCalc DB_BenefitCalc { get { return Load(ref _BenefitCalc, "benefit_calc"); } }
	ConfigVIP_Level _VIP_Level;
	public ConfigVIP_Level DB_VIP_Level { get { return Load(ref _VIP_Level, "vip_level"); } }
	ConfigTempleSkill _TempleSkill;
	public ConfigTempleSkill DB_TempleSkill { get { return Load(ref _TempleSkill, "temple_skill"); } }
	ConfigAllianceBuildings _AllianceBuildings;
	public ConfigAllianceBuildings DB_AllianceBuildings { get { return Load(ref _AllianceBuildings, "alliance_buildings"); } }
	ConfigWorldBoss _WorldBoss;
	public ConfigWorldBoss DB_WorldBoss { get { return Load(ref _WorldBoss, "world_boss"); } }
	ConfigWonderScoreMain _WonderScoreMain;
	public ConfigWonderScoreMain DB_WonderScoreMain { get { return Load(ref _WonderScoreMain, "wonder_score_main"); } }
	ConfigDemonInvadeGroup _demonInvadeGroup;
	public ConfigDemonInvadeGroup DB_demonInvadeGroup { get { return Load(ref _demonInvadeGroup, "demon_invade_group"); } }
	ConfigDemonInvadeMain _demonInvadeMain;
	public ConfigDemonInvadeMain DB_demonInvadeMain { get { return Load(ref _demonInvadeMain, "demon_invade_main"); } }
	ConfigDemonInvadeRewards _DemonInvadeRewards;
	public ConfigDemonInvadeRewards DB_DemonInvadeRewards { get { return Load(ref _DemonInvadeRewards, "demon_invade_rewards"); } }
	ConfigDemonInvadeMonsterMain _demonInvadeMonsterMain;
	public ConfigDemonInvadeMonsterMain DB_demonInvadeMonsterMain { get { return Load(ref _demonInvadeMonsterMain, "demon_invade_monster_main"); } }
	ConfigDemonInvadeMonsterType _demonInvadeMonsterType;
	public ConfigDemonInvadeMonsterType DB_demonInvadeMonsterType { get { return Load(ref _demonInvadeMonsterType, "demon_invade_monster_type"); } }
	/// <summary>
	/// One table serves every bag: its rows carry bag_type, and GetLessEqual and GetGreater filter
	/// on it, unlike the equipment tables above, which keep one file per bag.
	/// </summary>
	ConfigEquipmentSuitEnhance _EquipmentSuitEnhance;
	public ConfigEquipmentSuitEnhance DB_EquipmentSuitEnhance { get { return Load(ref _EquipmentSuitEnhance, "equipment_suit_enhance"); } }
	/// <summary>
	/// GetEquipmentSuitEffectMap sorts a fresh FindAll result by number_required on each call, so
	/// the stored rows are never reordered.
	/// </summary>
	ConfigEquipmentSuitMain _EquipmentSuitMain;
	public ConfigEquipmentSuitMain DB_EquipmentSuitMain { get { return Load(ref _EquipmentSuitMain, "equipment_suit_main"); } }
	ConfigEquipmentSuitGroup _EquipmentSuitGroup;
	public ConfigEquipmentSuitGroup DB_EquipmentSuitGroup { get { return Load(ref _EquipmentSuitGroup, "equipment_suit_group"); } }
	ConfigSmithBlessingBenefit _smithBlessingBenefit;
	public ConfigSmithBlessingBenefit DB_smithBlessingBenefit { get { return Load(ref _smithBlessingBenefit, "smith_blessing_benefit"); } }
	ConfigBuildingIdle _BuildingIdle;
	public ConfigBuildingIdle DB_BuildingIdle { get { return Load(ref _BuildingIdle, "building_idle"); } }
	ConfigBuildingIdleCommon _BuildingIdleCommon;
	public ConfigBuildingIdleCommon DB_BuildingIdleCommon { get { return Load(ref _BuildingIdleCommon, "building_idle_common"); } }
	/// <summary>
	/// ConfigEquipmentGemInfo.NextLevelInfo reads this same property to follow next_id, so walking
	/// a gem's upgrade chain stays inside this one object; a next_id of 0 or less ends the chain
	/// with null.
	/// </summary>
	ConfigEquipmentGem _EquipmentGem;
	public ConfigEquipmentGem DB_EquipmentGem { get { return Load(ref _EquipmentGem, "equipment_gem"); } }
	/// <summary>
	/// ConfigLookup.GetImage gives an empty string, not null, for a null or unknown id.
	/// </summary>
	ConfigLookup _Lookup;
	public ConfigLookup DB_Lookup { get { return Load(ref _Lookup, "lookup"); } }
	/// <summary>
	/// The indexer on this table returns null for a null id before any lookup.
	/// </summary>
	ConfigKingdomDefinitions _KingdomDefinitions;
	public ConfigKingdomDefinitions DB_KingdomDefinitions { get { return Load(ref _KingdomDefinitions, "kingdom_definitions"); } }
	ConfigAbyssMine _AbyssMine;
	public ConfigAbyssMine DB_AbyssMine { get { return Load(ref _AbyssMine, "abyss_mine"); } }
	ConfigTile_Statistics _Tile_Statistics;
	public ConfigTile_Statistics DB_Tile_Statistics { get { return Load(ref _Tile_Statistics, "tile_statistics"); } }
	ConfigCastleDisplayGroup _CastleDisplayGroup;
	public ConfigCastleDisplayGroup DB_CastleDisplayGroup { get { return Load(ref _CastleDisplayGroup, "castle_display_group"); } }
	ConfigCastleDisplayMain _CastleDisplayMain;
	public ConfigCastleDisplayMain DB_CastleDisplayMain { get { return Load(ref _CastleDisplayMain, "castle_display_main"); } }
	ConfigDragonKnightLevel _DragonKnightLevel;
	public ConfigDragonKnightLevel DB_DragonKnightLevel { get { return Load(ref _DragonKnightLevel, "dragon_knight_level"); } }
	ConfigCasinoJackpot _CasinoJackpot;
	public ConfigCasinoJackpot DB_CasinoJackpot { get { return Load(ref _CasinoJackpot, "casino_jackpot"); } }
	/// <summary>
	/// The field for army_skill is declared here, but its property DB_ArmySkill comes after the
	/// dragon tables. The pair works like any other, since only the field and file name matter to
	/// Load.
	/// </summary>
	ConfigArmySkill _ArmySkill;
	ConfigAvalonArtifact _AvalonArtifact;
	public ConfigAvalonArtifact DB_AvalonArtifact { get { return Load(ref _AvalonArtifact, "avalon_artifact"); } }
	ConfigAvalonArtifactSlot _AvalonArtifactSlot;
	public ConfigAvalonArtifactSlot DB_AvalonArtifactSlot { get { return Load(ref _AvalonArtifactSlot, "avalon_artifact_slot"); } }
	ConfigDragonEmblem _DragonEmblem;
	public ConfigDragonEmblem DB_DragonEmblem { get { return Load(ref _DragonEmblem, "dragon_emblem"); } }
	ConfigDragonEmblemSlot _DragonEmblemSlot;
	public ConfigDragonEmblemSlot DB_DragonEmblemSlot { get { return Load(ref _DragonEmblemSlot, "dragon_emblem_slot"); } }
	ConfigDragonSkillMain _ConfigDragonSkillMain;
	public ConfigDragonSkillMain DB_ConfigDragonSkillMain { get { return Load(ref _ConfigDragonSkillMain, "dragon_skill_main"); } }
	public ConfigArmySkill DB_ArmySkill { get { return Load(ref _ArmySkill, "army_skill"); } }
	ConfigBuildingStatue _BuildingStatue;
	public ConfigBuildingStatue DB_BuildingStatue { get { return Load(ref _BuildingStatue, "building_statue"); } }
	ConfigParliament _Parliament;
	public ConfigParliament DB_Parliament { get { return Load(ref _Parliament, "parliament"); } }
	ConfigParliamentHeroStar _ParliamentHeroStar;
	public ConfigParliamentHeroStar DB_ParliamentHeroStar { get { return Load(ref _ParliamentHeroStar, "parliament_hero_star"); } }
	ConfigParliamentHero _ParliamentHero;
	public ConfigParliamentHero DB_ParliamentHero { get { return Load(ref _ParliamentHero, "parliament_hero"); } }
	ConfigParliamentHeroArtifact _ParliamentHeroArtifact;
	public ConfigParliamentHeroArtifact DB_ParliamentHeroArtifact { get { return Load(ref _ParliamentHeroArtifact, "parliament_hero_artifact"); } }
	ConfigParliamentSuitGroup _ParliamentSuitGroup;
	public ConfigParliamentSuitGroup DB_ParliamentSuitGroup { get { return Load(ref _ParliamentSuitGroup, "parliament_suit_group"); } }
	ConfigKingdomBuff _KingdomBuff;
	public ConfigKingdomBuff DB_KingdomBuff { get { return Load(ref _KingdomBuff, "kingdom_buff"); } }
	ConfigArtifact _Artifact;
	public ConfigArtifact DB_Artifact { get { return Load(ref _Artifact, "artifact"); } }
	/// <summary>
	/// ConfigIAPRewards.Get returns null without a lookup while its internalId dictionary is null.
	/// </summary>
	ConfigIAPRewards _IAPRewards;
	public ConfigIAPRewards DB_IAPRewards { get { return Load(ref _IAPRewards, "iap_rewards"); } }
	/// <summary>
	/// GetDataList on this table copies InfoList into a new array on each call.
	/// </summary>
	ConfigIAPGold _IAPGold;
	public ConfigIAPGold DB_IAPGold { get { return Load(ref _IAPGold, "iap_gold"); } }
	ConfigIapSpecial _IapSpecial;
	public ConfigIapSpecial DB_IapSpecial { get { return Load(ref _IapSpecial, "iap_special"); } }
	ConfigPackageMigrateRewards _PackageMigrateRewards;
	public ConfigPackageMigrateRewards DB_PackageMigrateRewards { get { return Load(ref _PackageMigrateRewards, "package_migrate_rewards"); } }
	/// <summary>
	/// Two objects of the same class over different files, each with its own field, so rows of
	/// iap_platform_new never show through DB_IAPPlatform, nor the reverse. In whichever one is
	/// used, ConfigIAPPlatform.Get matches the platform column as ios on an iPhone and android
	/// elsewhere.
	/// </summary>
	ConfigIAPPlatform _IAPPlatform;
	public ConfigIAPPlatform DB_IAPPlatform { get { return Load(ref _IAPPlatform, "iap_platform"); } }
	ConfigIAPPlatform _IAPPlatform_New;
	public ConfigIAPPlatform DB_IAPPlatform_New { get { return Load(ref _IAPPlatform_New, "iap_platform_new"); } }
	ConfigHero_Equipment _Hero_Equipment;
	public ConfigHero_Equipment DB_Hero_Equipment { get { return Load(ref _Hero_Equipment, "hero_equipment"); } }
	ConfigWorldFlag _WorldFlag;
	public ConfigWorldFlag DB_WorldFlag { get { return Load(ref _WorldFlag, "world_flag"); } }
	/// <summary>
	/// ConfigIAPPaymentLevelNew keys by internalId, while DB_IAPPaymentLevel keys by string pay id;
	/// the two are separate objects over separate files.
	/// </summary>
	ConfigIAPPaymentLevelNew _IAPPaymentLevel_New;
	public ConfigIAPPaymentLevelNew DB_IAPPaymentLevel_New { get { return Load(ref _IAPPaymentLevel_New, "iap_payment_level_new"); } }
	ConfigAllianceBoss _AllianceBoss;
	public ConfigAllianceBoss DB_AllianceBoss { get { return Load(ref _AllianceBoss, "alliance_boss"); } }
	/// <summary>
	/// ConfigKingSkill.GetByType returns the first row of the type in row order, or null when none
	/// matches.
	/// </summary>
	ConfigKingSkill _KingSkill;
	public ConfigKingSkill DB_KingSkill { get { return Load(ref _KingSkill, "king_skill"); } }
	ConfigDailyActivies _DailyActivies;
	public ConfigDailyActivies DB_DailyActivies { get { return Load(ref _DailyActivies, "daily_activies"); } }
	ConfigBuff _Buff;
	public ConfigBuff DB_Buff { get { return Load(ref _Buff, "buff"); } }
	ConfigSuperLoginMain _SuperLoginMain;
	public ConfigSuperLoginMain DB_SuperLoginMain { get { return Load(ref _SuperLoginMain, "super_login_main"); } }
	ConfigSuperLoginGroup _SuperLoginGroup;
	public ConfigSuperLoginGroup DB_SuperLoginGroup { get { return Load(ref _SuperLoginGroup, "super_login_group"); } }
	ConfigParliamentHeroCard _ParliamentHeroCard;
	public ConfigParliamentHeroCard DB_ParliamentHeroCard { get { return Load(ref _ParliamentHeroCard, "parliament_hero_card"); } }
	ConfigMerlinTrialsMain _MerlinTrialsMain;
	public ConfigMerlinTrialsMain DB_MerlinTrialsMain { get { return Load(ref _MerlinTrialsMain, "merlin_trials_main"); } }
	ConfigTimeLimitGoalScoreMain _TimeLimitGoalScoreMain;
	public ConfigTimeLimitGoalScoreMain DB_TimeLimitGoalScoreMain { get { return Load(ref _TimeLimitGoalScoreMain, "time_limit_goal_score_main"); } }
	ConfigTimeLimitGoalGroup _TimeLimitGoalGroup;
	public ConfigTimeLimitGoalGroup DB_TimeLimitGoalGroup { get { return Load(ref _TimeLimitGoalGroup, "time_limit_goal_group"); } }
	ConfigTimeLimitGoalMain _TimeLimitGoalMain;
	public ConfigTimeLimitGoalMain DB_TimeLimitGoalMain { get { return Load(ref _TimeLimitGoalMain, "time_limit_goal_main"); } }
	/// <summary>
	/// The dragon and dragon skill group properties keep the DB_Config prefix, as does
	/// DB_ConfigDragonSkillMain, declared earlier.
	/// </summary>
	ConfigDragon _ConfigDragon;
	public ConfigDragon DB_ConfigDragon { get { return Load(ref _ConfigDragon, "dragon"); } }
	ConfigDragonSkillGroup _ConfigDragonSkillGroup;
	public ConfigDragonSkillGroup DB_ConfigDragonSkillGroup { get { return Load(ref _ConfigDragonSkillGroup, "dragon_skill_group"); } }
	/// <summary>
	/// These three dungeon properties and DungeonChapterStep drop the DB_ prefix, while
	/// DB_DungeonChest between them keeps it, so code that reaches dungeon tables uses both
	/// spellings.
	/// </summary>
	ConfigDungeonStage _DungeonStage;
	public ConfigDungeonStage DungeonStage { get { return Load(ref _DungeonStage, "dungeon_stage"); } }
	/// <summary>
	/// ConfigDungeonLevel.GetData(chapter, stage) scans the rows for the first one with both values
	/// equal and returns null when none does.
	/// </summary>
	ConfigDungeonLevel _DungeonLevel;
	public ConfigDungeonLevel DungeonLevel { get { return Load(ref _DungeonLevel, "dungeon_level"); } }
	ConfigDungeonMonsterGroup _DungeonMonsterGroup;
	public ConfigDungeonMonsterGroup DungeonMonsterGroup { get { return Load(ref _DungeonMonsterGroup, "dungeon_monster_group"); } }
	ConfigDungeonChest _DungeonChest;
	public ConfigDungeonChest DB_DungeonChest { get { return Load(ref _DungeonChest, "dungeon_chest"); } }
	/// <summary>
	/// ConfigDropMain builds a new list on each call by scanning every row for the drop group, so a
	/// group with no rows gives an empty list, not null.
	/// </summary>
	ConfigDropMain _DropMain;
	public ConfigDropMain DB_DropMain { get { return Load(ref _DropMain, "drop_main"); } }
	ConfigQuest _Quest;
	public ConfigQuest DB_Quest { get { return Load(ref _Quest, "quest"); } }
	ConfigQuestGroup _QuestGroup;
	public ConfigQuestGroup DB_QuestGroup { get { return Load(ref _QuestGroup, "quest_group"); } }
	/// <summary>
	/// ConfigDungeonChapterStep.GetByStep returns the first row whose Step matches, or null.
	/// </summary>
	ConfigDungeonChapterStep _DungeonChapterStep;
	public ConfigDungeonChapterStep DungeonChapterStep { get { return Load(ref _DungeonChapterStep, "dungeon_chapter_step"); } }
	/// <summary>
	/// To add a table, pair a private field with a property that calls Load with the file name; the
	/// table's class needs a parameterless constructor and a public BuildDB(object).
	/// </summary>
	ConfigFestivalVisit _FestivalVisit;
	public ConfigFestivalVisit DB_FestivalVisit { get { return Load(ref _FestivalVisit, "festival_visit"); } }
}
