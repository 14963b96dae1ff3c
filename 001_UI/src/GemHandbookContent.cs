using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gem catalogue of a slot type: the handbook entries of each of its categories, in order,
/// one name line each.
/// </summary>
public class GemHandbookContent : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;

    private List<UILabel> _labels;

    public void Show(GemConstant.SlotType slotType)
    {
        NGUITools.SetActive(gameObject, true);
        List<EquipmentGemHandbookInfo> entries = new List<EquipmentGemHandbookInfo>();
        foreach (EquipmentGemHandbookSortInfo sortInfo in ConfigManager.inst.DB_GemHandbookSort.GetDatas(slotType))
        {
            entries.AddRange(ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfo.internalId));
        }
        prefabPool.GetSpawnCount(entries.Count, ref _labels, true);
        for (int i = 0; i < entries.Count; i++)
        {
            _labels[i].text = entries[i].LocName;
        }
        grid.Reposition();
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
