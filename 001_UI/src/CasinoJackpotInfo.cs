/// <summary>One row of casino_jackpot: a symbol of the crystal ball's reels, and (first row) what one play costs.</summary>
public class CasinoJackpotInfo : BaseInfo
{
	[Config(Name = "cost_props")]
	public int costProps;
	[Config(Name = "cost_coins")]
	public long costCoins;
	[Config(Name = "item_id")]
	public long itemId;
}
