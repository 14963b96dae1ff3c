/// <summary>
/// A scroll chip (equipment_scroll_chip): the chip item and how many of it combine into a scroll.
/// </summary>
public class ConfigEquipmentScrollChipInfo : BaseInfo
{
	[Config(Name = "item_id")]
	public long itemID;
	[Config(Name = "combine_req_value")]
	public int combineReqValue;
}
