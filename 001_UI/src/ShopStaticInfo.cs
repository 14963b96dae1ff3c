/// <summary>
/// 商店表（shop）的一行：出售的物品与金币价格。
/// </summary>
public class ShopStaticInfo : BaseInfo
{
	[Config(Name = "item_id")]
	public long Item_InternalId;
	[Config(Name = "price")]
	public int Price;
	[Config(Name = "is_sell")]
	public bool IsSell;
	[Config(Name = "image")]
	public string Image;

	public ItemStaticInfo ItemInfo
	{
		get { return ConfigManager.inst.DB_Items.GetItem(Item_InternalId); }
	}
}
