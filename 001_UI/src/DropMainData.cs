/// <summary>
/// One entry of a drop group (table "drop_main"): the item it may give and its chance.
/// </summary>
public class DropMainData : BaseInfo
{
    [Config(Name = "drop_group_id")]
    public long DropGroupId;
    [Config(Name = "item_id")]
    public long ItemId;
    [Config(Name = "chance")]
    public int Chance;
}
