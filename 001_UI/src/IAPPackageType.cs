/// <summary>
/// 礼包组的种类（IAPPackageGroupInfo.type）。
/// </summary>
public enum IAPPackageType
{
	normal,
	fixedTime,
}
