/// <summary>The crystal ball (casino_jackpot): CostProps2Play, the jackpot coins of one play (its first row).</summary>
public class ConfigCasinoJackpot : ConfigBase<CasinoJackpotInfo>
{
	public int CostProps2Play
	{
		get { return m_infoList.Count > 0 ? m_infoList[0].costProps : 0; }
	}
}
