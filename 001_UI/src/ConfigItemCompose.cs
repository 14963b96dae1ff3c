/*
 * Looks up recipes by string id, giving null for a null id, and collects every recipe whose
 * compose_result_item_id equals a given item internalId by scanning all rows.
 */
using System.Collections.Generic;

/// <summary>
/// 物品合成表。
/// </summary>
public class ConfigItemCompose : ConfigBase<ItemComposeInfo>
{
	public ItemComposeInfo GetItemComposeInfo(string id)
	{
		return id == null ? null : GetData(id);
	}

	/// <summary>
	/// 合成出该物品的所有配方，按internalId顺序。
	/// </summary>
	public List<ItemComposeInfo> GetItemComposeInfoListByComposeResultItemId(long itemInternalId)
	{
		List<ItemComposeInfo> list = new List<ItemComposeInfo>();
		for (int i = 0; i < m_infoList.Count; i++)
		{
			if (m_infoList[i].compose_result_item_id == itemInternalId)
			{
				list.Add(m_infoList[i]);
			}
		}
		return list;
	}
}
