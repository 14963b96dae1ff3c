/*
 * Displays one equipment slot in a list, filled either from a prepared record or from a config
 * entry. The config path looks up the hero-bag item with the highest enhance level for that entry
 * and, when none is owned, checks whether a running forge job is producing it. The record path
 * shows the same indicators from the record's own fields. On click, DataVO supplies the record
 * passed to the callback; for config-filled slots it builds a new record on every read.
 */
using UnityEngine;
using System;

public class EquipmentLordItem : MonoBehaviour
{
    public UITexture frameTexture;
    public UITexture iconTexture;
    public UILabel levelLabel;
    public GameObject maskObj;
    public GameObject isForgingObj;
    public GameObject redPointObj;
    public GameObject equipedObj;
    public GameObject selectedObj;

    /// <summary>
    /// For a config-filled slot, each read builds a new hero-bag record from the best owned item if
    /// there is one, otherwise from the config entry; otherwise it returns the record given to
    /// SetData.
    /// </summary>
    public EquipmentLordDataVO DataVO
    {
        get
        {
            if (null != _equipInfo)
            {
                if (null != _inventoryItemData)
                {
                    _dataVO = new EquipmentLordDataVO(BagType.Hero, _inventoryItemData);
                }
                else
                {
                    _dataVO = new EquipmentLordDataVO(BagType.Hero, _equipInfo);
                }
            }
            return _dataVO;
        }
    }

    private EquipmentLordDataVO _dataVO = null;
    private Action<EquipmentLordDataVO, bool> _onClickItem = null;
    private ConfigEquipmentMainInfo _equipInfo = null;
    private DB.InventoryItemData _inventoryItemData = null;

    public void SetData(EquipmentLordDataVO dataVO, Action<EquipmentLordDataVO, bool> onClickItem)
    {
        _dataVO = dataVO;
        _onClickItem = onClickItem;
        BuilderFactory.Instance.Build(frameTexture, _dataVO.equipmentInfo.QualityImagePath, null, true, true, true, string.Empty);
        BuilderFactory.Instance.Build(iconTexture, _dataVO.itemInfo.ImagePath, null, true, true, true, string.Empty);
        // The mask covers items the player does not own, meaning no inventory data.
        NGUITools.SetActive(maskObj, null == dataVO.inventoryItemData);
        NGUITools.SetActive(isForgingObj, dataVO.IsForging);
        NGUITools.SetActive(equipedObj, dataVO.inventoryItemData == null ? false : dataVO.inventoryItemData.isEquipped);
        NGUITools.SetActive(redPointObj, _dataVO.RedPoint);
        // The level comes from the item's enhance count; for example, enhanced 3 shows "+3", while
        // 0 hides the label.
        int level = 0;
        if (null != dataVO.inventoryItemData)
        {
            level = (int)dataVO.inventoryItemData.enhanced;
        }
        NGUITools.SetActive(levelLabel.gameObject, level > 0);
        levelLabel.text = "+" + level;
        // Selection starts cleared; SetSelected turns it on later.
        NGUITools.SetActive(selectedObj, false);
    }

    public void SetData(ConfigEquipmentMainInfo euqipInfo, Action<EquipmentLordDataVO, bool> onClickItem)
    {
        _equipInfo = euqipInfo;
        _onClickItem = onClickItem;
        // The owned copy with the highest enhance level stands for this config entry, and null
        // means none is owned.
        DB.InventoryItemData maxEqupmentLevel = DB.DBManager.inst.GetInventory(BagType.Hero).GetMaxEnhanceLevel(euqipInfo.internalId, -1L);
        _inventoryItemData = maxEqupmentLevel;
        BuilderFactory.Instance.Build(frameTexture, _equipInfo.QualityImagePath, null, true, true, true, string.Empty);
        BuilderFactory.Instance.Build(iconTexture, _equipInfo.ImagePath, null, true, true, true, string.Empty);
        NGUITools.SetActive(maskObj, null == maxEqupmentLevel);
        NGUITools.SetActive(isForgingObj, IsForging(euqipInfo, maxEqupmentLevel));
        NGUITools.SetActive(equipedObj, maxEqupmentLevel == null ? false : maxEqupmentLevel.isEquipped);
        NGUITools.SetActive(redPointObj, EquipmentLordManager.Instance.RedPoint(_equipInfo));
        int level = 0;
        if (null != maxEqupmentLevel)
        {
            level = (int)maxEqupmentLevel.enhanced;
        }
        NGUITools.SetActive(levelLabel.gameObject, level > 0);
        levelLabel.text = "+" + level;
        NGUITools.SetActive(selectedObj, false);
    }

    /// <summary>
    /// Returns true only when no copy is owned and the hero forge job's item_property_id matches
    /// this entry's internalId; any owned item gives false.
    /// </summary>
    public bool IsForging(ConfigEquipmentMainInfo euqipInfo, DB.InventoryItemData inventoryItemData)
    {
        if (inventoryItemData == null)
        {
            JobHandle job = JobManager.Instance.GetSingleJobByClass(GetJobEvent(BagType.Hero));
            if (job != null)
            {
                long internalId = 0;
                // Converts the job's stored item id into internalId, which starts at 0 before the
                // conversion.
                DB.DatabaseTools.UpdateData((job.Data as System.Collections.Hashtable)["item_property_id"].ToString(), ref internalId);
                return internalId == euqipInfo.internalId;
            }
        }
        return false;
    }

    private JobEvent GetJobEvent(BagType bagType)
    {
        switch (bagType)
        {
            case BagType.Hero:
                return JobEvent.JOB_FORGE;
            case BagType.DragonKnight:
                return JobEvent.JOB_DK_FORGE;
            default:
                return JobEvent.JOB_UNKNOWN;
        }
    }

    /// <summary>
    /// Passes true as the second argument, which the dialog's OnClickItem reads as a direct item
    /// click and ignores when the same record is already selected.
    /// </summary>
    private void OnClick()
    {
        if (null != _onClickItem)
        {
            _onClickItem(DataVO, true);
        }
    }


    /// <summary>
    /// Compares by reference against the record stored by the record-based SetData.
    /// </summary>
    public void SetSelected(EquipmentLordDataVO selectedDataVO)
    {
        NGUITools.SetActive(selectedObj, selectedDataVO == _dataVO);
    }
}
