/// <summary>
/// One row of castle_display_main: an item that gives a stronghold appearance (group_id, the
/// group's internalId), and where it is had (source_type "shop" with the shop row in source, or
/// a package).
/// </summary>
public class CastleDisplayMainInfo : BaseInfo
{
	[Config(Name = "group_id")]
	public long groupId;
	[Config(Name = "item_id")]
	public long itemId;
	[Config(Name = "source_type")]
	public string sourceType;
	[Config(Name = "source")]
	public string source;
}
