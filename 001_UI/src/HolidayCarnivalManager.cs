/*
 * Runs the client side of a holiday carnival shop activity. It requests the activity config from
 * the server, rebuilds per-item stock lists from config templates and bought counts, tracks which
 * shop items show a red dot, and raises events so the UI can refresh. Initialize hooks the network
 * ports, the database change events and a per-second tick, then requests the config.
 * OnActivityDataCallback decodes the reply into HolidayCarnivalActivityInfo, and most handlers
 * return early while that is null. A shop-data change defers work to the next tick, where
 * CleanDBShopDirty rebuilds the lists, loads red dots, sorts and notifies. Red-dot state is held
 * in memory in m_redDotItems and on disk under uid-scoped PlayerPrefs keys.
 */
using System.IO;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;

/// <summary>
/// Festival Fever
/// </summary>
public class HolidayCarnivalManager
{
    private const string C_HOLIDAYCARNIVAL_ACTIVITY_ID = "festival_fever"; //配置表里的节日嘉年华ID
    /// <summary>
    /// Keys for uid-scoped PlayerPrefs entries. They hold the serialized red-dot sets, the activity
    /// end time those sets belong to, the server time at which the red dot was last touched, and a
    /// flag that is set when every red dot has been removed.
    /// </summary>
    public const string C_HOLIDAYCARNIVAL_REDDOTS = "C_HOLIDAYCARNIVAL_REDDOTS";
    public const string C_HOLIDAYCARNIVAL_REDDOTS_END_TIME = "C_HOLIDAYCARNIVAL_REDDOTS_END_TIME";
    public const string C_HOLIDAYCARNIVAL_SPECIAL_RED_DOT_TOUCHE_TIME = "C_HOLIDAYCARNIVAL_SPECIAL_RED_DOT_TOUCHE_TIME";
    public const string C_HOLIDAYCARNIVAL_USER_REMOVE_ALL_REDDOT = "C_HOLIDAYCARNIVAL_USER_REMOVE_ALL_REDDOT";

    //红点集合
    private class RedDotSet
    {
        /// <summary>
        /// Items are keyed by shop item internal id. The normal and special shops have separate
        /// sets, so one id can be marked in one set and not in the other. Because these are
        /// HashSets, adding an id twice or removing an absent id changes nothing.
        /// </summary>
        public HashSet<long> NormalDots = new HashSet<long>();
        public HashSet<long> SpecialDots = new HashSet<long>();

        public bool NormalContains(long itemInternalId)
        {
            return NormalDots.Contains(itemInternalId);
        }

        public bool SpecialContains(long itemInternalId)
        {
            return SpecialDots.Contains(itemInternalId);
        }

        public void AddNormal(long itemInternalId)
        {
            NormalDots.Add(itemInternalId);
        }

        public void AddSpecial(long itemInternalId)
        {
            SpecialDots.Add(itemInternalId);
        }

        public void RemoveNormal(long itemInternalId)
        {
            NormalDots.Remove(itemInternalId);
        }

        public void RemoveSpecial(long itemInternalId)
        {
            SpecialDots.Remove(itemInternalId);
        }

        /// <summary>
        /// Total across both sets. RemoveRedDotItem uses a total of zero to save the removed-all
        /// flag.
        /// </summary>
        public int AllCount()
        {
            return NormalDots.Count + SpecialDots.Count;
        }
    }

    #region 对外数据
    /// <summary>
    /// Raised after the currency amounts are re-read from the item bag. The next event is raised
    /// after the shop lists are rebuilt.
    /// </summary>
    public Action Tell_DBItemCurrencyChanged;
    public Action Tell_DBHolidayCarnivalChanged;

    /// <summary> 货币充足时才会提示红点，参数有三个：货币Id, 是否充足，优先自制退出界面的UI类型 </summary>
    public Action<long, bool, Type> Tell_OnCurrencySufficient;
    public Action<bool> Tell_OnMoreSpecialCurrency; //是否有更多的特殊货币供领取

    /// <summary>强制激活红点检查的事件 currencyId_ , 排除界面的类型  传0， 表示所有货币都检查</summary>
    public Action<long, Type> Listen_ForceCheckCurrencySufficient;
    #endregion 对外数据

    #region 中间数据

    /// <summary>
    /// Decoded activity config. OnActivityDataCallback sets it. The close push, Dispose and the
    /// per-second end-time check clear it, and the handlers below return early while it is null.
    /// </summary>
    public HolidayCarnivalActivityInfo HolidayCarnivalActivityInfo { get; set; }
    //货币检查
    bool m_isDBDirty;

    //通过dyna中得到的物品动态信息
    public List<HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState> SpecialShopItemDynamicStatus { get; set; }
    /// <summary>
    /// Both lists are replaced with new objects, not updated in place, by the
    /// Refresh...ShopItemInfos methods. Each entry's Left is the config limit minus the player's
    /// bought count.
    /// </summary>
    public List<HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState> NormalShopItemDynamicStatus { get; set; }

    /// <summary>
    /// Stays null until SyncPlayerPrefsData first runs during a shop-data rebuild.
    /// CheckIsCurrencySufficient returns early while it is null.
    /// </summary>
    RedDotSet m_redDotItems;
    #endregion 中间数据

