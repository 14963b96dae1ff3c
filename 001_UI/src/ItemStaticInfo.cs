/// <summary>
/// 物品表（item）的一行。
/// </summary>
public class ItemStaticInfo : BaseInfo
{
	[Config(Name = "loc_name_id")]
	public string Loc_Name_Id;
	[Config(Name = "loc_description_id")]
	public string Loc_Description_Id;
	[Config(Name = "image")]
	public string Image;
	/// <summary>
	/// Parsed into ItemBag.ItemType; ItemBag filters on this field for category lists such as
	/// equipment.
	/// </summary>
	[Config(Name = "type")]
	public ItemBag.ItemType Type;
	[Config(Name = "temporary_type")]
	public ItemBag.ItemTemporaryType TemporaryType;
	[Config(Name = "quality")]
	public int Quality;
	[Config(Name = "priority")]
	public int Priority;
	[Config(Name = "require_lev")]
	public int RequireLev;
	[Config(Name = "value")]
	public float Value;
	[Config(Name = "usable")]
	public int Usable;
	[Config(Name = "param_1")]
	public string Param1;
	[Config(Name = "param_2")]
	public string Param2;
	[Config(Name = "param_3")]
	public string Param3;
	[Config(Name = "param_4")]
	public string Param4;
	[Config(Name = "iap_id")]
	public long iapID;
	[Config(Name = "alliance_iap_id")]
	public long allianceiapID;

	public string LocName
	{
		// The name and description pass their ids through Utils.XLAT on every read.
		get { return Utils.XLAT(Loc_Name_Id); }
	}

	public string LocDescription
	{
		get { return Utils.XLAT(Loc_Description_Id); }
	}

	public string ImagePath
	{
		// Image holds only the file name; the icon folder is prefixed here, and Item2RewardInfo
		// and JackpotRewardPopup load the icon from this path.
		get { return "Texture/ItemIcons/" + Image; }
	}

	public string QualityImagePath
	{
		get { return Utils.GetQualityImagePath(Quality); }
	}

	public string QualityImagePathRound
	{
		// The round frame path is built by appending the quality number, e.g. quality 3 gives a
		// name ending in _round_3.
		get { return "Texture/Equipment/frame_equipment_round_" + Quality; }
	}
}
