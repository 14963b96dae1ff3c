/*
 * Looks up items by internalId or by string id through ConfigBase, where a null string id gives
 * null. It also converts string ids to internalIds and filters items by type with a full scan.
 */
using System.Collections.Generic;

/// <summary>
/// 物品表：按internalId或字符串ID取物品；取不到时为null。
/// </summary>
public class ConfigItem : ConfigBase<ItemStaticInfo>
{
	public ItemStaticInfo GetItem(long internalId)
	{
		return GetData(internalId);
	}

	public ItemStaticInfo GetItem(string id)
	{
		return id == null ? null : GetData(id);
	}

	public List<ItemStaticInfo> AllItemInfo
	{
		// Copies the dictionary's values on every read, so each use of this property allocates a
		// new list.
		get { return new List<ItemStaticInfo>(m_infoDicByInternalId.Values); }
	}

	/// <summary>
	/// 字符串ID换internalId；不存在时为0。
	/// </summary>
	public long IdToInterId(string id)
	{
		ItemStaticInfo info = GetItem(id);
		return info != null ? info.internalId : 0;
	}

	/// <summary>
	/// 该类型的所有物品，按internalId顺序。
	/// </summary>
	public List<ItemStaticInfo> GetItemListByType(ItemBag.ItemType type)
	{
		List<ItemStaticInfo> list = new List<ItemStaticInfo>();
		for (int i = 0; i < m_infoList.Count; i++)
		{
			if (m_infoList[i].Type == type)
			{
				list.Add(m_infoList[i]);
			}
		}
		return list;
	}
}
