/*
 * Renders one equipment-material tile from an EquipmentMaterialComponentData. Init reads the item
 * info from the data, loads the background and icon, shows the bag count and clears the selection
 * mark, and Dispose releases the two textures built there. Press and release start and stop a
 * delayed item tip, and a click is handed to whoever set OnSelectedHandler, which may then set
 * Select.
 */
using UnityEngine;
using System;

public class EquipmentMaterialComponent : ComponentRenderBase
{

    public Action<EquipmentMaterialComponent> OnSelectedHandler;

    public UITexture icon;
    public UILabel amount;
    public UITexture background;
    public GameObject selected;

    /// <summary>
    /// Copied from the data in Init, so a selection handler can read the item without casting data
    /// again.
    /// </summary>
    public ItemStaticInfo itemInfo;

    public override void Init()
    {
        EquipmentMaterialComponentData equipmentMaterialData = this.data as EquipmentMaterialComponentData;

        itemInfo = equipmentMaterialData.itemInfo;
        Utils.SetItemBackground(background, itemInfo.internalId);
        BuilderFactory.Instance.Build(icon, equipmentMaterialData.itemInfo.ImagePath);
        long itemAmount = ItemBag.Instance.GetItemCount(equipmentMaterialData.itemInfo.ID);
        if (amount != null)
        {
            amount.text = itemAmount.ToString();
        }
        // Init always starts the tile unselected, so a reused tile drops an earlier mark.
        Select = false;
    }

    public override void Dispose()
    {
        BuilderFactory.Instance.Release(icon);
        BuilderFactory.Instance.Release(background);
    }

    /// <summary>
    /// Write-only; a tile with no selected object ignores the value.
    /// </summary>
    public bool Select
    {
        set
        {
            if (selected != null)
            {
                selected.SetActive(value);
            }
        }
    }

    public void OnPressItem()
    {
        EquipmentMaterialComponentData equipmentMaterialData = this.data as EquipmentMaterialComponentData;
        Utils.DelayShowTip(equipmentMaterialData.itemInfo.internalId, transform);
    }

    public void OnReleaseItem()
    {
        Utils.StopShowItemTip();
    }

    public void OnClick()
    {
        if(OnSelectedHandler != null)
        {
            OnSelectedHandler(this);
        }
    }

}

public class EquipmentMaterialComponentData : IComponentData
{
    public ItemStaticInfo itemInfo;
    public EquipmentMaterialComponentData(ItemStaticInfo item)
    {
        this.itemInfo = item;
    }
}
