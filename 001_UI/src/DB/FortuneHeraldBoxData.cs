/*
 * Decodes a box row and tracks card counts per source. TraceData keeps the counts by source name.
 * CoinSourceData maps indexes 1 to 11 onto those names and onto each source's cap in the current
 * group config, and the totals sum these over every index.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的秘藏宝箱（data里的"fortune_herald_box"，按uid存）：箱里的秘藏卡数amount、是否已买礼包open，
	/// 以及各活动来源已得的卡数trace（来源名 → 数量，来源名见CoinSourceData）。
	/// </summary>
	public class FortuneHeraldBoxData
	{
		public long uid;
		public long amount;
		public bool open;
		public TraceData traceData = new TraceData();

		public bool Decode(Hashtable data)
		{
			bool ret = false;
			ret |= DatabaseTools.UpdateData(data, "uid", ref uid);
			ret |= DatabaseTools.UpdateData(data, "amount", ref amount);
			ret |= DatabaseTools.UpdateData(data, "open", ref open);
			Hashtable trace = data["trace"] as Hashtable;
			if (trace != null)
			{
				traceData.Decode(trace);
				// A present trace table counts as changed, whatever it holds.
				ret = true;
			}
			return ret;
		}

		/// <summary>各来源已得的卡数；index与CoinSourceData一样从1起。</summary>
		public class TraceData
		{
			Dictionary<string, long> _values = new Dictionary<string, long>();

			public void Decode(Hashtable trace)
			{
				// Entries are merged, not cleared, so a source missing from a later trace keeps
				// its old count.
				foreach (DictionaryEntry entry in trace)
				{
					long value = 0;
					DatabaseTools.UpdateData(entry.Value, ref value);
					_values[entry.Key.ToString()] = value;
				}
			}

			public long GetSourceValueByIndex(int index)
			{
				long value;
				// Sources that were never sent read as 0.
				return _values.TryGetValue(CoinSourceData.GetSourceName(index), out value) ? value : 0;
			}

			public long TotalCoinGotBefore()
			{
				long total = 0;
				for (int i = 1; i <= CoinSourceData.SOURCE_COUNT; i++)
					total += GetSourceValueByIndex(i);
				return total;
			}
		}

		/// <summary>
		/// 秘藏卡的11个来源（index 1-11），上限来自当前奖池组的"&lt;来源&gt;_drop_max"列。
		/// </summary>
		public static class CoinSourceData
		{
			public const int SOURCE_COUNT = 11;

			/// <summary>
			/// Order matters here: index i names _names[i - 1], and it must match the case with the
			/// same number in GetSourceMaxValueByIndex.
			/// </summary>
			static readonly string[] _names =
			{
				"alliance_boss", "alliance_1v1", "alliance_warfare", "demon_invade", "fallen_knight", "kingdom_boss",
				"monster", "gve", "resource", "magic_tower", "sacrifice"
			};

			public static string GetSourceName(int index)
			{
				return index >= 1 && index <= SOURCE_COUNT ? _names[index - 1] : string.Empty;
			}

			public static long GetSourceMaxValueByIndex(int index)
			{
				// Each cap is read from the group row chosen by SecretTerritoryPayload's current
				// group id. Without that row every cap is 0, so no source is shown.
				FortuneHeraldGroupInfo group = ConfigManager.inst.DB_FortuneHeraldGroup.GetData(SecretTerritoryPayload.Instance.GetCurGroupIdStr());
				if (group == null)
					return 0;
				switch (index)
				{
					case 1: return group.allianceBossDropMax;
					case 2: return group.alliance1v1DropMax;
					case 3: return group.allianceWarfareDropMax;
					case 4: return group.demonInvadeDropMax;
					case 5: return group.fallenKnightDropMax;
					case 6: return group.kingdomBossDropMax;
					case 7: return group.monsterDropMax;
					case 8: return group.gveDropMax;
					case 9: return group.resourceDropMax;
					case 10: return group.magicTowerDropMax;
					case 11: return group.sacrificeDropMax;
				}
				return 0;
			}

			public static long GetTotalSourceMaxValue()
			{
				long total = 0;
				for (int i = 1; i <= SOURCE_COUNT; i++)
					total += GetSourceMaxValueByIndex(i);
				return total;
			}

			/// <summary>没有上限的来源不显示。</summary>
			public static bool IsSourceShow(int index)
			{
				return GetSourceMaxValueByIndex(index) > 0;
			}

			public static string GetSubtitleByIndex(int index)
			{
				// The key is the prefix plus the source name, so index 7 gives
				// "event_herald_fortune_source_monster".
				return Utils.XLAT("event_herald_fortune_source_" + GetSourceName(index));
			}
		}
	}
}
