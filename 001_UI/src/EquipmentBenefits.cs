/*
 * Fills a grid with one benefit line per benefit of a piece. Init asks prefabPool for as many
 * lines as there are pairs, feeds each line a benefit with no next value, then repositions the
 * grid. Dispose later releases every line it kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The benefits of a piece of equipment, one line each.
/// </summary>
public class EquipmentBenefits : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;

    private List<EquipmentBenefitComponent> _items;

    public void Init(Benefits benefits)
    {
        // A null benefits gives an empty list, so zero lines are requested.
        List<Benefits.BenefitValuePair> pairs = benefits != null ? benefits.GetBenefitsPairs() : new List<Benefits.BenefitValuePair>();
        prefabPool.GetSpawnCount(pairs.Count, ref _items, true);
        for (int i = 0; i < pairs.Count; i++)
        {
            _items[i].FeedData(new EquipmentBenefitComponentData(pairs[i]));
        }
        grid.Reposition();
    }

    public void Dispose()
    {
        if (_items != null)
        {
            foreach (EquipmentBenefitComponent item in _items)
            {
                if (item != null)
                    item.Dispose();
            }
        }
    }
}
