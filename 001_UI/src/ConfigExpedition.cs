/*
 * Declares the expedition config rows and the tables that hold them. A stage row in the main table
 * links through its IDs to a layer row, the next stage row and three reward rows. Each of those is
 * looked up in a ConfigManager.inst table on first read and then kept in a private field. The
 * layer and main tables expose all their rows as one list, built once from the base dictionary and
 * sorted by internalId. The monster, player unit and reward tables only declare columns, with unit
 * groups, benefits and rewards read through custom-parsed types. Derived strings, such as asset
 * paths and the stage label, are also computed once and cached.
 */
using System;
using System.Collections.Generic;

/*
远征活动表结构
远征活动表
远征奖励表
远征活动总表
 */

/// <summary>
/// 远征活动总表，活动层级内容表
/// </summary>
public class ConfigExpeditionLayer : ConfigBase<ExpeditionLayerInfo>
{
    /// <summary>
    /// Cache behind AllList. It stays null until the first read and is never rebuilt after that, so
    /// rows added to m_infoDicByID later do not appear in it.
    /// </summary>
    List<ExpeditionLayerInfo> _list;
    public List<ExpeditionLayerInfo> AllList
    {
        get
        {
            if (_list == null)
            {
                _list = new List<ExpeditionLayerInfo>();
                var tor = m_infoDicByID.Values.GetEnumerator();
                while (tor.MoveNext())
                {
                    _list.Add(tor.Current);
                }
                // Sorts ascending by internalId. The sign of the difference gives -1, 0 or 1, so
                // ids 9 and 5 compare as 1 and id 5 comes first.
                _list.Sort((a, b) => { return Math.Sign(a.internalId - b.internalId); });
            }
            return _list;
        }
    }
}
/// <summary>
/// 远征活动总表数据信息类，活动层级内容表
/// </summary>
public class ExpeditionMainInfo : BaseInfo
{
    /// <summary>
    /// 层级编号
    /// </summary>
    [Config(Name = "layer_id")]
    public long LayerID;
    /// <summary>
    /// 关卡内等级
    /// </summary>
    [Config(Name = "level")]
    public long Level;
    /// <summary>
    /// 关卡编号
    /// </summary>
    [Config(Name = "num")]
    public long LevelNum;
    /// <summary>
    /// 下一个关卡ID
    /// </summary>
    [Config(Name = "next_id")]
    public long NextLevelID;
    /// <summary>
    /// 城堡名称
    /// </summary>
    [Config(Name = "name")]
    public string Name;
    /// <summary>
    /// 城堡等级
    /// </summary>
    [Config(Name = "city_level")]
    public long CityLevel;
    /// <summary>
    /// 城堡图标
    /// </summary>
    [Config(Name = "icon_castle")]
    public string IconCastle;
    /// <summary>
    /// 魔物图标
    /// </summary>
    [Config(Name = "icon")]
    public string Icon;
    /// <summary>
    /// 魔物形象
    /// </summary>
    [Config(Name = "image")]
    public string Image;
    /// <summary>
    /// 关卡内X坐标
    /// </summary>
    [Config(Name = "coordinate_x")]
    public long X;
    /// <summary>
    /// 关卡内Y坐标
    /// </summary>
    [Config(Name = "coordinate_y")]
    public long Y;
    /// <summary>
    /// 初始行军容量
    /// </summary>
    [Config(Name = "init_march_capacity")]
    public long InitMarchCapacity;
    /// <summary>
    /// 生产出玩家部队表ID
    /// </summary>
    [Config(Name = "player_unit_id")]
    public long PlayerUnitID;
    /// <summary>
    /// 魔物ID
    /// </summary>
    [Config(Name = "monster_id")]
    public long MonsterID;
    /// <summary>
    /// 闯关奖励ID
    /// </summary>
    [Config(Name = "step_reward_id")]
    public long StepRewardID;
    /// <summary>
    /// 战胜奖励ID
    /// </summary>
    [Config(Name = "base_reward_id")]
    public long BaseRewardID;
    /// <summary>
    /// 升级城堡奖励ID
    /// </summary>
    [Config(Name = "upgrade_reward_id")]
    public long UpgradeRewardID;


    /// <summary>
    /// 城堡名称(本地化)
    /// </summary>
    public string LocName { get { return Utils.XLAT(Name); } }
    /// <summary>
    /// 城堡图标路径
    /// </summary>
    string _cityIconPath;
    /// <summary>
    /// Built once from IconCastle, so a later change to IconCastle does not change the cached path.
    /// The monster icon and image paths below work the same way under the DemonInvasion folder.
    /// </summary>
    public string CityIconPath { get { if (_cityIconPath == null) { _cityIconPath = "Texture/Expedition/City/" + IconCastle; } return _cityIconPath; } }
    /// <summary>
    /// 魔物图标路径
    /// </summary>
    string _monsterIconPath;
    public string MonsterIconPath { get { if (_monsterIconPath == null) { _monsterIconPath = "Texture/DemonInvasion/" + Icon; } return _monsterIconPath; } }
    /// <summary>
    /// 魔物图像路径
    /// </summary>
    string _monsterImagePath;
    public string MonsterImagePath { get { if (_monsterImagePath == null) { _monsterImagePath = "Texture/DemonInvasion/" + Image; } return _monsterImagePath; } }

