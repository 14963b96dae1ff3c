/// <summary>
/// 王国Boss表（kingdom_boss）的一行。
/// </summary>
public class KingdomBossStaticInfo : BaseInfo
{
	[Config(Name = "type")]
	public string Type;
}
