/*
 * Shows one equipment entry in the polish list: icon and quality frame from the hero equipment
 * config keyed by equipmentInfo.equipmentID, plus an equipped marker. SetData always turns the
 * selection highlight off, so the owner must set Select again for the chosen row. A click only
 * forwards index and data through EquipmentSelectEvent and leaves selection to the owner.
 */
using System;
using UnityEngine;
using UI;

public class EquipmentPolishRenderData
{
    /// <summary>
    /// 装备信息
    /// </summary>
    public EquipmentBaptizeInfo equipmentInfo;
    /// <summary>
    /// 物品ID
    /// </summary>
    public long itemID;

    /// <summary>
    /// 是否穿戴
    /// </summary>
    public bool isEquiped;

    /// <summary>
    /// 排序优先级
    /// </summary>
    public int EquipmentPriority
    {
        get
        {
            if (isEquiped)
                return 1;
            else
                return 2;
        }
    }
}

public class EquipmentPolishRender : TemplateBaseUI
{
    public UITexture _equipementImage;

    public UITexture _equipmentFrame;

    /// <summary>
    /// 选中状态
    /// </summary>
    public GameObject _selected;

    /// <summary>
    /// 穿戴状态
    /// </summary>
    public GameObject _equiped;

    public Action<int, object> EquipmentSelectEvent;

    public EquipmentPolishRenderData RenderData { get { return Data as EquipmentPolishRenderData; } }

    public bool Select
    {
        set
        {
            Utils.SetActive(_selected, value);
        }
    }

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);
        Select = false;
        UpdateUI();
    }

    private void UpdateUI()
    {
        long equipmentID = RenderData.equipmentInfo.equipmentID;
        ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(equipmentID);
        // When the ID is missing from config, the images are left as they were.
        if (equipmentInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(_equipementImage, equipmentInfo.ImagePath);
            BuilderFactory.Instance.HandyBuild(_equipmentFrame, equipmentInfo.QualityImagePath);
        }

        if (RenderData.isEquiped)
            _equiped.gameObject.SetActive(true);
        else
            _equiped.gameObject.SetActive(false);
    }

    public void OnEquipmentSelected()
    {
        // With no subscriber the click does nothing.
        if (EquipmentSelectEvent != null)
            EquipmentSelectEvent(Index, Data);
    }
}
