/*
 * Decodes the activity row; its nested pool holds the current card list, and each card is decoded
 * on its own.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的幸运翻牌数据（data里的"iap_lucky_card"）：state（0未开始/1已开始/2结束）、reset_times（已重置次数）、
	/// tmp_pool = 当前牌局 { best: 最佳卡的位置(从1起), cards: [{pos, step, item_id, value}] }。
	/// </summary>
	public class IapLuckyCardData
	{
		public enum ActivityState
		{
			UNSTART = 0,
			STARTED = 1,
			END = 2,
		}

		/// <summary>一张牌：pos为翻牌位置（未开局时为0），step为第几步翻开（0为未翻）；item_id不大于0的是倍数卡，value为倍数，否则为道具数量。</summary>
		public class PoolCardData
		{
			public long Pos;
			public long Step;
			public long ItemId;
			public long Value;

			public bool IsMultiplier
			{
				// An item id of zero or below marks a multiplier card, so ItemId 0 with Value 3 is
				// a 3x card.
				get { return ItemId <= 0; }
			}

			public void Decode(Hashtable data)
			{
				DatabaseTools.UpdateData(data, "pos", ref Pos);
				DatabaseTools.UpdateData(data, "step", ref Step);
				DatabaseTools.UpdateData(data, "item_id", ref ItemId);
				DatabaseTools.UpdateData(data, "value", ref Value);
			}
		}

		/// <summary>一局的牌：best为最佳卡的位置（从1起）。</summary>
		public class PoolData
		{
			public long Best;
			public List<PoolCardData> CardDataList = new List<PoolCardData>();

			public void Decode(Hashtable data)
			{
				DatabaseTools.UpdateData(data, "best", ref Best);
				ArrayList cards = data["cards"] as ArrayList;
				if (cards != null)
				{
					// Cards are rebuilt only when the row has a "cards" list; a pool without it
					// updates Best and keeps the previous cards.
					CardDataList.Clear();
					foreach (object card in cards)
					{
						// Every element gets a new card in list order, so CardDataList follows the
						// server's order.
						PoolCardData cardData = new PoolCardData();
						cardData.Decode(card as Hashtable);
						CardDataList.Add(cardData);
					}
				}
			}
		}

		public long uid;
		public ActivityState State;
		public long ResetTimes;
		/// <summary>
		/// The pool object is kept across decodes; a row without "tmp_pool" leaves the last pool in
		/// place.
		/// </summary>
		public PoolData TmpPoolData = new PoolData();

		public void Decode(Hashtable data)
		{
			DatabaseTools.UpdateData(data, "uid", ref uid);
			DatabaseTools.UpdateData(data, "state", ref State);
			DatabaseTools.UpdateData(data, "reset_times", ref ResetTimes);
			Hashtable pool = data["tmp_pool"] as Hashtable;
			if (pool != null)
			{
				TmpPoolData.Decode(pool);
			}
		}
	}
}
