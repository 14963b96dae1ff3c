/*
 * Renders the smelt dialog's two pooled lists. The left list holds selected stacks with minus
 * buttons plus the total purity they would yield, and the right list holds available stacks, each
 * marked when already selected. It also enables the smelt button, switches the auto-select label
 * and shows the empty-state object. Flags from the caller choose whether scroll positions reset
 * and whether the owned-purity label refreshes now.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using System;

public class GemSmeltMainView : MonoBehaviour
{
    public UIButtonBar tab;
    public UITexture purityIconTexture;
    public UILabel purityLabel;

    public UIGrid leftGrid;
    public PrefabPool leftPrefabPool;
    public UIScrollView leftScrollView;
    public UITexture leftPurityIconTexture;
    public UILabel leftPurityLabel;

    public UIGrid rightGrid;
    public PrefabPool rightPrefabPool;
    public UIScrollView rightScrollView;
    public GameObject noGemObj;
    public UIButton smeltBtn;
    public UILabel autoSelectBtnLabel;

    private List<GemSmeltItem> _leftGemSmeltItemList;
    private List<GemSmeltItem> _rightGemSmeltItemList;

    public void SetData(List<OverlapGemData> selectedGemDataList, List<OverlapGemData> overlapGemDataList,
                        Action<OverlapGemData> onClickMinus, Action<OverlapGemData> onClick, bool leftScrollResetPos = true,
                        bool rightScrollResetPos = true, bool setPurity = true)
    {
        int length = selectedGemDataList.Count;
        // The loop below indexes _leftGemSmeltItemList up to length, relying on the pool to supply
        // that many items.
        leftPrefabPool.GetSpawnCount(length, ref _leftGemSmeltItemList, true);
        for (int i = 0; i < length; i++)
        {
            _leftGemSmeltItemList[i].SetLeftData(selectedGemDataList[i], onClickMinus);
        }
        leftGrid.Reposition();
        if (leftScrollResetPos)
            leftScrollView.ResetPosition();

        // Same purity formula as the dialog's decompose response: (Exp + expContain) × count per
        // gem.
        long count = 0;
        for (int i = 0; i < length; i++)
        {
            var overlapGemData = selectedGemDataList[i];
            for (int j = 0; j < overlapGemData.gemDataList.Count; j++)
            {
                var gemData = overlapGemData.gemDataList[j];
                ConfigEquipmentGemInfo equipmentInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
                count += (gemData.Exp + equipmentInfo.expContain) * overlapGemData.countList[j];
            }
        }
        leftPurityLabel.text = count.ToString();
        smeltBtn.isEnabled = selectedGemDataList.Count > 0;
        // The label mirrors OnClickAutoSelectBtn's toggle: cancel while anything is selected,
        // auto-select otherwise.
        autoSelectBtnLabel.text = selectedGemDataList.Count > 0 ? 
                                  Utils.XLAT("forge_cancel_choose_button") : 
                                  Utils.XLAT("forge_gemstone_auto_select_button");

        length = overlapGemDataList.Count;
        NGUITools.SetActive(noGemObj, length <= 0);
        rightPrefabPool.GetSpawnCount(length, ref _rightGemSmeltItemList, true);
        for (int i = 0; i < length; i++)
        {
            var overlapGemData = overlapGemDataList[i];
            // A right-side item is marked selected when any selected entry contains its first gem.
            bool select = selectedGemDataList.Exists(x => 
                                                     x.gemDataList.Exists(y => y == overlapGemData.gemDataList[0]));
            _rightGemSmeltItemList[i].SetRightData(overlapGemData, onClick, select);
        }
        rightGrid.Reposition();
        if (rightScrollResetPos)
            rightScrollView.ResetPosition();

        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
        BuilderFactory.Instance.HandyBuild(purityIconTexture, itemStaticInfo.ImagePath, null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(leftPurityIconTexture, itemStaticInfo.ImagePath, null, true, true, string.Empty);
        if (setPurity)
            SetPurityLabel();
    }

    /// <summary>
    /// Shows the purity item count currently held in ItemBag.
    /// </summary>
    public void SetPurityLabel()
    {
        purityLabel.text = ItemBag.Instance.GetItemCount("item_equipment_gem_purity").ToString();
    }
}
