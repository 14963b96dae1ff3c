using System.Collections.Generic;

/// <summary>
/// The crystal ball (casino_jackpot): the cost of one play (its first row: CostProps2Play jackpot coins, or
/// CostCoins2Play gold), and the symbols its reels show (each row's item).
/// </summary>
public class ConfigCasinoJackpot : ConfigBase<CasinoJackpotInfo>
{
	/// <summary>The symbol of the jackpot itself (the gold icon), not an item.</summary>
	public const long JACKPOT_SYMBOL = -1;

	public int CostProps2Play
	{
		get { return m_infoList.Count > 0 ? m_infoList[0].costProps : 0; }
	}

	public long CostCoins2Play
	{
		get { return m_infoList.Count > 0 ? m_infoList[0].costCoins : 0; }
	}

	/// <summary>The reels of the ball, one a stop effect.</summary>
	public int JackpotSlotCount
	{
		get { return 5; }
	}

	/// <summary>The symbols one reel passes through in a round: one a row.</summary>
	public int ItemEachSlotCount
	{
		get { return m_infoList.Count; }
	}

	/// <summary>
	/// Each reel's run for a play: the symbols in table order, turned by the reel's index, then the symbol it stops on.
	/// The reels stop on the won item (all five for a five-fold win, the first three for a single win), on the jackpot
	/// symbol for a jackpot win (type 3), else each on a different symbol.
	/// </summary>
	public List<KeyValuePair<int, List<long>>> GetJackpotData(long winType, long winRewardId)
	{
		List<long> symbols = m_infoList.ConvertAll(x => x.itemId);
		symbols.Remove(winRewardId);
		List<KeyValuePair<int, List<long>>> data = new List<KeyValuePair<int, List<long>>>();
		for (int slot = 0; slot < JackpotSlotCount; slot++)
		{
			List<long> run = new List<long>();
			for (int i = 0; i < m_infoList.Count; i++)
			{
				run.Add(m_infoList[(i + slot) % m_infoList.Count].itemId);
			}
			long stop;
			if (winType == 3)
				stop = JACKPOT_SYMBOL;
			else if (winType == 2 || (winType == 1 && slot < 3))
				stop = winRewardId;
			else
				stop = symbols.Count > 0 ? symbols[slot % symbols.Count] : winRewardId;
			run.Add(stop);
			data.Add(new KeyValuePair<int, List<long>>(slot, run));
		}
		return data;
	}
}
