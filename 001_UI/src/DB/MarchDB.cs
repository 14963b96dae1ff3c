/*
 * Holds march rows keyed by march_id through the DataTable base, decoding each row with
 * MarchData.Decode. Every query starts from Marches, which copies out the marches whose state is
 * not done, then filters by owner, return state or target.
 */
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 行军表（data里的"march"），按march_id存；state为done的行军已结束。
	/// </summary>
	public class MarchDB : DataTable<MarchData>
	{
		public MarchDB() : base("march_id", (data, row) => data.Decode(row))
		{
		}

		/// <summary>所有未结束的行军。</summary>
		public List<MarchData> Marches
		{
			get
			{
				List<MarchData> list = new List<MarchData>();
				foreach (MarchData march in _datas.Values)
				{
					// The test is exact equality on the flags value, so only a state of exactly
					// done is left out.
					if (march.state != MarchData.MarchState.done)
					{
						list.Add(march);
					}
				}
				return list;
			}
		}

		/// <summary>该玩家未结束的行军；includeReturn为false时不含回程中的。</summary>
		public List<MarchData> GetMarchListByUserId(long uid, bool includeReturn)
		{
			return Marches.FindAll(march => march.ownerUid == uid && (includeReturn || !march.IsReturn));
		}

		public bool HasMarchByUid(long uid)
		{
			return GetMarchListByUserId(uid, true).Count > 0;
		}

		/// <summary>玩家自己的行军占用的队列数。</summary>
		public int GetUsedMarchSlotCount(bool includeReturn)
		{
			return GetMarchListByUserId(PlayerData.inst.uid, includeReturn).Count;
		}

		/// <summary>以玩家为目标的某类行军各带的兵数（如驻防来的援军）。</summary>
		public List<long> GetTargetListByType(MarchData.MarchType type)
		{
			List<long> list = new List<long>();
			foreach (MarchData march in Marches)
			{
				if (march.type == type && march.targetUid == PlayerData.inst.uid)
				{
					list.Add(march.troopsInfo.totalCount);
				}
			}
			return list;
		}

		/// <summary>
		/// 换地图后重算行军的地图位置：位置每次读取时按行军所在的地图算出，所以这里只通知各行军已变。
		/// </summary>
		public void RecalculateWorldInformation()
		{
			// The keys are copied first so that anything RaiseDataChanged triggers can change the
			// table without breaking the loop.
			foreach (long marchId in new List<long>(_datas.Keys))
			{
				RaiseDataChanged(marchId);
			}
		}
	}
}
