/*
 * Stores benefit entries keyed by the property's string id, converting the server's numeric keys
 * through GetLongID. Update expects a single Hashtable mapping property key to value table, and
 * raises onDataChanged with the string id when Decode reports a change. Get never returns null: a
 * missing or null id yields a fresh zero BenefitInfo that is not stored, so changes made to it are
 * lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
	/// <summary>
	/// 玩家的属性加成（data里的"benefit"：属性internalId -> {total, building, hero, research}），
	/// 按属性的字符串ID存；没有的属性取到全为0的加成。
	/// </summary>
	public class LocalBenefitDB
	{
		Dictionary<string, BenefitInfo> _datas = new Dictionary<string, BenefitInfo>();

		public event Action<string> onDataChanged;

		public BenefitInfo Get(string propertyId)
		{
			BenefitInfo info = null;
			// Dictionary lookups throw on a null key, so null is checked first.
			if (propertyId == null || !_datas.TryGetValue(propertyId, out info))
			{
				info = new BenefitInfo();
				info.id = propertyId;
			}
			return info;
		}

		public BenefitInfo Get(long propertyInternalId)
		{
			return Get(GetLongID(propertyInternalId.ToString()));
		}

		/// <summary>
		/// 服务器的短键（属性internalId）换成属性的字符串ID；不认识的键原样返回。
		/// </summary>
		public string GetLongID(string shortId)
		{
			long internalId = 0;
			PropertyDefinition property = long.TryParse(shortId, out internalId) ? ConfigManager.inst.DB_Properties[internalId] : null;
			return property != null ? property.ID : shortId;
		}

		public void Update(object orgData, long updateTime)
		{
			Hashtable table = orgData as Hashtable;
			if (table == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in table)
			{
				string id = GetLongID(entry.Key.ToString());
				BenefitInfo info;
				if (!_datas.TryGetValue(id, out info))
				{
					info = new BenefitInfo();
					info.id = id;
					_datas.Add(id, info);
				}
				if (info.Decode(entry.Value as Hashtable) && onDataChanged != null)
				{
					onDataChanged(id);
				}
			}
		}

		public void Clear()
		{
			_datas.Clear();
		}
	}
}
