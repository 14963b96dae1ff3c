/// <summary>
/// 特惠商品（iap_special）：product_id/pay_id为其价格档，iap_group_name，所送道具item_id×item_count，
/// type为分类，name/description为多语言key，image为图。
/// </summary>
public class IapSpecialInfo : BaseInfo
{
    [Config(Name = "product_id")]
    public string ProductId;
    [Config(Name = "pay_id")]
    public string payId;
    [Config(Name = "iap_group_name")]
    public string IapGroupName;
    /// <summary>
    /// Kept as a string; ItemInfo looks the item up only when this is non-empty and otherwise
    /// returns null.
    /// </summary>
    [Config(Name = "item_id")]
    public string itemId;
    [Config(Name = "item_count")]
    public long ItemCount;
    /// <summary>
    /// A string category, unlike the int type of IAPGoldInfo.
    /// </summary>
    [Config(Name = "type")]
    public string type;
    [Config(Name = "name")]
    public string name;
    [Config(Name = "description")]
    public string description;
    [Config(Name = "image")]
    public string image;

    /// <summary>
    /// Same as the base row ID.
    /// </summary>
    public string id
    {
        get { return ID; }
    }

    public ItemStaticInfo ItemInfo
    {
        get { return string.IsNullOrEmpty(itemId) ? null : ConfigManager.inst.DB_Items.GetItem(itemId); }
    }

    public string ImagePath
    {
        // An image name under the IAP texture folder, like the other IAP configs' paths.
        get { return "Texture/IAP/" + image; }
    }
}
