using System.Collections.Generic;

/// <summary>
/// A gem of the gem table (equipment_gem): its item, shape (type), quality, picture, level in its
/// upgrade chain, the handbook entry it belongs to, its benefits and scores, and the purity it
/// gives when smelted (exp_contain); as a handbook entry of AvalonType.Gem, what learning it takes
/// and the purity to its next level (essence_to_next).
/// </summary>
public class ConfigEquipmentGemInfo : BaseInfo, IHandbookInfo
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
	[Config(Name = "stage")]
	public long stage;
	[Config(Name = "can_learn")]
	public bool canLearn;
	[Config(Name = "learning_item_id")]
	public long learningItemID;
	[Config(Name = "learning_item_value")]
	public long learningItemValue;
	[Config(Name = "essence_to_next")]
	public long essenceToNext;
	[Config(Name = "materials", CustomParse = true, CustomType = typeof(Materials))]
	public Materials materials = new Materials();

	public GemConstant.GemType GemType
	{
		get { return (GemConstant.GemType)type; }
	}

	public string IconPath
	{
		get { return "Texture/Gem/" + image; }
	}

	public long InternalID { get { return internalId; } }
	public long HandbookID { get { return handbookID; } }
	public AvalonType AvalonType { get { return AvalonType.Gem; } }
	public long Type { get { return type; } }
	public long ItemID { get { return itemID; } }
	public ItemStaticInfo ItemInfo { get { return ConfigManager.inst.DB_Items.GetItem(itemID); } }
	public long NextLevelID { get { return nextID; } }
	public IHandbookInfo NextLevelInfo { get { return nextID > 0 ? ConfigManager.inst.DB_EquipmentGem.GetData(nextID) : null; } }
	public long Level { get { return level; } }
	public long Stage { get { return stage; } }
	public bool CanLearn { get { return canLearn; } }
	public long LearningItemID { get { return learningItemID; } }
	public long LearningItemValue { get { return learningItemValue; } }
	public long EssenceContains { get { return expContain; } }
	public long EssenceToNext { get { return essenceToNext; } }
	public Materials ConsumeMaterials { get { return materials; } }
	public long BenefitScore { get { return benefitScore; } }
	public long BenefitReqLevel_1 { get { return 0; } }
	public long BenefitReqLevel_2 { get { return 0; } }
	public long BenefitReqLevel_3 { get { return 0; } }

	public List<Benefits.BenefitValuePair> GetBenefits()
	{
		return benefits.GetBenefitsPairs();
	}
}
