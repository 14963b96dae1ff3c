/*
 * Draws the gem repository screen from data the dialog passes in. SetData fills the treasury and
 * equipment lists. It then switches the tab row between gem-type icons when no equipment is
 * selected and slot widgets for the selected equipment's slots. The remaining methods forward to
 * the child views.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemRepositoryMainView:MonoBehaviour
{
    public UILabel gemPurityLabel;
    public UITexture gemPurityIcon;
    public GemRepositoryEquipmentListView equipmentListView;
    public GemHandbookInfoView handbookInfoView;
    public GemInfoView gemInfoView;
    public GemTreasuryView gemTreasuryView;

    public UIButtonBar tabSelect;
    public UIGrid tabGrid;
    public List<GameObject> tabObjs;

    public List<UISprite> gemTypeSprites;

    public List<GemRepositoryEquipmentSlot> tabEquipTabSlots;

    public GemRepositoryTween tween;

    /// <summary>
    /// The gem-type sprites show only when selectEquip is null, and the slot widgets only when it
    /// is not.
    /// </summary>
    public void SetData(List<AvalonArtifactComponentData> handbookDataList, List<AvalonArtifactComponentData> gemDataList, System.Action<AvalonArtifactComponent, bool> onClickHandBookOrGem,List<EquipmentGemSlotItemDataVO> eqGemVOList,EquipmentGemSlotItemDataVO selectEquip, System.Action<EquipmentGemSlotItemDataVO> onClickEquipment, System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO>onClickSlot)
    {
        RefreshPurity();
        gemTreasuryView.SetData(handbookDataList, gemDataList, onClickHandBookOrGem);
        equipmentListView.SetData(eqGemVOList, onClickEquipment,onClickSlot);

        for (int i = 0; i < gemTypeSprites.Count; i++)
        {
            NGUITools.SetActive(gemTypeSprites[i].gameObject,null == selectEquip);
        }
        for (int i = 0; i < tabEquipTabSlots.Count; i++)
        {
            NGUITools.SetActive(tabEquipTabSlots[i].gameObject, null != selectEquip);
        }

        if (selectEquip == null)
        {
            for (int i = 0; i < tabObjs.Count; i++)
            {
                NGUITools.SetActive(tabObjs[i], true);
            }
            // These four sprites follow the dialog's tab-to-type order.
            gemTypeSprites[0].spriteName = GetGemTypeSpriteByType(GemConstant.GemType.POLYGON_6);
            gemTypeSprites[1].spriteName = GetGemTypeSpriteByType(GemConstant.GemType.POLYGON_3);
            gemTypeSprites[2].spriteName = GetGemTypeSpriteByType(GemConstant.GemType.POLYGON_5);
            gemTypeSprites[3].spriteName = GetGemTypeSpriteByType(GemConstant.GemType.POLYGON_4);
        }
        else
        {
            // Only as many tabs as the equipment has slots stay visible; with 2 slots, tabs 0 and
            // 1 show. tabEquipTabSlots needs at least that many entries.
            int slotCount = selectEquip.slotItemDataVOList.Count;
            for (int i = 0; i < tabObjs.Count; i++)
            {
                NGUITools.SetActive(tabObjs[i], i < slotCount);
            }
            for (int i = 0; i < slotCount; i++)
            {
                tabEquipTabSlots[i].SetData(selectEquip.slotItemDataVOList[i], null);
            }
        }
        // Re-lays out the grid after tab visibility changes.
        tabGrid.Reposition();
    }

    public void RefreshPurity()
    {
        gemPurityLabel.text =
            ItemBag.Instance.GetItemCount("item_equipment_gem_purity").ToString();
        // The icon is built only when the purity item's config exists; the count label updates
        // either way.
        ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
        if (null != item)
        {
            BuilderFactory.Instance.HandyBuild(gemPurityIcon, item.ImagePath);
        }
    }

    /// <summary>
    /// Underlying value 0 gives an empty name; other values are shifted by 2, so a value of 1
    /// becomes "icon_gem_empty_slot_3".
    /// </summary>
    private string GetGemTypeSpriteByType(GemConstant.GemType gemType)
    {
        string gemTypeName = string.Empty;
        int type = (int) gemType;
        if (type == 0)
            return string.Empty;

        type = type + 2;
        gemTypeName = "icon_gem_empty_slot_" + type;
        return gemTypeName;
    }

    public void SetHandBook(AvalonArtifactComponentData componentData)
    {
        handbookInfoView.SetData(componentData);
    }

    public void SetGemInfoView(AvalonArtifactComponentData componentData)
    {
        gemInfoView.SetData(componentData);
    }

    public void SetSelected(AvalonArtifactComponentData componentData,EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO)
    {
        gemTreasuryView.SetSelected(componentData);
        equipmentListView.SetSelected(gemItemVO);
    }

    public void UpdateRequirements(long learningItemId, long learningItemValue)
    {
        handbookInfoView.UpdateRequirements(learningItemId, learningItemValue);
    }
}
