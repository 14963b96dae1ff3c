/*
 * A popup that opens the enhance view for the EquipmentLordDataVO passed in its OpenParameter and
 * drives it. On open it subscribes to item data changes and to tab selection, and it removes both
 * handlers on close. Tab 0 shows resource requirements and tab 1 shows the detail info. The
 * enhance button checks for a forge building and the resource state, then either sends the enhance
 * request or opens the shortage popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;

/// <summary>
/// 装备大全--装备放大
/// </summary>
public class EquipmentLordEnhancePopup : Popup {

    public class OpenParameter : PopupParameter {
        public EquipmentLordDataVO dataVO;
    }

    public EquipmentLordEnhanceMainView mainView;
    private EquipmentLordDataVO _dataVO;

    #region implemented abstract members of Popup
    public override void OnOpen(UIControler.UIParameter orgParam = null) {
        base.OnOpen(orgParam);
        // OpenParameter is required here, and its dataVO stays fixed for the life of this popup.
        _dataVO = (orgParam as OpenParameter).dataVO;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        mainView.tab.OnSelectedHandler += OnSelectedHandler;
        NGUITools.SetActive(gameObject, true);
        RefreshView();
    }

    public override void OnClose(UIControler.UIParameter orgParam) {
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        base.OnClose (orgParam);
    }
    #endregion


    private void RefreshView() {
        mainView.SetData(_dataVO);
        // Selects the first tab, the requirements view, after the data has been set.
        mainView.tab.SelectedIndex = 0;
    }
    /// <summary>
    /// 更新主题
    /// </summary>
    /// <param name="index">Index.</param>
    private void OnSelectedHandler(int index) {
        switch (index) {
            case 0:
                mainView.UpdateRequire();
                break;
            case 1:
                mainView.UpdateInfo(OnClickGemSlot);
                break;
            default:
                break;
        }
    }
    //道具数据变化时刷新需求资源
    private void OnItemDataChanged(long itemID) {
        // Any item change, whatever its id, forces the requirement list to rebuild so the shown
        // counts stay current.
        mainView.UpdateRequire(true);
    }
    /// <summary>
    /// 处理点击宝石关闭界面
    /// </summary>
    /// <param name="gemDataVO">Gem data vo.</param>
    private void OnClickGemSlot(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemDataVO) {
        // Selecting a gem slot in the info tab closes this popup.
        OnClickCloseBtn();
    }

    /// <summary>
    /// 强化btn
    /// </summary>
    public void OnClickEnhanceBtn() {
        // At least one forge building must exist. Otherwise a toast is shown for 3 seconds and
        // nothing else happens.
        if(CityManager.inst.GetBuildingCount("forge", true) <= 0) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_no_forge_build"), null, 3f, false);
            return;
        }
        var nextLvPropertyInfo = _dataVO.nextLevelPropertyInfo;
        var needResourceList = _dataVO.GetNeedResource(nextLvPropertyInfo);
        List<ResourceVO> notEnoughResourceList = null;
        // notEnoughResourceList is filled with the missing resources for the shortage popup.
        NeedResourceState state = RequireResourceManager.Instance.GetResourceState(needResourceList, ref notEnoughResourceList);
        string title = null, tips = null, okText = null;
        Action<double> callback = null;
        switch (state) {
            case NeedResourceState.AllCanGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                tips = Utils.XLAT("forge_purchase_follow_materials");
                okText = Utils.XLAT("id_uppercase_enhance");
                callback = OnClickResourceEnhance;
                break;
            case NeedResourceState.ExistIAPNotGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                tips = Utils.XLAT("equipment_storage_get_more_package");
                break;
            case NeedResourceState.ExistNotIAPNotGold:
                title = Utils.XLAT("id_uppercase_not_enough_resources");
                tips = Utils.XLAT("equipment_storage_no_package");
                break;
            // When every resource is present, the enhance request is sent at once with 0 gold, and
            // the popup closes without showing the shortage popup.
            case NeedResourceState.AllEnough:
                OnClickResourceEnhance(0);
                OnClickCloseBtn();
                return;
            default:
                break;
        }
        // Only AllCanGold supplies an OK text and callback, so only that case can enhance from the
        // shortage popup; the other states only inform. This popup closes either way.
        RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, title, tips, notEnoughResourceList, okText, callback);
        OnClickCloseBtn();
    }

    /// <summary>
    /// 资源强化
    /// </summary>
    private void OnClickResourceEnhance(double goldCost) {
        // Sends the enhance request with this item's bag type and inventory item id only.
        EquipmentManager.Instance.Enhance(_dataVO.bagType, _dataVO.inventoryItemData.itemId, null);
    } 
}
