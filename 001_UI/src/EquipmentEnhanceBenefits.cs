using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The benefits of a piece before and after its next enhancement, one line each: every benefit of
/// the next level with its value now (0 when it has none yet) and then.
/// </summary>
public class EquipmentEnhanceBenefits : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;

    private List<EquipmentBenefitComponent> _items;

    public void Init(Benefits from, Benefits to)
    {
        List<Benefits.BenefitValuePair> pairs = to.GetBenefitsPairs();
        prefabPool.GetSpawnCount(pairs.Count, ref _items, true);
        for (int i = 0; i < pairs.Count; i++)
        {
            float fromValue = 0;
            if (from != null)
                from.datas.TryGetValue(pairs[i].internalID, out fromValue);
            _items[i].FeedData(new EquipmentBenefitComponentData(new Benefits.BenefitValuePair(pairs[i].internalID, fromValue), pairs[i].value));
        }
        grid.Reposition();
    }
}
