/*
 * Template slot that shows one personal reward item icon from an (item id, count) pair.
 */
using System.Collections.Generic;
using UnityEngine;

public class KMPersonalRewardSlot : TemplateBaseUI
{
    [SerializeField] private ItemIconRenderer _itemIcon;

    private KeyValuePair<long, long> _data;
    
    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        // Data must be a KeyValuePair<long, long>, and the count is narrowed to int.
        _data = (KeyValuePair<long, long>) data;
        UpdateUI();
    }
    
    private void UpdateUI()
    {
        _itemIcon.SetData(_data.Key,string.Empty,true,(int)_data.Value);
    }
}
