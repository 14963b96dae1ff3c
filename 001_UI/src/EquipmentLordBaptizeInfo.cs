/*
 * Fills the grid with one pooled row per baptize property when IsEnhancedToMax returns true;
 * otherwise it hides the grid and shows the localized max-enhance text.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentLordBaptizeInfo : MonoBehaviour
{
    public UILabel enhanceMaxLabel;
    public UIGrid grid;
    public PrefabPool prefabPool;
    private List<EquipmentLordBaptizeItem> _baptizeItemList;

    public void SetData(EquipmentLordDataVO dataVO)
    {
        int currentLevel = 0;
        bool visible = dataVO.IsEnhancedToMax(ref currentLevel);
        NGUITools.SetActive(grid.gameObject, visible);
        NGUITools.SetActive(enhanceMaxLabel.gameObject, !visible);
        if (visible)
        {
            List<EquipmentPolishPropertyRenderData> renderDataList = dataVO.baptizePropertyList;
            int count = renderDataList.Count;
            // After this call _baptizeItemList holds one row per property, and the rows are filled
            // in list order.
            prefabPool.GetSpawnCount(count, ref _baptizeItemList, true);
            for (int i = 0; i < count; i++)
            {
                _baptizeItemList[i].SetData(renderDataList[i]);
            }
            grid.Reposition();
        }
        else
        {
            enhanceMaxLabel.text = Utils.XLAT("toast_upgrade_equipment_max_to_enchant");
        }
    }
}