    /// <summary>
    /// Cache for LevelStr. Once filled it is never recomputed, even if Level or the layer row
    /// changes.
    /// </summary>
    string _levelStr;
    /// <summary>
    /// 当前关卡n-m形式求值
    /// </summary>
    public string LevelStr
    {
        get
        {
            if (_levelStr == null)
            {
                // Joins the layer number and the in-stage level, so layer 2 with level 3 gives
                // "2-3". This reads LayerInfo, so LayerID must resolve to a row in the layer
                // table.
                _levelStr = LayerInfo.Layer + "-" + Level;
            }
            return _levelStr;
        }
    }

    /// <summary>
    /// Cache for LayerInfo, which is looked up by LayerID on first read. A null lookup result is
    /// not remembered, so every read retries until a row is found. NextInfo and the three reward
    /// properties below follow the same pattern.
    /// </summary>
    ExpeditionLayerInfo _layerInfo;
    /// <summary>
    /// 层级
    /// </summary>
    public ExpeditionLayerInfo LayerInfo { get { if (_layerInfo == null) { _layerInfo = ConfigManager.inst.DB_Expedition_Layer.GetData(LayerID); } return _layerInfo; } }

    ExpeditionMainInfo _nextInfo;
    /// <summary>
    /// Looks up the next stage by NextLevelID in the main table itself, so stages can be walked one
    /// after another by following NextInfo.
    /// </summary>
    public ExpeditionMainInfo NextInfo { get { if (_nextInfo == null) { _nextInfo = ConfigManager.inst.DB_Expedition_Main.GetData(NextLevelID); } return _nextInfo; } }
    /// <summary>
    /// 闯关奖励
    /// </summary>
    ExpeditionRewardInfo _stepRewardInfo;
    /// <summary>
    /// Step reward row. BaseRewardInfo and UpgradeRewardInfo below read the same reward table, each
    /// with its own ID column.
    /// </summary>
    public ExpeditionRewardInfo StepRewardInfo { get { if (_stepRewardInfo == null) { _stepRewardInfo = ConfigManager.inst.DB_Expedition_Reward.GetData(StepRewardID); } return _stepRewardInfo; } }
    /// <summary>
    /// 战胜奖励
    /// </summary>
    ExpeditionRewardInfo _baseRewardInfo;
    public ExpeditionRewardInfo BaseRewardInfo { get { if (_baseRewardInfo == null) { _baseRewardInfo = ConfigManager.inst.DB_Expedition_Reward.GetData(BaseRewardID); } return _baseRewardInfo; } }
    /// <summary>
    /// 升级城堡奖励
    /// </summary>
    ExpeditionRewardInfo _upgradeRewardInfo;
    public ExpeditionRewardInfo UpgradeRewardInfo { get { if (_upgradeRewardInfo == null) { _upgradeRewardInfo = ConfigManager.inst.DB_Expedition_Reward.GetData(UpgradeRewardID); } return _upgradeRewardInfo; } }
}
/// <summary>
/// 远征活动总表，活动层级内容表
/// </summary>
public class ConfigExpeditionMain : ConfigBase<ExpeditionMainInfo>
{
    List<ExpeditionMainInfo> _list;
    public List<ExpeditionMainInfo> AllList
    {
        get
        {
            if (_list == null)
            {
                _list = new List<ExpeditionMainInfo>();
                var tor = m_infoDicByID.Values.GetEnumerator();
                while (tor.MoveNext())
                {
                    _list.Add(tor.Current);
                }
                // Uses the same ascending internalId order and build-once caching as the layer
                // table's AllList.
                _list.Sort((a, b) => { return Math.Sign(a.internalId - b.internalId); });
            }
            return _list;
        }
    }
}
/// <summary>
/// 远征魔物表，魔物ID，部队配置
/// </summary>
public class ExpeditionMonsterInfo : BaseInfo
{
    /// <summary>
    /// 部队编组
    /// </summary>
    [Config(Name = "unit", CustomParse = true, CustomType = typeof(UnitGroup))]
    public UnitGroup Unit;
    /// <summary>
    /// 属性加成
    /// </summary>
    [Config(Name = "benefit", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits Benefit;
}
/// <summary>
/// 远征魔物表，魔物ID，部队配置
/// </summary>
public class ConfigExpeditionMonster : ConfigBase<ExpeditionMonsterInfo>
{
}
/// <summary>
/// 远征玩家部队表，玩家部队ID，部队配置
/// </summary>
public class ExpeditionPlayerUnitInfo : BaseInfo
{
    /// <summary>
    /// 部队编组
    /// </summary>
    [Config(Name = "Units", CustomParse = true, CustomType = typeof(UnitGroup))]
    public UnitGroup Unit;
}
/// <summary>
/// 远征玩家部队表，玩家部队ID，部队配置
/// </summary>
public class ConfigExpeditionPlayerUnit : ConfigBase<ExpeditionPlayerUnitInfo>
{
}
/// <summary>
/// 远征奖励单表，通关奖励ID
/// </summary>
public class ExpeditionRewardInfo : BaseInfo
{
    /// <summary>
    /// 奖励
    /// </summary>
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}
/// <summary>
/// 远征奖励单表，通关奖励ID
/// </summary>
public class ConfigExpeditionReward : ConfigBase<ExpeditionRewardInfo>
{
}
