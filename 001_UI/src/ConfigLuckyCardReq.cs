/*
 * Holds lucky card requirement rows, each a single required value, loaded through ConfigBase.
 */
using UnityEngine;

public class LuckyCardReqInfo : BaseInfo
{
    [Config(Name = "req_value")]
    public long reqValue;
}

public class ConfigLuckyCardReq : ConfigBase<LuckyCardReqInfo>
{
    /// <summary>
    /// Orders rows by internalId ascending; ids 3 and 7 return a negative value, so 3 comes first.
    /// </summary>
    public override int SortInfoList(LuckyCardReqInfo x, LuckyCardReqInfo y)
    {
        return x.internalId.CompareTo(y.internalId);
    }
}
