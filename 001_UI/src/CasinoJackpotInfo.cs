/// <summary>One row of casino_jackpot: the crystal ball's play, and the coins one play costs.</summary>
public class CasinoJackpotInfo : BaseInfo
{
	[Config(Name = "cost_props")]
	public int costProps;
}