    #region 最终数据
    /// <summary>
    /// Cached from the item bag by RefreshCurrency. This happens when config arrives and whenever
    /// either activity currency item changes.
    /// </summary>
    public long SpecialCurrencyAmount { get; set; }
    public long NormalCurrencyAmount { get; set; }

    #endregion 最终数据


    #region 私有管理
    private static HolidayCarnivalManager _instance;

    /// <summary>
    /// Created lazily on first access. Dispose does not reset _instance, so the same object is
    /// reused after a Dispose.
    /// </summary>
    public static HolidayCarnivalManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HolidayCarnivalManager();
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        m_isDBDirty = false;


        // The reply handler is registered before SyncActivityConfigData sends the request, so the
        // config reply has a listener when it arrives.
        MessageHub.inst.GetPortByAction("SpreeDayShop:getActivityData").AddEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("spree_day_shop_open_activity").AddEvent(OnPushActivityOpenCallback);
        MessageHub.inst.GetPortByAction("spree_day_shop_close_activity").AddEvent(OnPushActivityCloseCallback);

        InitHandler();

        SyncActivityConfigData();
    }

    private void InitHandler()
    {
        // Unsubscribing first means a repeated call leaves a single subscription of each handler
        // instead of a duplicate.
        DisposeHandler();
        DB.DBManager.inst.DB_HolidayCarnival.OnDataUpdated += OnDBShopDirty;
        DB.DBManager.inst.DB_Item.onDataChanged += OnDBCurrencyDirty;

        Listen_ForceCheckCurrencySufficient += CheckIsCurrencySufficient;

        Oscillator.Instance.secondEvent += OnSecondEvent;
    }

    private void DisposeHandler()
    {
        DB.DBManager.inst.DB_HolidayCarnival.OnDataUpdated -= OnDBShopDirty;
        DB.DBManager.inst.DB_Item.onDataChanged -= OnDBCurrencyDirty;


        Listen_ForceCheckCurrencySufficient -= CheckIsCurrencySufficient;

        Oscillator.Instance.secondEvent -= OnSecondEvent;
    }

    public void Dispose()
    {
        HolidayCarnivalActivityInfo = null;

        MessageHub.inst.GetPortByAction("SpreeDayShop:getActivityData").RemoveEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("spree_day_shop_open_activity").RemoveEvent(OnPushActivityOpenCallback);
        MessageHub.inst.GetPortByAction("spree_day_shop_close_activity").RemoveEvent(OnPushActivityCloseCallback);

        // Detaches CleanDBShopDirty in case a shop change was still waiting for a tick.
        Oscillator.Instance.secondEvent -= CleanDBShopDirty;

        DisposeHandler();
    }

    private void OnSecondEvent(int time)
    {
        // Runs on every oscillator tick. Once server time leaves the start-to-end window, it does
        // the same teardown as the server close push. That teardown nulls the info, so later ticks
        // return here.
        if (HolidayCarnivalActivityInfo == null)
        {
            return;
        }

        if (!CheckShowTime())
        {
            OnPushActivityCloseCallback(null);
        }
    }

    void OnDBShopDirty()
    {
        // Moves the rebuild to the next oscillator tick instead of doing it inline.
        // CleanDBShopDirty unsubscribes itself after one successful run.
        Oscillator.Instance.secondEvent += CleanDBShopDirty;
    }

    void CleanDBShopDirty(int ts_)
    {
        // If config has not arrived yet, this handler stays subscribed and tries again on each
        // tick until HolidayCarnivalActivityInfo is set.
        if (HolidayCarnivalActivityInfo == null)
        {
            return;
        }

        Oscillator.Instance.secondEvent -= CleanDBShopDirty;
        // Both lists must be rebuilt before SyncPlayerPrefsData, which seeds red dots from them on
        // the first run. They must also exist before sorting, which reads list counts and red-dot
        // membership.
        RefreshNormalShopItemInfos();
        RefreshSpeicalShopItemInfos();

        // Stale-data cleanup runs before loading, so red dots saved for an activity that has
        // already ended are deleted instead of loaded.
        ClearPlayerPrefsGarbageData();
        SyncPlayerPrefsData();

        SortingShopItems();

        if (Tell_DBHolidayCarnivalChanged != null)
        {
            Tell_DBHolidayCarnivalChanged();
        }

        if (Tell_OnMoreSpecialCurrency != null)
        {
            // True when the shop data reports unclaimed special currency above zero.
            bool isMore = DB.DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData().GetNonReceivedSpecialCurrencyAmount() > 0;
            Tell_OnMoreSpecialCurrency(isMore);
        }
        // Runs with the defaults, which check both currencies and exclude no UI, against the fresh
        // lists.
        CheckIsCurrencySufficient();
    }

    void OnDBCurrencyDirty(long id_)
    {
        if (HolidayCarnivalActivityInfo == null)
        {
            return;
        }

        // Only the two activity currencies trigger a refresh. Changes to other items are ignored.
        if (id_ == HolidayCarnivalActivityInfo.M_normalCurrencyInternalId
            || id_ == HolidayCarnivalActivityInfo.M_specialCurrencyInternalId)
        {
            ChangeCurrency();
        }
    }

    void ChangeCurrency()
    {
        RefreshCurrency();
        CheckIsCurrencySufficient();

        if (Tell_DBItemCurrencyChanged != null)
        {
            Tell_DBItemCurrencyChanged();
        }
    }

    /// <summary>
    /// 检查货币是否能够兑换商品
    /// </summary>
    void CheckIsCurrencySufficient(long currencyId_ = 0, Type excludeUi = null)
    {
        // Does nothing until config, both lists and the red-dot set all exist. That first happens
        // after CleanDBShopDirty has run once.
        if (HolidayCarnivalActivityInfo == null || NormalShopItemDynamicStatus == null
            || SpecialShopItemDynamicStatus == null || m_redDotItems == null)
        {
            return;
        }

        bool normal = false;
        bool special = false;

        // A currencyId_ of 0 checks both currencies. An id that matches neither currency checks
        // nothing and raises no event.
        if (currencyId_ != 0)
        {
            if (currencyId_ == HolidayCarnivalActivityInfo.M_normalCurrencyInternalId)
            {
                normal = true;
            }
            else if (currencyId_ == HolidayCarnivalActivityInfo.M_specialCurrencyInternalId)
            {
                special = true;
            }
        }
        else
        {
            normal = true;
            special = true;
        }

        // Sufficient means at least one red-dotted item still has stock and a price the player can
        // pay with the currency on hand. Example: the player owns 50, and two red-dotted items
        // priced 80 and 40 each have Left 3. The 80 item is skipped, and the 40 item sets this to
        // true and ends the loop.
        bool enought = false;

        if (normal)
        {
            long blockInId = HolidayCarnivalActivityInfo.M_normalCurrencyInternalId;
            long own = ItemBag.Instance.GetItemCount(blockInId);

            foreach (var shopItem in NormalShopItemDynamicStatus)
            {
                if (!m_redDotItems.NormalContains(shopItem.InternalId))
                {
                    continue;
                }

                if (shopItem.Price > own)
                {
                    continue;
                }

                if (shopItem.Left == 0)
                {
                    continue;
                }

                enought = true;

                break;
            }

            // The event carries both true and false, so listeners can hide a dot as well as show
            // one. It is held back until more than two hours have passed since the touch time was
            // saved.
            if (Tell_OnCurrencySufficient != null&&IsTouchSpecialRedDotTimeExpired())
            {
                Tell_OnCurrencySufficient(blockInId, enought, excludeUi);
            }
        }

        if (special)
        {
            // Reset so the special result does not inherit a true from the normal check.
            enought = false;
            long blockInId = HolidayCarnivalActivityInfo.M_specialCurrencyInternalId;
            long own = ItemBag.Instance.GetItemCount(blockInId);

            foreach (var shopItem in SpecialShopItemDynamicStatus)
            {
                if (!m_redDotItems.SpecialContains(shopItem.InternalId))
                {
                    continue;
                }

                if (shopItem.Price > own)
                {
                    continue;
                }

                if (shopItem.Left == 0)
                {
                    continue;
                }

                enought = true;

                break;
            }

            if (Tell_OnCurrencySufficient != null && IsTouchSpecialRedDotTimeExpired())
            {
                Tell_OnCurrencySufficient(blockInId, enought, excludeUi);
            }
        }
    }

    void RefreshSpeicalShopItemInfos()
    {
        if (HolidayCarnivalActivityInfo == null)
        {
            return;
        }

        // A new list is built instead of clearing the old one, so anyone holding the previous list
        // keeps the old snapshot.
        SpecialShopItemDynamicStatus = new List<HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState>();
        var shopItemTemplates = HolidayCarnivalActivityInfo.M_specialItemTemplates.GetShopItemStates();
        foreach (var template in shopItemTemplates)
        {
            var boughtNum = DB.DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData().GetSpecialItemBoughtCount(template.InternalId);
            // Example: a limit of 5 with 2 bought gives Left 3.
            var left = template.Limit - boughtNum;

            var dyna = new HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState(template.InternalId,
                template.AmountPerUnit,
                template.Price,
                template.Limit,
                template.Primary,
                left);

            SpecialShopItemDynamicStatus.Add(dyna);
        }
    }

    public void SortingShopItems()
    {
        // Must run after both lists exist and m_redDotItems is loaded, because SortSum reads the
        // red-dot sets and the list counts.
        NormalShopItemDynamicStatus.Sort(NormalSortCompare);
        SpecialShopItemDynamicStatus.Sort(SpecialSortCompare);
    }

    void RefreshNormalShopItemInfos()
    {
        if (HolidayCarnivalActivityInfo == null)
        {
            return;
        }

        NormalShopItemDynamicStatus = new List<HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState>();
        var shopItemTemplates = HolidayCarnivalActivityInfo.M_normalItemTemplates.GetShopItemStates();
        foreach (var template in shopItemTemplates)
        {
            var boughtNum = DB.DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData().GetNormalItemBoughtCount(template.InternalId);
            var left = template.Limit - boughtNum;

            var dyna = new HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState(template.InternalId,
                template.AmountPerUnit,
                template.Price,
                template.Limit,
                template.Primary,
                left);

            NormalShopItemDynamicStatus.Add(dyna);
        }
    }

    //按照： ①有库存②红点③优先级
    int NormalSortCompare(HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState x, HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState y)
    {
        // Subtracting x's score from y's sorts the list in descending order of SortSum, so the
        // higher score comes first.
        return (int)(SortSum(ENUM_SHOP_CATEGORY.NORMAL, y) - SortSum(ENUM_SHOP_CATEGORY.NORMAL, x));
    }

    //按照： ①有库存②红点③优先级
    int SpecialSortCompare(HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState x, HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState y)
    {
        return (int)(SortSum(ENUM_SHOP_CATEGORY.SPECIAL, y) - SortSum(ENUM_SHOP_CATEGORY.SPECIAL, x));
    }


    long SortSum(ENUM_SHOP_CATEGORY cat, HolidayCarnivalShopItemInfos.FestivalFeverMainShopItemState x)
    {
        // Scores an item so that in-stock items come before sold-out ones, red-dotted items before
        // plain ones, then lower Primary first. Sold out subtracts 1000, and a red dot adds the
        // list length. Example with a list of 6: a red-dotted item with Primary 2 scores 6-2=4. A
        // plain item with Primary 1 scores -1. A sold-out red-dotted item with Primary 0 scores
        // -1000+6=-994.
        long ax = 0;
        if (0 == x.Left)
        {
            ax -= 1000;
        }

        if (cat == ENUM_SHOP_CATEGORY.NORMAL)
        {
            if (m_redDotItems.NormalContains(x.InternalId))
            {
                ax += NormalShopItemDynamicStatus.Count;
            }
        }
        else
        {
            if (m_redDotItems.SpecialContains(x.InternalId))
            {
                ax += SpecialShopItemDynamicStatus.Count;
            }
        }

        ax -= x.Primary;

        return ax;
    }

    void RefreshCurrency()
    {
        // Callers reach this only after HolidayCarnivalActivityInfo is set, because it reads both
        // currency ids from it.
        SpecialCurrencyAmount = ItemBag.Instance.GetItemCount(HolidayCarnivalActivityInfo.M_specialCurrencyInternalId);
        NormalCurrencyAmount = ItemBag.Instance.GetItemCount(HolidayCarnivalActivityInfo.M_normalCurrencyInternalId);
    }

    /// <summary>
    /// 请求节日嘉年华配置表数据的回调，读取其中的conf
    /// </summary>
    void OnActivityDataCallback(object data)
    {
        var activityData = data as Hashtable;
        if (activityData != null)
        {
            Hashtable activityConfigData = new Hashtable();
            // A new info object is built only when UpdateData reports that a conf entry was read.
            // Otherwise the previous info is kept.
            if (DB.DatabaseTools.UpdateData(activityData, "conf", ref activityConfigData))
            {
                HolidayCarnivalActivityInfo = new HolidayCarnivalActivityInfo();
                HolidayCarnivalActivityInfo.Decode(activityConfigData);

                // Currency amounts are cached right away. The shop lists are built later, in
                // CleanDBShopDirty after a shop-data update.
                RefreshCurrency();
            }
        }
    }

    void OnPushActivityOpenCallback(object data)
    {
        SyncActivityConfigData();
    }

    public void OnPushActivityCloseCallback(object data)
    {
        // Nulling the info stops the tick, currency and rebuild handlers. This method is public so
        // OnSecondEvent can call it with null data.
        HolidayCarnivalActivityInfo = null;
        DB.DBManager.inst.DB_HolidayCarnival.Clear();
    }

    public void SyncActivityConfigData()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        // The reply comes back through OnActivityDataCallback, which Initialize registered on this
        // same port.
        MessageHub.inst.GetPortByAction("SpreeDayShop:getActivityData").SendLoader(postData, null, true, false);
    }
    #endregion 私有管理

    public void SyncPlayerPrefsData()
    {
        // Rebuilds m_redDotItems from PlayerPrefs. If nothing is saved and the removed-all flag is
        // absent, every item in both lists gets a red dot. If nothing is saved but the flag is
        // present, the set stays empty. Otherwise the saved string from SaveRedDotToDisk is parsed
        // back.
        m_redDotItems = new RedDotSet();
        var str = PlayerPrefsEx.GetStringByUid(C_HOLIDAYCARNIVAL_REDDOTS);
        if (string.IsNullOrEmpty(str) || str.IsNullOrWhiteSpace())
        {
            var string_userRemoveAllRedDots_userId = PlayerPrefsEx.GetStringByUid(C_HOLIDAYCARNIVAL_USER_REMOVE_ALL_REDDOT);
            if (string.IsNullOrEmpty(string_userRemoveAllRedDots_userId) || string_userRemoveAllRedDots_userId.IsNullOrWhiteSpace())
            {
                //用户没有一键领取的时候
                for (int i = 0; i < NormalShopItemDynamicStatus.Count; i++)
                {
                    long internalId = NormalShopItemDynamicStatus[i].InternalId;
                    m_redDotItems.AddNormal(internalId);
                }

                for (int i = 0; i < SpecialShopItemDynamicStatus.Count; i++)
                {
                    long internalId = SpecialShopItemDynamicStatus[i].InternalId;
                    m_redDotItems.AddSpecial(internalId);
                }

                // Saving at once means the next load finds a saved string and skips this seeding.
                SaveRedDotToDisk();
            }
            return;
        }

        var split_type = str.Split(';');
        var hasSplitItems = false;
        // The segment before ';' is read as normal ids and the one after it as special ids. So a
        // string with an empty normal part, such as ";201,", puts 201 into the special set.
        // long.Parse throws on a malformed id.
        for (int i = 0; i < split_type.Length; i++)
        {
            if (string.IsNullOrEmpty(split_type[i]) || split_type[i].IsNullOrWhiteSpace())
            {
                continue;
            }

            var split_internalItemId = split_type[i].Split(',');
            if (i == 0)
            {
                hasSplitItems = true;
                for (int j = 0; j < split_internalItemId.Length; j++)
                {
                    if (string.IsNullOrEmpty(split_internalItemId[j]) || split_internalItemId[j].IsNullOrWhiteSpace())
                    {
                        continue;
                    }

                    long normal = long.Parse(split_internalItemId[j]);
                    m_redDotItems.AddNormal(normal);
                }
            }
            else
            {
                for (int j = 0; j < split_internalItemId.Length; j++)
                {
                    if (string.IsNullOrEmpty(split_internalItemId[j]) || split_internalItemId[j].IsNullOrWhiteSpace())
                    {
                        continue;
                    }

                    long special = long.Parse(split_internalItemId[j]);
                    m_redDotItems.AddSpecial(special);
                }
            }
        }
    }

    public void ClearPlayerPrefsGarbageData()
    {
        // Saved red dots are tied to the end time stored next to them. With no stored end time, it
        // records the current activity's end and keeps everything. Once server time reaches the
        // stored end, it stores the new end and deletes the red dots, the removed-all flag and the
        // touch time, so SyncPlayerPrefsData seeds a full set again. long.Parse throws on a
        // malformed stored value.
        var str = PlayerPrefsEx.GetStringByUid(C_HOLIDAYCARNIVAL_REDDOTS_END_TIME);
        if (string.IsNullOrEmpty(str) || str.IsNullOrWhiteSpace())
        {
            SaveRedDotEndTimeToDisk();
            return;
        }

        var endTimestamp = long.Parse(str);
        var nowTimestamp = NetServerTime.inst.ServerTimestamp;

        if (nowTimestamp < endTimestamp)
        {
            return;
        }

        SaveRedDotEndTimeToDisk();
        ClearRedDotFromDisk();
        ClearUserRomoveAllRedDotsFromDisk();
        ClearTouchSpecialRedDotTimeFromDisk();
    }

    public void ClearTouchSpecialRedDotTimeFromDisk()
    {
        PlayerPrefsEx.DeleteKeyByUid(C_HOLIDAYCARNIVAL_SPECIAL_RED_DOT_TOUCHE_TIME);
    }

    public void SaveTouchSpecialRedDotTimeToDisk()
    {
        var nowTimestamp = NetServerTime.inst.ServerTimestamp;

        // IsTouchSpecialRedDotTimeExpired reads this timestamp back to hold red-dot events for two
        // hours.
        PlayerPrefsEx.SetStringByUid(C_HOLIDAYCARNIVAL_SPECIAL_RED_DOT_TOUCHE_TIME, nowTimestamp.ToString());
    }

    public bool IsTouchSpecialRedDotTimeExpired()
    {
        // A missing touch time counts as expired, so events are allowed. Example: touched at 10000
        // and now 17201 gives 7201 > 7200, which is expired. At 17200 it is not yet expired.
        var str = PlayerPrefsEx.GetStringByUid(C_HOLIDAYCARNIVAL_SPECIAL_RED_DOT_TOUCHE_TIME);

        if (string.IsNullOrEmpty(str) || str.IsNullOrWhiteSpace())
        {
            return true;
        }

        var beginTimestamp = long.Parse(str);
        var nowTimestamp = NetServerTime.inst.ServerTimestamp;

        //2小时后显示红点
        if (nowTimestamp - beginTimestamp > 2*3600)
        {
            return true;
        }

        return false;
    }

    /// <summary> 增加某个商品的红点 </summary>
    public void AddRedDotItem(ENUM_SHOP_CATEGORY cat, long itemInternalId_)
    {
        // Adding an id again changes nothing, but only a newly added id clears the touch time,
        // which lets sufficiency events fire again at once. The removed-all flag is always
        // cleared, because at least one red dot now exists.
        bool alreadyContains = false;

        if (cat == ENUM_SHOP_CATEGORY.NORMAL)
        {
            alreadyContains = m_redDotItems.NormalContains(itemInternalId_);
            m_redDotItems.AddNormal(itemInternalId_);
        }
        else
        {
            alreadyContains = m_redDotItems.SpecialContains(itemInternalId_);
            m_redDotItems.AddSpecial(itemInternalId_);
        }

        SaveRedDotToDisk();

        ClearUserRomoveAllRedDotsFromDisk();

        if (!alreadyContains)
        {
            ClearTouchSpecialRedDotTimeFromDisk();
        }
    }

    /// <summary> 获取某个物品剩余的库存！ </summary>
    public long GetShopItemLeftCount(long itemInternalId_)
    {
        // Sums stock from both lists, so an id found in both returns the combined Left, and an
        // unknown id returns 0.
        var inNormal = NormalShopItemDynamicStatus.Find(x => x.InternalId == itemInternalId_);
        var inSpecial = SpecialShopItemDynamicStatus.Find(x => x.InternalId == itemInternalId_);

        long leftCountInNormal = (inNormal != null) ? (inNormal.Left) : (0);
        long leftCountInSpecial = (inSpecial != null) ? (inSpecial.Left) : (0);

        return leftCountInNormal + leftCountInSpecial;
    }

    /// <summary> 移除某个商品的红点 </summary>
    public void RemoveRedDotItem(ENUM_SHOP_CATEGORY cat, long itemInternalId_)
    {
        if (cat == ENUM_SHOP_CATEGORY.NORMAL)
        {
            m_redDotItems.RemoveNormal(itemInternalId_);
        }
        else
        {
            m_redDotItems.RemoveSpecial(itemInternalId_);
        }

        // After the last red dot is removed, the removed-all flag is saved. SyncPlayerPrefsData
        // skips seeding when it finds this flag and no saved red-dot string.
        SaveRedDotToDisk();

        if (m_redDotItems.AllCount() == 0)
        {
            SaveUserRemoveAllRedDotsToDisk();
        }
    }

    public bool IsShopItemRedDot(ENUM_SHOP_CATEGORY cat, long itemInternalId_)
    {
        // Any category other than NORMAL or SPECIAL returns false.
        if (cat == ENUM_SHOP_CATEGORY.NORMAL)
        {
            return m_redDotItems.NormalContains(itemInternalId_);
        }
        else if (cat == ENUM_SHOP_CATEGORY.SPECIAL)
        {
            return m_redDotItems.SpecialContains(itemInternalId_);
        }
        else
        {
            return false;
        }
    }

    void SaveRedDotToDisk()
    {
        // Format: each normal id followed by a comma, then ';', then each special id followed by a
        // comma. Example: normal {101,102} and special {201} give "101,102,;201,", and empty sets
        // give ";". HashSet enumeration order is not fixed, so the id order in the string can
        // vary.
        using (StringWriter writer = new StringWriter())
        {
            StringBuilder sb = writer.GetStringBuilder();
            foreach (var redDotNormal in m_redDotItems.NormalDots)
            {
                sb.Append(redDotNormal);
                sb.Append(',');
            }
            sb.Append(';');
            foreach (var redDotSpecial in m_redDotItems.SpecialDots)
            {
                sb.Append(redDotSpecial);
                sb.Append(',');
            }

            PlayerPrefsEx.SetStringByUid(C_HOLIDAYCARNIVAL_REDDOTS, writer.ToString());
        }
    }

    public void ClearRedDotFromDisk()
    {
        PlayerPrefsEx.DeleteKeyByUid(C_HOLIDAYCARNIVAL_REDDOTS);
    }

    void SaveRedDotEndTimeToDisk()
    {
        // Stores the current activity's end time. ClearPlayerPrefsGarbageData compares server time
        // against it to expire old red dots.
        PlayerPrefsEx.SetStringByUid(C_HOLIDAYCARNIVAL_REDDOTS_END_TIME, HolidayCarnivalActivityInfo.M_endTime.ToString());
    }

    void SaveUserRemoveAllRedDotsToDisk()
    {
        PlayerPrefsEx.SetStringByUid(C_HOLIDAYCARNIVAL_USER_REMOVE_ALL_REDDOT, "true");
    }

    void ClearUserRomoveAllRedDotsFromDisk()
    {
        PlayerPrefsEx.DeleteKeyByUid(C_HOLIDAYCARNIVAL_USER_REMOVE_ALL_REDDOT);
    }

    public void SendRequestBuy(long itemId_, long count_, bool isSpecial_, Action callBack_)
    {
        Hashtable request = new Hashtable();
        // isSpecial_ is sent as the advance field. The callback runs only when ret reports
        // success.
        request["uid"] = PlayerData.inst.uid;
        request["item_id"] = itemId_;
        request["num"] = count_;
        request["advance"] = isSpecial_;

        MessageHub.inst.GetPortByAction("SpreeDayShop:buy").SendRequest(request, (ret, data) =>
        {
            if (ret && callBack_ != null)
            {
                callBack_();
            }
        }, true);
    }

    public void SendRequestClaimSpecialCurrency(long amount)
    {
        Hashtable request = new Hashtable();
        request["uid"] = PlayerData.inst.uid;
        // The animation plays on any reply, whatever ret is. The amount shown is the caller's
        // value, not a value read from the reply.
        MessageHub.inst.GetPortByAction("SpreeDayShop:receiveAdvanceCoin").SendRequest(request, (ret, data) =>
        {
            ShowGerMoreBuyCurrencyAnimaion(amount);
        }, true);
    }

    public void ShowGerMoreBuyCurrencyAnimaion(long amount)
    {
        // The collector is cleared first so only this entry animates. The amount is cast to int
        // for the reward entry.
        RewardsCollectionAnimator.Instance.Clear();

        long item_id = HolidayCarnivalActivityInfo.M_specialCurrencyInternalId;
        int count = (int)amount;

        ItemStaticInfo staticInfo = ConfigManager.inst.DB_Items.GetItem(item_id);
        ItemRewardInfo.Data iteminfo = new ItemRewardInfo.Data();
        iteminfo.count = count;
        iteminfo.icon = staticInfo.ImagePath;
        RewardsCollectionAnimator.Instance.items.Add(iteminfo);

        RewardsCollectionAnimator.Instance.CollectItems(true);
    }

    public void GetMoreCurrency(long currencyInternalId_)
    {
        // Any id other than the normal currency, including the special currency, opens the buy
        // popup.
        if (HolidayCarnivalActivityInfo.M_normalCurrencyInternalId == currencyInternalId_)
        {
            GetMoreFreeCurrency();
        }
        else
        {
            GetMoreBuyCurrency();
        }
    }

    public void GetMoreFreeCurrency()
    {
        HashSet<string> set = new HashSet<string>();
        //item id
        long currencyId = HolidayCarnivalActivityInfo.M_normalCurrencyInternalId;
        //dropgroup
        SpecialItemDropGroupInfo specialItemDropGroupInfo = ConfigManager.inst.DB_SpecialItemDropGroup.GetFestivalFeverBenefitDrops();
        //Name，显示的名称和字符串的顺序要一致
        string name = null;
        string btnStr = Utils.XLAT("event_festival_fever_popup_go_button");

        // Only sources whose drop-group config is non-empty are listed. Each one is stored under
        // its translated label from GetName. DoGetMoreFree later matches the clicked label against
        // GetName again, so the two must produce the same text.
        if (!string.IsNullOrEmpty(specialItemDropGroupInfo.monsterDropGroup))
        {
            name = GetName("monster_drop_group");
            set.Add(name);
        }

        if (!string.IsNullOrEmpty(specialItemDropGroupInfo.gveDropGroup))
        {
            name = GetName("gve_drop_group");
            set.Add(name);
        }

        if (!string.IsNullOrEmpty(specialItemDropGroupInfo.collectDropGroup))
        {
            name = GetName("collect_drop_group");
            set.Add(name);
        }

        if (!string.IsNullOrEmpty(specialItemDropGroupInfo.resourceDropGroup))
        {
            name = GetName("resource_drop_group");
            set.Add(name);
        }
        long itemCount = 0;
        DB.HolidayCarnivalData data = DB.DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData();
        // The popup shows 0 received when there is no shop data.
        if (data != null)
            itemCount = data.GetNormalCurrencyReceived();

        GetMoreFreePopup.Parameter parameter = new GetMoreFreePopup.Parameter
        {
            ItemInternalId = currencyId,
            Names = set,
            BtnTxt = btnStr,
            OnBtnClicked = DoGetMoreFree,
            ItemCount = itemCount
        };
        UIManager.inst.OpenPopup("GetMoreFreePopup", parameter);
    }

    private void DoGetMoreFree(string name_)
    {
        SpecialItemDropGroupInfo specialDropGroupInfo = ConfigManager.inst.DB_SpecialItemDropGroup.GetFestivalFeverBenefitDrops();

        // The checks are separate ifs rather than else-if, so the clicked label is compared with
        // all four group labels.
        if (name_ == GetName("monster_drop_group"))
        {
            GoldBoxManager.Instance.GoTo(ConfigSpecialItemDropGroup.GoTo.Monster);
        }
        if (name_ == GetName("gve_drop_group"))
        {
            GoldBoxManager.Instance.GoTo(ConfigSpecialItemDropGroup.GoTo.GVE);
        }
        if (name_ == GetName("collect_drop_group"))
        {
            GoldBoxManager.Instance.GoTo(ConfigSpecialItemDropGroup.GoTo.Collect);
        }
        if (name_ == GetName("resource_drop_group"))
        {
            GoldBoxManager.Instance.GoTo(ConfigSpecialItemDropGroup.GoTo.Resource);
        }
    }

    private string GetName(string dropGroupType_)
    {
        // Maps a drop-group type to a localization key, then returns its translation. If the
        // translation is empty or whitespace, the key itself is returned. An unknown type passes
        // an empty key to Utils.XLAT.
        string name = string.Empty;

        switch (dropGroupType_)
        {
            case "monster_drop_group":
                name = "event_festival_fever_kill_monster";
                break;
            case "gve_drop_group":
                name = "gve_tile_name";
                break;
            case "collect_drop_group":
                name = "id_gather";
                break;
            case "resource_drop_group":
                name = "event_festival_fever_collect_resource";
                break;
        }
        string xlat = Utils.XLAT(name);
        var conditon = !string.IsNullOrEmpty(xlat) && !xlat.IsNullOrWhiteSpace();
        name = conditon ? xlat : name;

        return name;
    }

    public void GetMoreBuyCurrency()
    {
        UIManager.inst.OpenPopup("HolidayCarnivalGetMoreBuyPopup", null);
    }

    /// <summary>
    /// 获取通过充值获得的金币数 固定数量
    /// </summary>
    public long GetGoldAmountAfterCharge()
    {
        // 0 is passed to GetLongValue as the fallback for this config value.
        long goldAmount = ConfigManager.inst.DB_GameConfig.GetLongValue("festival_fever_get_item_gold", 0);
        return goldAmount;
    }

    /// <summary>
    /// 获取通过充值获得的特殊货币数 固定数量
    /// </summary>
    public long GetSpecialCurrencyAmountAfterCharge()
    {
        long specialCurrencyAmount = ConfigManager.inst.DB_GameConfig.GetLongValue("festival_fever_get_item_number", 0);
        return specialCurrencyAmount;
    }

    public bool CheckShowTime()
    {
        if (HolidayCarnivalActivityInfo == null)
        {
            return false;
        }

        // The start time is inclusive and the end time exclusive. A null config counts as not
        // showing.
        return (NetServerTime.inst.ServerTimestamp >= HolidayCarnivalActivityInfo.M_startTime &&
                NetServerTime.inst.ServerTimestamp < HolidayCarnivalActivityInfo.M_endTime);
    }

    public string GetShowTime()
    {
        if (HolidayCarnivalActivityInfo != null)
        {
            // Formats the end time minus the server time. After the end this difference is
            // negative, and it is passed through unchanged.
            return Utils.FormatTime(HolidayCarnivalActivityInfo.M_endTime - NetServerTime.inst.ServerTimestamp, true, false, true);
        }
        return string.Empty;
    }
}

