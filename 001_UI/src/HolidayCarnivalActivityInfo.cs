/*
 * Holds the carnival activity's time window, its two currency item ids, its two shop template sets
 * and a stronghold level, all filled from a server Hashtable by Decode.
 */
using UnityEngine;
using System.Collections;
using DB;

public class HolidayCarnivalActivityInfo : BaseInfo
{
    public long M_startTime;
    public long M_endTime;
    public long M_normalCurrencyInternalId;
    public long M_specialCurrencyInternalId;

    public HolidayCarnivalShopItemInfos M_normalItemTemplates;
    public HolidayCarnivalShopItemInfos M_specialItemTemplates;

    public long M_stringHoldLvl;

    /// <summary>
    /// Returns false for null data. Otherwise it returns true if any UpdateData call or either shop
    /// Decode reported true, because the results are OR-ed together.
    /// </summary>
    public bool Decode(Hashtable data)
    {
        if (data == null)
            return false;


        bool ret = false;
        ret |= DatabaseTools.UpdateData(data, "start_time", ref M_startTime);
        ret |= DatabaseTools.UpdateData(data, "end_time", ref M_endTime);
        ret |= DatabaseTools.UpdateData(data, "c_coin_id", ref M_normalCurrencyInternalId);
        ret |= DatabaseTools.UpdateData(data, "a_coin_id", ref M_specialCurrencyInternalId);

        // A present key always replaces the template object, even when its value is not a
        // Hashtable, which leaves a new empty object. A missing key only logs an error and keeps
        // the previous templates.
        if (data.ContainsKey("c_shop_data"))
        {
            M_normalItemTemplates = new HolidayCarnivalShopItemInfos();
            Hashtable normalShopData = data["c_shop_data"] as Hashtable;
            if (normalShopData != null)
            {
                ret |= M_normalItemTemplates.Decode(normalShopData);
            }
        }
        else
        {
            D.Error("no c_shop_data");
        }

        if (data.ContainsKey("a_shop_data"))
        {
            M_specialItemTemplates = new HolidayCarnivalShopItemInfos();
            Hashtable specialShopData = data["a_shop_data"] as Hashtable;
            if (specialShopData != null)
            {
                ret |= M_specialItemTemplates.Decode(specialShopData);
            }
        }
        else
        {
            D.Error("no a_shop_data");
        }

        ret |= DatabaseTools.UpdateData(data, "stronghold_level", ref M_stringHoldLvl);

        return ret;
    }

    public HolidayCarnivalActivityInfo()
    {

    }

}
