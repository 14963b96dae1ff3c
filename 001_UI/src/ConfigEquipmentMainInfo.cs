/// <summary>
/// 装备表（equipment_main / dk_equipment_main）的一行；internalId与装备的物品internalId相同。
/// </summary>
public class ConfigEquipmentMainInfo : BaseInfo
{
	[Config(Name = "loc_name_id")]
	public string Loc_Name_Id;
	[Config(Name = "image")]
	public string Image;
	[Config(Name = "type")]
	public int type;
	[Config(Name = "quality")]
	public int quality;
	[Config(Name = "hero_level_min")]
	public int heroLevelMin;
	[Config(Name = "priority")]
	public int priority;
	[Config(Name = "tendency")]
	public int tendency;
	/// <summary>
	/// Rows that share this value are the ones ConfigEquipmentMain.GetAllInEquipmentSuit returns
	/// together.
	/// </summary>
	[Config(Name = "suit_group")]
	public long suitGroup;
	[Config(Name = "smith_blessing_id")]
	public long smithBlessingID;
	[Config(Name = "item_id")]
	public long itemID;
	[Config(Name = "equipment_handbook_id")]
	public long equipmentHandbookid;
	[Config(Name = "gem_slot_conditions", CustomParse = true, CustomType = typeof(GemSlotConditions))]
	public GemSlotConditions GemSlotConditions = new GemSlotConditions();

	public string LocName
	{
		get { return Utils.XLAT(Loc_Name_Id); }
	}

	public string ImagePath
	{
		get { return "Texture/Equipment/" + Image; }
	}

	/// <summary>
	/// Uses the same Image name as ImagePath with big_ in front, e.g. Image x gives
	/// Texture/Equipment/x and Texture/Equipment/big_x.
	/// </summary>
	public string BigImagePath
	{
		get { return "Texture/Equipment/big_" + Image; }
	}

	public string QualityImagePath
	{
		get { return Utils.GetQualityImagePath(quality); }
	}

	/// <summary>
	/// A null or empty prefix falls back to QualityImagePath from Utils.GetQualityImagePath; any
	/// other prefix is joined with the quality number, e.g. prefix frame_ and quality 3 give
	/// Texture/Equipment/frame_3.
	/// </summary>
	public string GetQualityImagePathByPrefix(string prefix)
	{
		return string.IsNullOrEmpty(prefix) ? QualityImagePath : "Texture/Equipment/" + prefix + quality;
	}
}
