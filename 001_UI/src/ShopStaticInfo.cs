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
	/// <summary>
	/// 折扣（0.8为八折）；0为不打折。
	/// </summary>
	[Config(Name = "discount")]
	public float Discount;
	[Config(Name = "image")]
	public string Image;

	/// <summary>
	/// Looked up anew on each read from Item_InternalId; the item table decides what an unknown id
	/// gives.
	/// </summary>
	public ItemStaticInfo ItemInfo
	{
		get { return ConfigManager.inst.DB_Items.GetItem(Item_InternalId); }
	}
}
