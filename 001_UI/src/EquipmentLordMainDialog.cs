/*
 * Main equipment dialog with three tabs: 0 is the treasury listing all records, and 1 and 2 are
 * the battle and economy handbook groups. OnOpen reads its parameter and may jump to the treasury
 * with a preselected item. It then subscribes to equipment, gem, job, message-hub and database
 * events and renders through RefreshView, and OnClose removes the same subscriptions. Most event
 * handlers end in RefreshView, which re-renders the current tab through OnSelectedHandler. Each
 * tab keeps its own selection, and _selectedDataVO holds the active one that the action buttons
 * work on. Item data changes are counted and folded into one refresh per frame in LateUpdate.
 */
using UnityEngine;
using DB;
using System.Collections.Generic;
using UI;

public class EquipmentLordMainDialog : Dialog
{
    public EquipmentLordMainView mainView;
    public class OpenParameter : Dialog.DialogParameter
    {
        public HeroItemType equipmentType = HeroItemType.NONE;
        public BagType bagType;
        public InventoryItemData inventoryItemData;
        public long battleScore = -1L;
        public long economyScore = -1L;
    }

    /// <summary>
    /// Opens on the battle tab unless the opening parameter names an equipment type.
    /// </summary>
    private int _curTabIndex = 1;
    private int _curTreasuryTabIndex = 0;
    private List<EquipmentLordDataVO> _dataVOList = null;
    private List<EquipmentLordGroupVO> _groupVOList = null;
    private Dictionary<string, List<EquipmentLordGroupVO>> _groupVODic = null;
    /// <summary>
    /// The handbook sort tables for battle and economy are loaded on the first display of their tab
    /// and reused afterwards.
    /// </summary>
    private Dictionary<string, List<EquipmentGemHandbookSortInfo>> _handbookSortBattleInfo = null;
    private Dictionary<string, List<EquipmentGemHandbookSortInfo>> _handbookSortEconomyInfo = null;
    /// <summary>
    /// The selection on the current tab, used by every action button; it is cleared when the tab
    /// changes through the bar.
    /// </summary>
    private EquipmentLordDataVO _selectedDataVO = null;
    private EquipmentLordDataVO _selectedTreasuryDataVO = null;
    private EquipmentLordDataVO _selectedBattleDataVO = null;
    private EquipmentLordDataVO _selectedEconomyDataVO = null;
    private ConsumableItemData _selectedMaterialItem = null;
    /// <summary>
    /// Controls whether OnSelectedHandler clears _selectedDataVO. RefreshView sets it false when it
    /// re-renders the already selected tab, so a plain refresh keeps the selection.
    /// </summary>
    private bool _isClickTab = false;
    /// <summary>
    /// Number of item changes since the last LateUpdate; any value above 0 triggers one refresh.
    /// </summary>
    private int _updateItem = 0;
    private long _battleScore = -1L;
    private long _economyScore = -1L;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        OpenParameter param = orgParam as OpenParameter;
        // Given an equipment type, the dialog opens the treasury on that type's sub-tab, with a
        // record holding only the bag type and item passed to the view as its selection.
        if (param.equipmentType != HeroItemType.NONE)
        {
            _curTreasuryTabIndex = GetTreasuryTabByEqupmentType(param.equipmentType);
            _selectedTreasuryDataVO = new EquipmentLordDataVO
            {
                bagType = param.bagType,
                inventoryItemData = param.inventoryItemData
            };
            _curTabIndex = 0;
        }
        _battleScore = param.battleScore;
        _economyScore = param.economyScore;
        // The two scores are passed unchanged to the battle and economy views.
        D.Log(Color.blue, $"BattleScore:{_battleScore}  EconomyScore:{_economyScore}");
        EquipmentManager.Instance.OnResponseEquip += OnResponseEquip;
        EquipmentManager.Instance.OnResponseUnEquip += OnResponseUnEquip;
        EquipmentManager.Instance.OnResponseReplaceEquipment += OnResponseReplaceEquipment;
        EquipmentManager.Instance.OnResponseDisassemble += OnResponseDisassemble;
        EquipmentManager.Instance.OnResponseEnhance += OnResponseEnhance;
        EquipmentManager.Instance.OnResponseForgeEquipment += OnResponseForgeEquipment;
        GemManager.Instance.OnResponseInlayGem += OnResponseInlayGem;
        GemManager.Instance.OnResponseReclaimGem += OnResponseReclaimGem;
        GemManager.Instance.OnResponseUpgradeGem += OnResponseUpgradeGem;
        JobManager.Instance.OnJobRemove += OnJobRemove;
        JobManager.Instance.OnResponseSpeedUpByGold += OnResponseSpeedUpByGold;
        MessageHub.inst.GetPortByAction("equipRefine:refine").AddEvent(OnEquipmentRefineCallback);
        MessageHub.inst.GetPortByAction("equipRefine:reset").AddEvent(OnEquipmentRefineResetCallback);
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        DBManager.inst.GetInventory(BagType.Hero).onDataCreated += OnInventoryCreated;
        // The tab callback is assigned before RefreshView so that moving the bar's selection
        // reaches OnSelectedHandler.
        mainView.tab.OnSelectedHandler = OnSelectedHandler;
        NGUITools.SetActive(base.gameObject, true);

