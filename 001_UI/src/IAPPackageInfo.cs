/// <summary>
/// 礼包表（iap_package）的一行：商品、金币与奖励组。
/// </summary>
public class IAPPackageInfo
{
	/// <summary>
	/// Unlike the fields below, it has no config column. It is the id that a group's packages
	/// column lists and that GetPackagePosition looks up.
	/// </summary>
	public long internalId;
	[Config(Name = "id")]
	public string id;
	/// <summary>
	/// The price tier that GetRecommondedPackageByPayId matches against.
	/// </summary>
	[Config(Name = "pay_id")]
	public string pay_id;
	[Config(Name = "product_id")]
	public string productId;
	[Config(Name = "gold")]
	public long gold;
	[Config(Name = "bonus_gold")]
	public long bonus_gold;
	[Config(Name = "discount")]
	public long discount;
	[Config(Name = "times")]
	public long times;
	[Config(Name = "description")]
	public string description;
	[Config(Name = "reward_group_id")]
	public long reward_group_id;
	[Config(Name = "alliance_reward_group")]
	public long alliance_reward_group;
}
