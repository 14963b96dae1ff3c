/// <summary>
/// Holds one carnival shop offer as plain settable properties: the item and currency ids, the
/// amount per purchase, the price, the purchase limit, the remaining count, and a flag for special
/// display.
/// </summary>
public class HolidayCarnivalBuyInfo
{

    //购买项ID
    public long ItemInternalId
    {
        set;
        get;
    }

    //付货币的ID 
    public long CurrencyInternalId
    {
        set;
        get;
    }

    //单笔交易的数量 
    public long ItemAmountPerUnit
    {
        set;
        get;
    }

    //价格
    public long Price
    {
        set;
        get;
    }

    //限制可以交易的数量
    public long Limit
    {
        set;
        get;
    }

    //剩余可以交易的数量
    public long Left
    {
        set;
        get;
    }

    //特别展示的物品
    public bool IsSpecial
    {
        set;
        get;
    }
}
