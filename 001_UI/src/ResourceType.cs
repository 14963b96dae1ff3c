/// <summary>
/// 需求/缺少的资源种类（ResourceVO.resourceType）。
/// </summary>
public enum ResourceType
{
	/// <summary>
	/// Food through Steel follow the order of ResRewardsInfo.ResType's first five.
	/// </summary>
	Food,
	Wood,
	Silver,
	Ore,
	Steel,
	Scroll,
	Item,
	Queue,
	Resource,
}
