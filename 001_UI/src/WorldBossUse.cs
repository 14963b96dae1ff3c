using System;

/// <summary>
/// Summons a world boss (e.g. the demon chieftain) with one of its summoner items: uses a held one,
/// or with buy set, buys one from the shop and uses it at once.
/// </summary>
public class WorldBossUse
{
    private readonly long _itemInternalId;
    private readonly bool _buy;

    public WorldBossUse(long itemInternalId, bool buy)
    {
        _itemInternalId = itemInternalId;
        _buy = buy;
    }

    public void UseItem(Action<bool, object> callback)
    {
        if (_buy)
        {
            ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(_itemInternalId);
            if (shopInfo != null)
            {
                ItemBag.Instance.BuyAndUseShopItem(shopInfo.internalId, 1, null, callback);
            }
            return;
        }
        ItemBag.Instance.UseItem(_itemInternalId, 1, null, callback);
    }
}