        RefreshView();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        EquipmentManager.Instance.OnResponseEquip -= OnResponseEquip;
        EquipmentManager.Instance.OnResponseUnEquip -= OnResponseUnEquip;
        EquipmentManager.Instance.OnResponseReplaceEquipment -= OnResponseReplaceEquipment;
        EquipmentManager.Instance.OnResponseDisassemble -= OnResponseDisassemble;
        EquipmentManager.Instance.OnResponseEnhance -= OnResponseEnhance;
        EquipmentManager.Instance.OnResponseForgeEquipment -= OnResponseForgeEquipment;
        GemManager.Instance.OnResponseInlayGem -= OnResponseInlayGem;
        GemManager.Instance.OnResponseReclaimGem -= OnResponseReclaimGem;
        GemManager.Instance.OnResponseUpgradeGem -= OnResponseUpgradeGem;
        JobManager.Instance.OnJobRemove -= OnJobRemove;
        JobManager.Instance.OnResponseSpeedUpByGold -= OnResponseSpeedUpByGold;
        MessageHub.inst.GetPortByAction("equipRefine:refine").RemoveEvent(OnEquipmentRefineCallback);
        MessageHub.inst.GetPortByAction("equipRefine:reset").RemoveEvent(OnEquipmentRefineResetCallback);
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        DBManager.inst.GetInventory(BagType.Hero).onDataCreated -= OnInventoryCreated;
        // Every subscription made in OnOpen is removed here so the managers stop calling into a
        // closed dialog.
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        mainView.Dispose(OnSelectedTreasuryTabHandler);
        base.OnClose(orgParam);
    }

    private void RefreshView()
    {
        // Example: _curTabIndex 0 with the bar on 1 moves the bar, and the handler then runs with
        // _isClickTab true and clears the selection; with both on 1 the handler is called directly
        // with false, and the selection survives.
        _isClickTab = _curTabIndex != mainView.tab.SelectedIndex;
        if (_isClickTab)
        {
            mainView.tab.SelectedIndex = _curTabIndex;
        }
        else
        {
            OnSelectedHandler(_curTabIndex);
        }
    }

    /// <summary>
    /// Maps an equipment type to its treasury sub-tab, for example WEAPON to 1 and RING to 6; NONE
    /// and any unlisted type give 0.
    /// </summary>
    private int GetTreasuryTabByEqupmentType(HeroItemType equipmentType)
    {
        int tabIndex = 0;
        switch (equipmentType)
        {
            case HeroItemType.NONE:
                tabIndex = 0;
                break;
            case HeroItemType.WEAPON:
                tabIndex = 1;
                break;
            case HeroItemType.HELMET:
                tabIndex = 2;
                break;
            case HeroItemType.ARMOR:
                tabIndex = 3;
                break;
            case HeroItemType.GREAVES:
                tabIndex = 4;
                break;
            case HeroItemType.NECKLACE:
                tabIndex = 5;
                break;
            case HeroItemType.RING:
                tabIndex = 6;
                break;
        }
        return tabIndex;
    }

    private void OnSelectedHandler(int index)
    {
        _curTabIndex = index;
        if (_isClickTab)
        {
            _selectedDataVO = null;
        }
        // The treasury refetches all records on every refresh, while the battle and economy tabs
        // reuse their cached sort tables and keep their own remembered selections.
        switch (index)
        {
            case 0:
                _dataVOList = EquipmentLordManager.Instance.GetAllEquipmentLordData();
                mainView.SetData(_dataVOList, _selectedTreasuryDataVO, _curTreasuryTabIndex, OnSelectedTreasuryTabHandler, OnClickItem, _selectedMaterialItem, OnClickMaterialItem);
                break;

            case 1:
                if (null == _handbookSortBattleInfo)
                {
                    _handbookSortBattleInfo = ConfigManager.inst.DB_GemHandbookSort.GetDatasDict(GemConstant.SlotType.equipment, EquipmentLordGroupVO.GroupType.Battle);
                }
                mainView.SetData(EquipmentLordGroupVO.GroupType.Battle, _handbookSortBattleInfo, _battleScore, _economyScore, _selectedBattleDataVO, OnClickItem);
                break;

            case 2:
                if (null == _handbookSortEconomyInfo)
                {
                    _handbookSortEconomyInfo = ConfigManager.inst.DB_GemHandbookSort.GetDatasDict(GemConstant.SlotType.equipment, EquipmentLordGroupVO.GroupType.Economy);
                }
                mainView.SetData(EquipmentLordGroupVO.GroupType.Economy, _handbookSortEconomyInfo, _battleScore, _economyScore, _selectedEconomyDataVO, OnClickItem);
                break;
        } 
        // From here on, any bar-driven tab change clears the selection until RefreshView sets the
        // flag back to false.
        _isClickTab = true;
    }

    private void OnSelectedTreasuryTabHandler(int index)
    {
        _curTreasuryTabIndex = index;
    }

    private void OnResponseEquip(BagType bagType, long itemID)
    {
        RefreshView();
    }

    private void OnResponseUnEquip(BagType bagType, long itemID)
    {
        RefreshView();
    }

    private void OnResponseReplaceEquipment(BagType bagType, long oldItemID, long newItemID)
    {
        RefreshView();
    }

    private void OnResponseDisassemble(BagType bagType, long itemId, object data)
    {
        RefreshView();
    }

    /// <summary>
    /// After refreshing, opens the success popup for the selected record; for an equipped item it
    /// also computes the suit bonus before and after enhancing and shows a tip if either value
    /// exists.
    /// </summary>
    private void OnResponseEnhance(BagType bagType, long equipItemId)
    {
        RefreshView();
        EquipmentLordSuccessPopup.OpenParameter param = new EquipmentLordSuccessPopup.OpenParameter();
        param.successType = EquipmentLordSuccessType.EnhanceSuccess;
        param.dataVO = _selectedDataVO;
        UIManager.inst.OpenPopup("EquipmentLord/EquipmentLordSuccessPopup", param);
        if(_selectedDataVO.inventoryItemData.isEquipped)
        {
            ConfigEquipmentSuitEnhanceInfo curSuitEnhanceInfo;
            ConfigEquipmentSuitEnhanceInfo newSuitEnhanceInfo = null;
            Utils.GetEquipmentBenefitChangeInfoAfterEnhancement(bagType, _selectedDataVO.inventoryItemData, out curSuitEnhanceInfo, out newSuitEnhanceInfo);
            if (curSuitEnhanceInfo != null || newSuitEnhanceInfo != null)
            {
                UIManager.inst.ShowEquipmentSuitBenefitChangeTip(null, null, curSuitEnhanceInfo, newSuitEnhanceInfo);
            }
        }
    }

    private void OnResponseForgeEquipment(BagType bagType, long equipID, bool instant, long gold, object data)
    {
        // An instant forge refreshes and shows the success popup; a timed forge closes the dialog
        // instead.
        if(instant)
        {
            RefreshView();
            EquipmentLordSuccessPopup.OpenParameter param = new EquipmentLordSuccessPopup.OpenParameter();
            param.successType = EquipmentLordSuccessType.ForgeSuccess;
            param.dataVO = _selectedDataVO;
            UIManager.inst.OpenPopup("EquipmentLord/EquipmentLordSuccessPopup", param);
        }
        else
        {
            OnCloseButtonPress();
        }
    }

    private void OnResponseInlayGem(GemData gemData, InventoryItemData inventoryData, int slotIndex)
    {
        // Refreshes only when the inlaid item matches the selection by both uid and itemId; the
        // dialog object is briefly activated around the refresh and then returned to its previous
        // active state.
        if (null != _selectedDataVO && null != _selectedDataVO.inventoryItemData && _selectedDataVO.inventoryItemData.uid == inventoryData.uid && _selectedDataVO.inventoryItemData.itemId == inventoryData.itemId)
        {
            bool isActive = this.gameObject.activeSelf;
            NGUITools.SetActive(this.gameObject, true);
            RefreshView();
            NGUITools.SetActive(this.gameObject, isActive);
        }
    }

    private void OnResponseReclaimGem(InventoryItemData inventoryData, int slotIndex)
    {
        if (null != _selectedDataVO && null != _selectedDataVO.inventoryItemData && _selectedDataVO.inventoryItemData.uid == inventoryData.uid && _selectedDataVO.inventoryItemData.itemId == inventoryData.itemId)
        {
            bool isActive = this.gameObject.activeSelf;
            NGUITools.SetActive(this.gameObject, true);
            RefreshView();
            NGUITools.SetActive(this.gameObject, isActive);
        }
    }

    private void OnResponseUpgradeGem(long mainGemId)
    {
        // Refreshes only if the upgraded gem sits in one of the selected record's slots, where an
        // index of -1 means it is not there.
        if (_selectedDataVO.GetGemSlotIndex(mainGemId) != -1)
        {
            RefreshView();
        }
    }

    private void OnJobCreate(long jobId)
    {
        RefreshView();
    }

    private void OnJobRemove(long jobId)
    {
        // Only an unowned selection can be waiting on a forge, so only then does removing a forge
        // job for its bag type, or a building-construction job, trigger a refresh.
        if (null != _selectedDataVO && _selectedDataVO.inventoryItemData == null)
        {
            JobHandle handle = JobManager.Instance.GetJob(jobId);
            JobEvent jobEvent = handle.GetJobEvent();
            if (jobEvent == GetJobEvent(_selectedDataVO.bagType) || jobEvent == JobEvent.JOB_BUILDING_CONSTRUCTION)
            {
                RefreshView();
            }
        }
    }

    /// <summary>
    /// Finishing a job early with gold closes the dialog.
    /// </summary>
    private void OnResponseSpeedUpByGold(long jobId, int gold)
    {
        OnCloseButtonPress();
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

    private void OnEquipmentRefineCallback(object obj)
    {
        // Refine results only matter when the selected record can be baptized.
        if (_selectedDataVO.canBaptize)
        {
            RefreshView();
        }
    }

    private void OnEquipmentRefineResetCallback(object obj)
    {
        if (_selectedDataVO.canBaptize)
        {
            bool isActive = this.gameObject.activeSelf;
            NGUITools.SetActive(this.gameObject, true);
            RefreshView();
            NGUITools.SetActive(this.gameObject, isActive);
        }
    }

    private void OnItemDataChanged(long itemID)
    {
        if (null != _selectedDataVO)
        {
            // Counted here and not refreshed directly, so several changes in one frame cost one
            // refresh; for example, three changes set the count to 3 and lead to a single
            // RefreshView.
            _updateItem += 1;
        }
    }

    private void LateUpdate()
    {
        if (_updateItem > 0)
        {
            RefreshView();
            _updateItem = 0;
        }
    }

    private void OnUserDataChanged(long uid)
    {
    }

    private void OnInventoryCreated(long uid, long itemId)
    {
        RefreshView();
    }

    public void OnClickItem(EquipmentLordDataVO dataVO, bool isClickItem)
    {
        // A repeated click on the already selected item is ignored; calls with isClickItem false
        // always reapply the selection.
        if (isClickItem && _selectedDataVO == dataVO)
        {
            return;
        }
        // Stores the record both as the active selection and as the current tab's remembered
        // selection, which OnSelectedHandler later passes back to the view.
        _selectedDataVO = dataVO;
        switch (_curTabIndex)
        {
            case 0:
                _selectedTreasuryDataVO = dataVO;
                break;

            case 1:
                _selectedBattleDataVO = dataVO;
                break;

            case 2:
                _selectedEconomyDataVO = dataVO;
                break;
        }
        mainView.SetSelected(_curTabIndex, dataVO);
    }

    public void OnClickMaterialItem(ConsumableItemData itemData)
    {
        // Clicking the material that is already selected hides the equipment info panel and keeps
        // the selection.
        if (null != _selectedMaterialItem && null != itemData && _selectedMaterialItem.internalId == itemData.internalId)
        {
            NGUITools.SetActive(mainView.equipmentInfo.gameObject, false);
            return;
        }
        _selectedMaterialItem = itemData;
        mainView.SetSelected(itemData);
    }

    public void OnClickEquipRemoveReplaceBtn()
    {
        EquipmentLordManager.Instance.HandleEquipRemoveReplaceState(_selectedDataVO);
    }

    public void OnClickBaptizeBtn()
    {
        int currEnhanceLevel = 0;
        // Polishing is offered only for items enhanced to the maximum; otherwise a toast explains
        // the requirement.
        bool enhancedToMax = _selectedDataVO.IsEnhancedToMax(ref currEnhanceLevel);
        if (enhancedToMax)
        {
            UIManager.inst.OpenDlg("EquipmentPolish/EquipmentPolishMainDlg", new EquipmentPolishMainDlg.OpenParamter() { inventoryItemData = _selectedDataVO.inventoryItemData }, true, true, true);
        }
        else
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_upgrade_equipment_max_to_enchant"), null, 3f, false);
        }
    }

    public void OnClickDecomposeBtn()
    {
        // Polished items cannot be dismantled, so a toast is shown instead of the decompose popup.
        if(_selectedDataVO.inventoryItemData.IsPolished)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dismantle_enchanted_equipment"), null, 3f, false);
        }
        else
        {
            string popupName = "Equipment/EquipmentDecomposePopup";
            EquipmentDecomposePopup.Parameter param = new EquipmentDecomposePopup.Parameter()
            {
                bagType = _selectedDataVO.bagType,
                equipmentMainInfo = _selectedDataVO.equipmentInfo,
                itemID = _selectedDataVO.inventoryItemData.itemId
                
            };
            UIManager.inst.OpenPopup(popupName, param);
        }
    }

    public void OnClickEnhanceBtn()
    {
        // At the maximum enhance level only a toast is shown; otherwise the enhance popup opens
        // for the selected record.
        bool enhancedToMax = EquipmentManager.Instance.IsEnhancedToMax(_selectedDataVO.bagType, _selectedDataVO.inventoryItemData.itemId);
        if (enhancedToMax)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_equipment_max_upgrade"), null, 3f, false);
        }
        else
        {
            string popupName = "EquipmentLord/EquipmentLordEnhancePopup";
            EquipmentLordEnhancePopup.OpenParameter param = new EquipmentLordEnhancePopup.OpenParameter() { dataVO = _selectedDataVO };
            UIManager.inst.OpenPopup(popupName, param);
        }
    }

    /// <summary>
    /// Checks forge preconditions, then sorts the missing resources into a state. AllEnough forges
    /// right away with no gold; AllCanGold opens a popup whose confirm button forges while paying
    /// gold; the other states open the popup with text only and no confirm action.
    /// </summary>
    public void OnClickForgeBtn()
    {
        if (!CanForge())
        {
            return;
        }
        List<ResourceVO> requireResNotHave = _selectedDataVO.GetNeedResource(_selectedDataVO.levelPropertyInfo);
        List<ResourceVO> exchangeDataList = null;
        NeedResourceState rst = RequireResourceManager.Instance.GetResourceState(requireResNotHave, ref exchangeDataList);
        string resNotEnoughStr = null;
        string buyResStr = null;
        string confBtnStr = null;
        System.Action<double> confHandler = null;
        switch (rst)
        {
            case NeedResourceState.AllCanGold:
                resNotEnoughStr = Utils.XLAT("id_uppercase_not_enough_resources");
                buyResStr = Utils.XLAT("forge_purchase_follow_materials");
                confBtnStr = Utils.XLAT("id_uppercase_forge");
                confHandler = OnClickResourceForge;
                break;
            case NeedResourceState.ExistIAPNotGold:
                resNotEnoughStr = Utils.XLAT("id_uppercase_not_enough_resources");
                buyResStr = Utils.XLAT("equipment_storage_get_more_package");
                break;
            case NeedResourceState.ExistNotIAPNotGold:
                resNotEnoughStr = Utils.XLAT("id_uppercase_not_enough_resources");
                buyResStr = Utils.XLAT("equipment_storage_no_package");
                break;
            case NeedResourceState.AllEnough:
                OnClickResourceForge(0);
                return;
        }
        RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(rst, resNotEnoughStr, buyResStr, exchangeDataList, confBtnStr, confHandler);
    }

    /// <summary>
    /// Three checks run in order: a forge building must be counted, the forge building list must
    /// not be empty, and no forged equipment may be waiting for collection; the first failure shows
    /// a toast and stops the forge.
    /// </summary>
    private bool CanForge()
    {
        if (CityManager.inst.GetBuildingCount("forge", true) <= 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_no_forge_build"), null, 3f, false);
            return false;
        }
        List<CityManager.BuildingItem> buildingItem = CityManager.inst.GetBuildingsByType("forge");
        if (null == buildingItem || buildingItem.Count <= 0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_no_forge_build"), null, 3f, false);
            return false;
        }
        if (EquipmentManager.Instance.HasUnCollectedEquipment(_selectedDataVO.bagType))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_retrieve_forged_equipment"), null, 3f, false);
            return false;
        }
        return true;
    }

    private void OnClickResourceForge(double goldCost)
    {
        // A non-instant forge whose gold amount is rounded up, so 12.2 becomes 13.
        EquipmentManager.Instance.ForgeEquipment(_selectedDataVO.bagType, _selectedDataVO.equipmentInfo.internalId, false, Mathf.CeilToInt((float)goldCost), null);
    }

    public void OnClickGoldInstantBtn()
    {
        if (!CanForge())
        {
            return;
        }
        // Same checks as OnClickForgeBtn, but when resources are enough or can be bought with
        // gold, the whole forge is paid in gold after a confirmation popup.
        List<ResourceVO> requireResNotHave = _selectedDataVO.GetNeedResource(_selectedDataVO.levelPropertyInfo);
        List<ResourceVO> exchangeDataList = null;
        NeedResourceState rst = RequireResourceManager.Instance.GetResourceState(requireResNotHave, ref exchangeDataList);
        string resNotEnoughStr = null;
        string buyResStr = null;
        string confBtnStr = null;
        switch (rst)
        {
            case NeedResourceState.ExistIAPNotGold:
                resNotEnoughStr = Utils.XLAT("id_uppercase_not_enough_resources");
                buyResStr = Utils.XLAT("equipment_storage_get_more_package");
                break;
            case NeedResourceState.ExistNotIAPNotGold:
                resNotEnoughStr = Utils.XLAT("id_uppercase_not_enough_resources");
                buyResStr = Utils.XLAT("equipment_storage_no_package");
                break;
            case NeedResourceState.AllEnough:
            case NeedResourceState.AllCanGold:
                // The record's full gold cost, rounded up; the same value is shown in the
                // description and sent with the forge request.
                long goldCost = Mathf.CeilToInt((float)_selectedDataVO.GetCostGold());
                Dictionary<string, string> paraDic = new Dictionary<string, string>();
                paraDic.Add("num", goldCost.ToString());
                string desc = I2.Loc.ScriptLocalization.GetWithPara("confirm_gold_spend_forge_instant_desc", paraDic, true);
                UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter()
                {
                    confirmButtonClickEvent = () =>
                    {
                        // The lambda reads _selectedDataVO when confirm is pressed, so a selection
                        // made after the popup opened is the item that gets forged, while goldCost
                        // is fixed when the popup opens.
                        EquipmentManager.Instance.ForgeEquipment(_selectedDataVO.bagType, _selectedDataVO.equipmentInfo.internalId, true, goldCost, null);
                    },
                    description = desc,
                    goldNum = goldCost
                });
                return;
        }
        // Only the two states without gold coverage reach this line, so the popup has no confirm
        // button text and no handler.
        RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(rst, resNotEnoughStr, buyResStr, exchangeDataList, confBtnStr, null);
    }
}
