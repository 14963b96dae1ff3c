/// <summary>
/// 装备背包的种类：领主（Hero）或龙骑士（DragonKnight）。
/// </summary>
public enum BagType
{
	None,
	Hero,
	DragonKnight,
}
