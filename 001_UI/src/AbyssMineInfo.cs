/// <summary>One row of abyss_mine: a pit mine's gathering rate (per second).</summary>
public class AbyssMineInfo : BaseInfo
{
	[Config(Name = "picking_rate")]
	public float pickingRate;
}
