/// <summary>
/// 缺少的资源能否用金币买、能否通过礼包买（ResourceVO.state）。
/// </summary>
public enum ResourceState
{
	None,
	CanOnlyGold,
	IAPAndGold,
	IAPNotGold,
	NotIAPNotGold,
}
