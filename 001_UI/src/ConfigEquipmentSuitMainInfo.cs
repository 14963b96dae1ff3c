/// <summary>
/// One effect of an equipment suit (equipment_suit_main): the benefits that number_required worn
/// pieces of the suit group give.
/// </summary>
public class ConfigEquipmentSuitMainInfo : BaseInfo
{
	[Config(Name = "suit_group")]
	public long suitGroup;
	[Config(Name = "number_required")]
	public int numberRequired;
	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits;
}
