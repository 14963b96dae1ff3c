/// <summary>
/// 商店表；按商品ID、商品internalId或所售物品的internalId取，取不到时为null。
/// </summary>
public class ConfigShop : ConfigBase<ShopStaticInfo>
{
	public ShopStaticInfo GetShopData(string id)
	{
		// A null id returns null before GetData is reached.
		return id == null ? null : GetData(id);
	}

	public ShopStaticInfo GetShopDataByInternalId(long internalId)
	{
		return GetData(internalId);
	}

	public ShopStaticInfo GetShopInfoByItemInternalId(long itemInternalId)
	{
		// Linear scan of the row list; the first row selling that item wins, so any later
		// duplicates are never returned.
		for (int i = 0; i < m_infoList.Count; i++)
		{
			if (m_infoList[i].Item_InternalId == itemInternalId)
			{
				return m_infoList[i];
			}
		}
		return null;
	}
}
