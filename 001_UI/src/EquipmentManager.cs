using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

/// <summary>
/// The player's equipment actions for one bag (hero or dragon knight): equip, unequip, replace,
/// disassemble, enhance and forge, each sent to the server and, once it agrees, told to the
/// listeners; the forge's state from its job; and the colour of each item quality.
/// </summary>
public class EquipmentManager
{
    private static EquipmentManager _instance;

    public static EquipmentManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new EquipmentManager();
            return _instance;
        }
    }

    public event Action<BagType, long> OnResponseEquip;
    public event Action<BagType, long> OnResponseUnEquip;
    public event Action<BagType, long, long> OnResponseReplaceEquipment;
    public event Action<BagType, long, object> OnResponseDisassemble;
    public event Action<BagType, long> OnResponseEnhance;
    public event Action<BagType, long, bool, long, object> OnResponseForgeEquipment;

    /// <summary>The colour of an item quality (0 white to 7), white for any other.</summary>
    public Color GetColorWithQuality(int quality)
    {
        Color color;
        return EquipmentConst.QULITY_COLOR_MAP.TryGetValue(quality, out color) ? color : Color.white;
    }

    public void ConfigQualityLabelWithColor(UILabel label, int quality)
    {
        if (label != null)
            label.color = GetColorWithQuality(quality);
    }

    public bool IsEnhancedToMax(BagType bagType, long itemId)
    {
        InventoryItemData item = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemId);
        if (item == null)
            return false;
        int maxLevel = ConfigManager.inst.GetEquipmentProperty(bagType).GetMaxEnhanceLevel(item.internalId);
        return item.enhanced >= maxLevel;
    }

    /// <summary>Whether the forge building of the bag is being built or upgraded.</summary>
    public bool IsForgeConstructing(BagType bagType)
    {
        return CityManager.inst.GetBuildingsByType("forge").Exists(x => x.mInBuilding);
    }

    /// <summary>Whether a forged piece waits to be taken: the bag's forge job is over but still there.</summary>
    public bool HasUnCollectedEquipment(BagType bagType)
    {
        JobHandle job = JobManager.Instance.GetSingleJobByClass(bagType == BagType.DragonKnight ? JobEvent.JOB_DK_FORGE : JobEvent.JOB_FORGE);
        return job != null && job.IsFinished();
    }

    /// <summary>Whether a worn hero piece carries a smith blessing, which then takes effect.</summary>
    public bool CanActivateSmithEffect()
    {
        foreach (InventoryItemData item in DBManager.inst.GetInventory(BagType.Hero).GetMyItemList())
        {
            if (!item.isEquipped)
                continue;
            ConfigEquipmentMainInfo info = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(item.internalId);
            if (info != null && info.smithBlessingID != 0)
                return true;
        }
        return false;
    }

    public void Equip(BagType bagType, long itemId, Action<bool, object> callback)
    {
        Send("equip", bagType, Param("item_id", itemId), callback, data =>
        {
            if (OnResponseEquip != null)
                OnResponseEquip(bagType, itemId);
        });
    }

    public void UnEquip(BagType bagType, long itemId, Action<bool, object> callback)
    {
        Send("unequip", bagType, Param("item_id", itemId), callback, data =>
        {
            if (OnResponseUnEquip != null)
                OnResponseUnEquip(bagType, itemId);
        });
    }

    public void ReplaceEquipment(BagType bagType, long oldItemId, long newItemId, Action<bool, object> callback)
    {
        Hashtable param = Param("old_item_id", oldItemId);
        param.Add("new_item_id", newItemId);
        Send("replace", bagType, param, callback, data =>
        {
            if (OnResponseReplaceEquipment != null)
                OnResponseReplaceEquipment(bagType, oldItemId, newItemId);
        });
    }

    public void Disassemble(BagType bagType, long itemId, Action<bool, object> callback)
    {
        Send("disassemble", bagType, Param("item_id", itemId), callback, data =>
        {
            if (OnResponseDisassemble != null)
                OnResponseDisassemble(bagType, itemId, data);
        });
    }

    public void Enhance(BagType bagType, long itemId, Action<bool, object> callback)
    {
        Send("enhance", bagType, Param("item_id", itemId), callback, data =>
        {
            if (OnResponseEnhance != null)
                OnResponseEnhance(bagType, itemId);
        });
    }

    /// <summary>Forges the piece; instant pays the gold to finish at once.</summary>
    public void ForgeEquipment(BagType bagType, long equipId, bool instant, long gold, Action<bool, object> callback)
    {
        Hashtable param = Param("equipment_id", equipId);
        param.Add("instant", instant);
        param.Add("gold", gold);
        Send("forge", bagType, param, callback, data =>
        {
            if (OnResponseForgeEquipment != null)
                OnResponseForgeEquipment(bagType, equipId, instant, gold, data);
        });
    }

    private static Hashtable Param(string key, long value)
    {
        Hashtable param = new Hashtable();
        param.Add(key, value);
        return param;
    }

    private static void Send(string method, BagType bagType, Hashtable param, Action<bool, object> callback, Action<object> onSuccess)
    {
        param.Add("bag_type", (int)bagType);
        RequestManager.inst.SendRequest("Equipment:" + method, param, (bool ret, object data) =>
        {
            if (ret)
                onSuccess(data);
            if (callback != null)
                callback(ret, data);
        }, true);
    }
}
