/*
 * Loads special reward rows from a Hashtable into two dictionaries, one keyed by string ID and one
 * by internal id. Lookups, full lists and filtering by type are served from these dictionaries. It
 * does not derive from ConfigBase, so it carries its own BuildDB and Clear. BuildDB must succeed
 * before any getter is called, because the getters use the dictionaries without null checks.
 */
using System.Collections;
using System.Collections.Generic;

public class RewardsSpecialInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "type")]
    public string type;
    [Config(Name = "Rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;
}

public class ConfigRewardsSpecial
{
    private Dictionary<string, RewardsSpecialInfo> _datas;
    private Dictionary<long, RewardsSpecialInfo> _internalId2StatiDatas;

    public void BuildDB(object res)
    {
        // `as` gives null for anything that is not a Hashtable, and that null leads to the error
        // branch.
        Hashtable table = res as Hashtable;

        if (null == table)
        {
            D.Error("The Config({0}) load error ; res is not a hashtable or not exsit", this.GetType());

            return;
        }
        ConfigParse parse = new ConfigParse();
        // Parses rows keyed by the ID field and replaces both dictionaries through the out
        // parameters.
        parse.Parse<RewardsSpecialInfo, string>(table, "ID", out _datas, out _internalId2StatiDatas);
    }

    public RewardsSpecialInfo GetData(long internalID)
    {
        if (_internalId2StatiDatas.ContainsKey(internalID))
        {
            return _internalId2StatiDatas[internalID];
        }
        return null;
    }

    public RewardsSpecialInfo GetData(string id)
    {
        if (_datas.ContainsKey(id))
        {
            return _datas[id];
        }
        return null;
    }

    public List<RewardsSpecialInfo> GetDatas()
    {
        List<RewardsSpecialInfo> list = new List<RewardsSpecialInfo>();
        // The list follows dictionary enumeration order.
        var it = _datas.GetEnumerator();
        while (it.MoveNext())
        {
            list.Add(it.Current.Value);
        }
        return list;
    }

    public List<RewardsSpecialInfo> GetDatasByType(string type)
    {
        List<RewardsSpecialInfo> list = new List<RewardsSpecialInfo>();
        var it = _datas.GetEnumerator();
        while (it.MoveNext())
        {
            if(it.Current.Value.type == type)
                list.Add(it.Current.Value);
        }
        return list;
    }

    /// <summary>
    /// Empties both dictionaries but keeps them, so later getters find nothing instead of throwing.
    /// </summary>
    public void Clear()
    {
        if (null != _datas)
            _datas.Clear();
        if (null != _internalId2StatiDatas)
            _internalId2StatiDatas.Clear();
    }
}
