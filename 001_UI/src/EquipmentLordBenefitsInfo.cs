/*
 * Fills a grid with one pooled benefit component per benefit pair of the given Benefits, in pair
 * order, then repositions the grid so the resized list is laid out again.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentLordBenefitsInfo : MonoBehaviour {
    private List<EquipmentBenefitComponent> _benefitComponentList;

    public UIGrid benefitGrid;
    public PrefabPool benefitPrefabPool;

    public void SetData(Benefits benefits) {
        var benefitPairs = benefits.GetBenefitsPairs(false);
        var benefitCount = benefitPairs.Count;
        benefitPrefabPool.GetSpawnCount<EquipmentBenefitComponent>(benefitCount, ref _benefitComponentList, true);
        for (var i = 0; i < benefitCount; i++) {
            _benefitComponentList[i].FeedData(new EquipmentBenefitComponentData(benefitPairs[i]));
        }
        benefitGrid.Reposition();
    }
}
