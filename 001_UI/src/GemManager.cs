using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The lord gems' actions: set a gem in a slot of a piece of equipment, take it out, smelt gems
/// into purity; each sent to the server and, once it agrees, told to the listeners. Also the
/// empty slot sprite of a gem shape and whether a gem is of the new kind (no level shown at +1).
/// </summary>
public class GemManager
{
    private static GemManager _instance;

    public static GemManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GemManager();
            return _instance;
        }
    }

    public Action<GemData, InventoryItemData, int> OnResponseInlayGem;
    public Action<InventoryItemData, int> OnResponseReclaimGem;
    public Action<long> OnResponseUpgradeGem;
    public Action<List<OverlapGemData>> OnResponseDecompose;

    public void InlayGem(GemData gemData, InventoryItemData inventoryData, int slotIndex)
    {
        Hashtable param = new Hashtable();
        param["gem_id"] = gemData.ID;
        param["item_id"] = inventoryData.itemId;
        param["slot_index"] = slotIndex;
        RequestManager.inst.SendRequest("Gem:inlay", param, (bool ret, object data) =>
        {
            if (ret && OnResponseInlayGem != null)
                OnResponseInlayGem(gemData, inventoryData, slotIndex);
        }, true);
    }

    public void ReclaimGem(InventoryItemData inventoryData, int slotIndex)
    {
        Hashtable param = new Hashtable();
        param["item_id"] = inventoryData.itemId;
        param["slot_index"] = slotIndex;
        RequestManager.inst.SendRequest("Gem:reclaim", param, (bool ret, object data) =>
        {
            if (ret && OnResponseReclaimGem != null)
                OnResponseReclaimGem(inventoryData, slotIndex);
        }, true);
    }

    /// <summary>Smelts the chosen stacks: {gem_id: count} of every gem record in them.</summary>
    public void Decompose(List<OverlapGemData> gemDataList)
    {
        Hashtable gems = new Hashtable();
        for (int i = 0; i < gemDataList.Count; i++)
        {
            OverlapGemData overlap = gemDataList[i];
            for (int j = 0; j < overlap.gemDataList.Count; j++)
            {
                string key = overlap.gemDataList[j].ID.ToString();
                long count = overlap.countList[j];
                gems[key] = gems.ContainsKey(key) ? (long)gems[key] + count : count;
            }
        }
        Hashtable param = new Hashtable();
        param["gems"] = gems;
        List<OverlapGemData> smelted = new List<OverlapGemData>(gemDataList);
        RequestManager.inst.SendRequest("Gem:decompose", param, (bool ret, object data) =>
        {
            if (ret && OnResponseDecompose != null)
                OnResponseDecompose(smelted);
        }, true);
    }

    /// <summary>
    /// Whether the gem's handbook sort is of the new kind (stage 4 or more), as for emblems.
    /// </summary>
    public bool IsNewGem(long configId)
    {
        return AvalonArtifactManager.GetInstance(AvalonType.Gem).IsNewEmblem(configId);
    }

    /// <summary>
    /// Gem type 0 gets no sprite; any other type is shifted by 2, as the gem slot views do.
    /// </summary>
    public string GetGemTypeSpriteByType(GemConstant.GemType gemType)
    {
        int type = (int)gemType;
        if (type == 0)
            return string.Empty;
        return "icon_gem_empty_slot_" + (type + 2);
    }
}
