/*
 * Loads shop rows from a parsed config Hashtable into a string-keyed dictionary, a long-keyed
 * dictionary and a list sorted by internalId. Each row resolves its item definition lazily from
 * the item table. BuildDB fills these collections, Get and GetInfoList read them, and Clear keeps
 * the dictionary objects but empties them.
 */
using System.Collections.Generic;
using System.Collections;

public class Alliance1v1ShopInfo  {
    public long internalId;
    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long ItemID;

    [Config(Name = "cost_coin_value")]
    public long CostCoin;

    [Config(Name = "sale_amount")]
    public long SaleAmount;

    /// <summary>
    /// Cache behind ItemInfo: it stays null until the first read, and it is fetched again on every
    /// read for as long as the item table returns null for ItemID.
    /// </summary>
    private ItemStaticInfo itemInfo;
    public ItemStaticInfo ItemInfo {
        get {
            if(itemInfo == null) {
                itemInfo = ConfigManager.inst.DB_Items.GetItem(ItemID);
            }
            return itemInfo;
        }
    }
}

public class ConfigAlliance1v1Shop {
    private Dictionary<string, Alliance1v1ShopInfo> _datas;
    private Dictionary<long, Alliance1v1ShopInfo> _dicByUniqueId;
    private List<Alliance1v1ShopInfo> _infoList = new List<Alliance1v1ShopInfo>();

    public void BuildDB(object res) {
        ConfigParse parse = new ConfigParse();
        parse.Parse<Alliance1v1ShopInfo, string>(res as Hashtable, "id", out _datas, out _dicByUniqueId);
        var enu = _datas.Values.GetEnumerator();
        while (enu.MoveNext()) {
            if(enu.Current == null) {
                continue;
            }
            // Rows with a null or empty id stay reachable through both dictionaries but are left
            // out of the list.
            if(!string.IsNullOrEmpty(enu.Current.id)) {
                _infoList.Add(enu.Current);
            }
        }
        _infoList.Sort((x, y) => { return x.internalId.CompareTo(y.internalId); });
    }

    /// <summary>
    /// The list is emptied here as well, so a second BuildDB starts from an empty list.
    /// </summary>
    public void Clear() {
        _infoList.Clear();
        // The dictionaries are emptied but kept, so Get returns null after Clear instead of
        // throwing.
        if(_datas != null) {
            _datas.Clear();
        }
        if(_dicByUniqueId != null) {
            _dicByUniqueId.Clear();
        }
    }

    public List<Alliance1v1ShopInfo> GetInfoList() {
        return _infoList;
    }
    /// <summary>
    /// Returns null for an unknown key, and throws if BuildDB never ran because the dictionary is
    /// then still null.
    /// </summary>
    public Alliance1v1ShopInfo Get(long interalId) {
        if(_dicByUniqueId.ContainsKey(interalId)) {
            return _dicByUniqueId[interalId];
        }
        return null;
    }

    public Alliance1v1ShopInfo Get(string id) {
        if(_datas.ContainsKey(id)) {
            return _datas[id];
        }
        return null;
    }
}