/// <summary> 节日嘉年华的商品列表 </summary>
public class HolidayCarnivalShopItemInfos
{
    #region 完成【从配置表载入所有商品列表】
    /// <summary>
    /// key:itemId
    /// </summary>
    Dictionary<long, FestivalFeverMainShopItemState> m_shopItemTemplates = new Dictionary<long, FestivalFeverMainShopItemState>();

    /// <summary>
    /// 解析出所有的配置信息
    /// </summary>
    public bool Decode(Hashtable data)
    {
        // Clearing first means a null input leaves no templates. Each entry maps an id key to an
        // array holding amount per buy, price, limit and primary, in that order. Dictionary.Add
        // throws if two keys parse to the same id.
        m_shopItemTemplates.Clear();

        if (data == null)
        {
            return false;
        }

        //no:[101,2000,5,5]
        foreach (DictionaryEntry item in data)
        {
            long internalId = 0;
            long amoutPerBuy = 0;
            long price = 0;
            long limit = 0;
            long primary = 0;

            //no
            DB.DatabaseTools.UpdateData(item.Key.ToString(), ref internalId);

            //[101,2000,5,5]
            //没使用hashtable 是因为k  不是string 类型， int 类型，在update 会报错
            var listShopItems = item.Value as ArrayList;

            // Indexes 0 through 3 are read, so an array with fewer than four elements throws.
            DB.DatabaseTools.UpdateData(listShopItems[0].ToString(), ref  amoutPerBuy);
            DB.DatabaseTools.UpdateData(listShopItems[1].ToString(), ref price);
            DB.DatabaseTools.UpdateData(listShopItems[2].ToString(), ref limit);
            DB.DatabaseTools.UpdateData(listShopItems[3].ToString(), ref primary);

            // Templates start with Left 0. The manager builds its own copies, with Left set to
            // limit minus bought.
            FestivalFeverMainShopItemState template = new FestivalFeverMainShopItemState(internalId, amoutPerBuy, price, limit, primary, 0);
            m_shopItemTemplates.Add(internalId, template);

        }
        return true;
    }

    public class FestivalFeverMainShopItemState
    {
        /// <summary>
        /// This same shape is used for config templates and for the manager's per-player copies.
        /// </summary>
        public FestivalFeverMainShopItemState(long internalId_, long amountPerUnit_, long price_, long limit_, long primary,long left_)
        {
            InternalId = internalId_;
            AmountPerUnit = amountPerUnit_;
            Price = price_;
            Limit = limit_;
            Primary = primary;
            Left = left_;
        }

        /// <summary>
        /// 数据库物品Internal Id
        /// </summary>
        public long InternalId { get; set; }

        /// <summary>
        /// 最小单位数量
        /// </summary>
        public long AmountPerUnit { get; set; }
        /// <summary>
        /// Price is compared with the owned currency count. Primary is a sort key, where a lower
        /// value sorts earlier.
        /// </summary>
        public long Price { get; set; }
        public long Limit { get; set; }
        public long Left { get; set; }
        public long Primary { get; set; }
    }

    public List<FestivalFeverMainShopItemState> GetShopItemStates()
    {
        // Returns a new list on each call, in Dictionary enumeration order. The manager sorts its
        // own copies afterwards.
        return m_shopItemTemplates.Values.ToList();
    }
    #endregion 【从配置表载入所有商品列表】
}
