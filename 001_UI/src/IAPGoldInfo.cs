/// <summary>
/// 商店里的一档金币（iap_gold）：id即pay_id，product_id，gold，首充加赠ex_gold，tag（热卖标记），
/// type（0普通 1仅一次 2每日限购），image。
/// </summary>
public class IAPGoldInfo : BaseInfo
{
    [Config(Name = "product_id")]
    public string productId;
    [Config(Name = "gold")]
    public long gold;
    [Config(Name = "ex_gold")]
    public long ex_gold;
    [Config(Name = "tag")]
    public string tag;
    [Config(Name = "type")]
    public int type;
    [Config(Name = "image")]
    public string image;

    public string id
    {
        get { return ID; }
    }

    public string IconPath
    {
        get { return "Texture/IAP/" + image; }
    }

    /// <summary>The tier gives extra gold beyond its base amount.</summary>
    public bool IsOverbalance
    {
        get { return ex_gold > 0; }
    }
}
