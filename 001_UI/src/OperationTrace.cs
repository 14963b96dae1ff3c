/*
 * Each public method calls Trace with a fixed operation name, a target such as a page or area, and
 * optional parameters given as key, value pairs to Utils.Hash. Trace writes one line through
 * D.Trace with the parameters as JSON. For example, TraceClosePage("shop", true) logs "[Operation]
 * close_page shop" followed by the JSON of {auto_open: true}.
 */
using System.Collections;

/// <summary>
/// Records the player's operations (pages opened and closed, clicks) for the game's analytics,
/// as lines of the log.
/// </summary>
public static class OperationTrace
{
    static void Trace(string operation, string target, Hashtable param)
    {
        // Null parameters become an empty last field, so every line has the same three fields.
        D.Trace("[Operation] {0} {1} {2}", operation, target, param == null ? string.Empty : Utils.Object2Json(param));
    }

    public static void TraceOpenPage(string page, bool autoOpen, string biParameter)
    {
        Trace("open_page", page, Utils.Hash("auto_open", autoOpen, "parameter", biParameter));
    }

    public static void TraceClosePage(string page, bool autoOpen)
    {
        Trace("close_page", page, Utils.Hash("auto_open", autoOpen));
    }

    /// <summary>
    /// The caller supplies any extra fields; without them only the area is logged.
    /// </summary>
    public static void TraceClick(string area, Hashtable param = null)
    {
        Trace("click", area, param);
    }

    /// <summary>
    /// The category is logged as the target, with no parameters.
    /// </summary>
    public static void TraceIAPWindowCategory(string category)
    {
        Trace("click_iap_category", category, null);
    }

    /// <summary>
    /// The source screen is logged as the target, with no parameters.
    /// </summary>
    public static void TraceClickGetMoreButton(string source)
    {
        Trace("click_get_more", source, null);
    }

    public static void TraceRank(string area, Hashtable param)
    {
        Trace("rank", area, param);
    }

    /// <summary>
    /// from and to record where the player entered the activity and where it led.
    /// </summary>
    public static void TraceActivityEntry(string activity, string from, string to)
    {
        Trace("activity_entry", activity, Utils.Hash("from", from, "to", to));
    }

    public static void TraceBuyShopItem(string page, string itemId, int position, int count, double price, bool subscribed,
        double discount, long leftTime, long leftPurchaseCount, long maxPurchaseCount)
    {
        // Buying and viewing details send the same ten fields and differ only in the operation
        // name, so both lines can be compared key by key.
        Trace("buy_shop_item", page, Utils.Hash("item_id", itemId, "position", position, "count", count, "price", price,
            "subscribed", subscribed, "discount", discount, "left_time", leftTime, "left_purchase", leftPurchaseCount, "max_purchase", maxPurchaseCount));
    }

    public static void TraceViewShopItemDetail(string page, string itemId, int position, int count, double price, bool subscribed,
        double discount, long leftTime, long leftPurchaseCount, long maxPurchaseCount)
    {
        Trace("view_shop_item_detail", page, Utils.Hash("item_id", itemId, "position", position, "count", count, "price", price,
            "subscribed", subscribed, "discount", discount, "left_time", leftTime, "left_purchase", leftPurchaseCount, "max_purchase", maxPurchaseCount));
    }
}
