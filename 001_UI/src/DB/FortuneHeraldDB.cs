/*
 * Stores fortune herald rows by layer id and holds the current group id, which GroupInfo and
 * GetMaxLayerInfo use to reach the group and layer config. Update finds or creates each row's
 * entry and raises onDataChanged with it only on a reported change. Clear also forgets the group
 * id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 命运使者表（data里的"fortune_herald"，按layer_id存）；GroupId是当前活动的奖池组（FortuneHerald:getActivityInfo给出）。
	/// </summary>
	public class FortuneHeraldDB
	{
		Dictionary<long, FortuneHeraldData> _datas = new Dictionary<long, FortuneHeraldData>();

		public string GroupId;

		public event Action<FortuneHeraldData> onDataChanged;

		public FortuneHeraldGroupInfo GroupInfo
		{
			get { return ConfigManager.inst.DB_FortuneHeraldGroup.GetData(GroupId); }
		}

		public FortuneHeraldData GetFortuneHeraldData(long layerInternalId)
		{
			FortuneHeraldData data = null;
			_datas.TryGetValue(layerInternalId, out data);
			return data;
		}

		/// <summary>当前奖池组里层数最高的一层，没有时为null。</summary>
		public FortuneHeraldLayerInfo GetMaxLayerInfo()
		{
			List<FortuneHeraldLayerInfo> layers = ConfigManager.inst.DB_FortuneHeraldLayer.GetAllLayerInfo(GroupId);
			FortuneHeraldLayerInfo max = null;
			if (layers != null)
			{
				foreach (FortuneHeraldLayerInfo layer in layers)
				{
					// When layers tie, the first one found with that number is kept.
					if (max == null || layer.layer > max.layer)
						max = layer;
				}
			}
			return max;
		}

		public void Update(object orgData, long updateTime)
		{
			foreach (Hashtable row in DBManager.Rows(orgData))
			{
				// Here only presence is checked, so a layer_id of 0 is kept, and a non-numeric one
				// is stored under 0.
				if (!row.ContainsKey("layer_id"))
					continue;
				long layerId = 0;
				DatabaseTools.UpdateData(row, "layer_id", ref layerId);
				FortuneHeraldData data = GetFortuneHeraldData(layerId);
				if (data == null)
				{
					data = new FortuneHeraldData();
					_datas.Add(layerId, data);
				}
				if (data.Decode(row) && onDataChanged != null)
					onDataChanged(data);
			}
		}

		public void Clear()
		{
			_datas.Clear();
			GroupId = null;
		}
	}
}
