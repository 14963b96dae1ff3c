/*
 * Holds one purchasable store package as sent by the server and answers availability questions
 * about it against server time. Decode copies the server fields from a Hashtable, then resolves
 * the package, group, price and payment level from config tables. Every property that reads
 * package or group therefore needs Decode to have run first. LeftTime and CanPurchase combine the
 * package's own start and end times with the group's dates and sale state.
 */
using DB;
using System.Collections;
using UnityEngine;

public class IAPStorePackage
{
    public string id = string.Empty;
    public string group_id = string.Empty;
    public long startTime;
    public long endTime;
    public long quantity;
    public long max_quantity;
    public IAPPackageInfo package;
    public IAPPackageGroupInfo group;
    public ConfigIAPFakePriceInfo priceInfo;
    public int paymentLevel;
    public bool isDefault;

    public long NextPackageId
    {
        get
        {
            // Neighbours are found by position within the group's package ordering, one step after
            // or before this package's position.
            int position = group.GetPackagePosition(package.internalId);
            return group.GetPackageIdByPosition(position + 1);
        }
    }

    public long PrevPackageId
    {
        get
        {
            int position = group.GetPackagePosition(package.internalId);
            return group.GetPackageIdByPosition(position - 1);
        }
    }

    public long PurchaseCount
    {
        get
        {
            return quantity;
        }
    }

    public long MaxPurchaseCount
    {
        get
        {
            return max_quantity;
        }
    }

    public long LeftPurchaseCount
    {
        get    
        {
            // Example: max_quantity 3 and quantity 1 give 2. It goes negative when quantity
            // exceeds max_quantity, and the panel then hides its remaining-count tip.
            return max_quantity - quantity;
        }
    }

    public bool CanPurchase
    {
        get
        {
            if (group.IsSale != (long)IAPPackageSaleState.InSale)
                return false;

            // Packages with an alliance reward group cannot be bought while the player has no
            // alliance. The check is skipped when PlayerData.inst is null.
            if (package.alliance_reward_group != 0 && PlayerData.inst != null && PlayerData.inst.allianceId == 0) 
                return false;

            int now = NetServerTime.inst.ServerTimestamp;
            // A group date of zero leaves that side open-ended. LeftPurchaseCount only blocks at
            // exactly zero.
            return LeftTime > 0 && LeftPurchaseCount != 0 &&
                (group.StartDate == 0 || group.StartDate <= now) &&
                (group.EndDate == 0 || now <= group.EndDate) &&
                startTime <= now && now <= endTime;
        }
    }

    public void Decode(Hashtable data)
    {
        DB.DatabaseTools.UpdateData(data, "id", ref id);
        DB.DatabaseTools.UpdateData(data, "group_id", ref group_id);
        DB.DatabaseTools.UpdateData(data, "start_time", ref startTime);
        DB.DatabaseTools.UpdateData(data, "end_time", ref endTime);
        DB.DatabaseTools.UpdateData(data, "quantity", ref quantity);
        DB.DatabaseTools.UpdateData(data, "max_quantity", ref max_quantity);
        DB.DatabaseTools.UpdateData(data, "is_default", ref isDefault);

        package = ConfigManager.inst.DB_IAPPackage.Get(id);
        group = ConfigManager.inst.DB_IAPPackageGroup.Get(group_id);
        // pay_id comes from the package just looked up by id, so both price lookups depend on the
        // id decoded above.
        priceInfo = ConfigManager.inst.DB_IAPPrice.Get(package.pay_id);
        paymentLevel = ConfigManager.inst.DB_IAPPaymentLevel.GetLevel(package.pay_id);
    }

    public long LeftTime
    {
        get
        {
            int now = NetServerTime.inst.ServerTimestamp;
            // Uses the earlier of the package end and the group end, unless the group end is zero.
            // Example: endTime 5000, group EndDate 4000 and now 3500 give 500. Before startTime or
            // past the end it returns -1.
            long end = group.EndDate == 0 ? endTime : (endTime <= group.EndDate ? endTime : group.EndDate);
            return startTime <= now && now <= end ? (end - now) : -1;
        }
    }
}
