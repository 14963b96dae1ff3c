/// <summary>
/// A gem of the gem table (equipment_gem): its item, shape (type), quality, picture, level in its
/// upgrade chain, the handbook entry it belongs to, its benefits and scores, and the purity it
/// gives when smelted (exp_contain).
/// </summary>
public class ConfigEquipmentGemInfo : BaseInfo
{
	[Config(Name = "item_id")]
	public long itemID;
	[Config(Name = "type")]
	public int type;
	[Config(Name = "quality")]
	public int quality;
	[Config(Name = "image")]
	public string image;
	[Config(Name = "level")]
	public int level;
	[Config(Name = "next_id")]
	public long nextID;
	[Config(Name = "handbook_id")]
	public long handbookID;
	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits = new Benefits();
	[Config(Name = "benefit_score")]
	public long benefitScore;
	[Config(Name = "expend_score")]
	public long expendScore;
	[Config(Name = "exp_contain")]
	public long expContain;

	public GemConstant.GemType GemType
	{
		get { return (GemConstant.GemType)type; }
	}

	public string IconPath
	{
		get { return "Texture/Gem/" + image; }
	}
}
