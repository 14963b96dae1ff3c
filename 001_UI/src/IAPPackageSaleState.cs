/// <summary>
/// 礼包组的上架状态（IAPPackageGroupInfo.IsSale）。
/// </summary>
public enum IAPPackageSaleState
{
	NotSale,
	InSale,
}
