/// <summary>
/// One tier of the enhance resonance (equipment_suit_enhance): with every worn piece of the bag at
/// enhance level enhanceLevelReq or more, the suit benefits rise by enhanceValue (a fraction).
/// </summary>
public class ConfigEquipmentSuitEnhanceInfo : BaseInfo
{
	[Config(Name = "bag_type")]
	public int bagType;
	[Config(Name = "enhance_level_req")]
	public long enhanceLevelReq;
	[Config(Name = "enhance_value")]
	public float enhanceValue;
}
