/// <summary>
/// 装备强化表（equipment_property / dk_equipment_property）的一行：某装备某强化等级的加成与花费，
/// ID为"装备ID_等级"。
/// </summary>
public class ConfigEquipmentPropertyInfo : BaseInfo
{
	[Config(Name = "equip_id")]
	public long equipID;
	/// <summary>
	/// Together with equip_id, this is the key ConfigEquipmentProperty searches on, both for one
	/// level's row and for the highest level.
	/// </summary>
	[Config(Name = "enhance_level")]
	public int enhanceLevel;
	/// <summary>
	/// benefits and Materials have no initializer here, so they stay null until the custom parse
	/// sets them.
	/// </summary>
	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits;
	[Config(Name = "materials", CustomParse = true, CustomType = typeof(Materials))]
	public Materials Materials;
	[Config(Name = "expend_score")]
	public long expendScore;
	[Config(Name = "forge_duration")]
	public long forgeDuration;
	[Config(Name = "scroll_id")]
	public long scrollID;
	[Config(Name = "scroll_value")]
	public long scrollValue;
	[Config(Name = "steel_value")]
	public long steelValue;
}
