/*
 * Runs the gem repository screen. It shows one tab per gem slot, a treasury of handbook entries
 * and owned gems for the current gem type, and the hero-bag equipment that can take gems. OnOpen
 * picks the starting tab and subscribes to manager and item events. A tab change reaches
 * OnSelectedHandler, which resolves the gem type and calls RefreshView to rebuild the lists and
 * pick the right-hand entry again. Selection lives in _curGemVO (slot), _curSelectEqGemVO (its
 * equipment), _curType and _curHandBookOrGemData, and each response handler updates them and
 * refreshes. OnClose unsubscribes and clears the AvalonArtifactManager fields that the buttons and
 * handlers write.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class GemRepositoryMainDialog : Dialog
{
    /// <summary>
    /// Receives all lists and selections; its tabSelect bar is wired to OnSelectedHandler in
    /// OnOpen.
    /// </summary>
    public GemRepositoryMainView mainView;

    /// <summary>
    /// A non-null gemItemVO opens on that slot's tab and type and takes precedence over gemType;
    /// gemType is only consulted when it is not NONE.
    /// </summary>
    public class OpenParamter : Dialog.DialogParameter
    {
        public EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO;
        public GemConstant.GemType gemType = GemConstant.GemType.NONE;
    }

    /// <summary>
    /// Set by HandClickHandBookOrGem from the entry's Count and read by SetRightSelectData to find
    /// the same entry again after a rebuild.
    /// </summary>
    private enum ShowType
    {
        Handbook,
        Gem
    }

    /// <summary>
    /// Cleared and refilled in place on every RefreshView, so the view always receives the same
    /// list object.
    /// </summary>
    private List<AvalonArtifactComponentData> _handbookDataList = new List<AvalonArtifactComponentData>();
    /// <summary>
    /// Replaced wholesale by the manager call on every RefreshView.
    /// </summary>
    private List<AvalonArtifactComponentData> _gemDataList;
    /// <summary>
    /// Nulled before each tab refresh so SetRightSelectData picks a default; otherwise it is
    /// re-bound to the matching object in the rebuilt lists.
    /// </summary>
    private AvalonArtifactComponentData _curHandBookOrGemData;

    private List<EquipmentGemSlotItemDataVO> _eqGemVOList = new List<EquipmentGemSlotItemDataVO>();

    private GemConstant.GemType _curType;
    public EquipmentGemSlotItemDataVO _curSelectEqGemVO;
    public EquipmentGemSlotItemDataVO.GemSlotItemDataVO _curGemVO;
    /// <summary>
    /// Starts at -1 so the first selection never matches the early-return guard in
    /// OnSelectedHandler.
    /// </summary>
    private int _curTabSelectedIndex = -1;
    private ShowType _showType;

    /// <summary>
    /// False until the first OnSelectedHandler run finishes, and reset to false by
    /// RefreshCenterAndRight and OnResponseDecompose; while false, OnSelectedHandler runs even for
    /// the same index, keeps _curGemVO and skips the tab tween.
    /// </summary>
    private bool _isClickTab = false;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        GlobalCallBack.Instance.FireGemBubbleEnd();

        // Stays 0 when a parameter is given but neither of its fields is set.
        int tabIndex = 0;
        if (null != orgParam)
        {
            GemRepositoryMainDialog.OpenParamter param = orgParam as OpenParamter;
            if (null != param.gemItemVO)
            {
                _curGemVO = param.gemItemVO;
                _curType = _curGemVO.gemType;
                // slotIndex is 1-based and tabs are 0-based, so slot 2 opens tab 1.
                tabIndex = _curGemVO.slotIndex - 1;
            }
            else if (param.gemType != GemConstant.GemType.NONE)
            {
                tabIndex = GetSelectIndexByGemType(param.gemType);
            }
        }
        else
        {
            // With no parameter the first sorted equipment's first slot wins when any exists;
            // otherwise the NONE case falls through to tab 0.
            tabIndex = GetSelectIndexByGemType(GemConstant.GemType.NONE);
        }

        AvalonArtifactManager.CurrentAvalonType = AvalonType.Gem;
        // Each subscription here has a matching removal in OnClose; add or remove them in pairs.
        AvalonArtifactManager.Instance.OnRequestLearn += OnReponseLearn;
        AvalonArtifactManager.Instance.OnRequestCraft += OnReponseCraft;
        GemManager.Instance.OnResponseInlayGem += OnResponseInlayGem;
        GemManager.Instance.OnResponseUpgradeGem += OnResponseUpgradeGem;
        GemManager.Instance.OnResponseReclaimGem += OnResponseReclaimGem;
        GemManager.Instance.OnResponseDecompose += OnResponseDecompose;
        EquipmentManager.Instance.OnResponseForgeEquipment += OnResponseForgeEquipment;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        // Wired before SelectedIndex is set so that the initial selection reaches
        // OnSelectedHandler and builds the first view.
        mainView.tabSelect.OnSelectedHandler = OnSelectedHandler;
        NGUITools.SetActive(this.gameObject, true);

        mainView.tabSelect.SelectedIndex = tabIndex;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);

        AvalonArtifactManager.Instance.OnRequestLearn -= OnReponseLearn;
        AvalonArtifactManager.Instance.OnRequestCraft -= OnReponseCraft;
        GemManager.Instance.OnResponseInlayGem -= OnResponseInlayGem;
        GemManager.Instance.OnResponseUpgradeGem -= OnResponseUpgradeGem;
        GemManager.Instance.OnResponseReclaimGem -= OnResponseReclaimGem;
        GemManager.Instance.OnResponseDecompose -= OnResponseDecompose;
        EquipmentManager.Instance.OnResponseForgeEquipment -= OnResponseForgeEquipment;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        mainView.tabSelect.OnSelectedHandler -= OnSelectedHandler;

        // Resets the shared manager selection so later screens do not see this dialog's gem, slot
        // or position.
        AvalonArtifactManager.Instance.CurrentInternalID = 0;
        AvalonArtifactManager.Instance.gemData = null;
        AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO = null;
        AvalonArtifactManager.Instance.CurrentPos = 0;
    }

    /// <summary>
    /// The order matters: the lists and _curSelectEqGemVO must be rebuilt before SetData reads
    /// them. SetRightSelectData must then re-bind the current entry to the new list objects before
    /// HandClickHandBookOrGem shows it.
    /// </summary>
    private void RefreshView()
    {
        GetHandbookGemData();
        GetEquipmentData();
        mainView.SetData(_handbookDataList, _gemDataList, OnClickHandBookOrGem,
            _eqGemVOList, _curSelectEqGemVO, OnClickEqupment, OnClickEquipmentSlot);
        SetRightSelectData();
        HandClickHandBookOrGem(_curHandBookOrGemData);
    }

    /// <summary>
    /// When no entry is current, it defaults to the first owned-gem entry if the current slot holds
    /// a gem, else the first handbook entry. Otherwise it searches the list for the current
    /// ShowType and keeps the old object if nothing matches.
    /// </summary>
    private void SetRightSelectData()
    {
        if (null == _curHandBookOrGemData)
        {
            if (_curGemVO != null && _curGemVO.gemData != null)
            {
                _curHandBookOrGemData = _gemDataList[0];
            }
            else
            {
                _curHandBookOrGemData = _handbookDataList[0];
            }
        }
        else
        {
            int count = 0;
            switch (_showType)
            {
                case ShowType.Handbook:
                    count = _handbookDataList.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        // Handbook entries are matched by artifact InternalID.
                        if (_curHandBookOrGemData.ArtifactInfo.InternalID == _handbookDataList[i].ArtifactInfo.InternalID)
                        {
                            _curHandBookOrGemData = _handbookDataList[i];
                            break;
                        }
                    }
                    break;
                case ShowType.Gem:
                    count = _gemDataList.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        // An owned-gem entry can cover several gem IDs through overlapID; a match
                        // on any of them selects it.
                        if (_gemDataList[i].overlapID.Exists(x => x == _curHandBookOrGemData.gemData.ID))
                        {
                            _curHandBookOrGemData = _gemDataList[i];
                            break;
                        }
                    }
                    break;
            }
        }
    }

    private void GetHandbookGemData()
    {
        var list = AvalonArtifactManager.Instance.GetInfoListBySlotType((int)_curType);
        // Learned entries come first: learned x against unlearned y gives 0 - 1 = -1. Ties then
        // sort by expendScore descending, so scores 50 and 30 order 50, 30.
        list.Sort((x, y) =>
        {
            int xLeaned = AvalonArtifactManager.Instance.CheckLearned(x.ItemID) ? 1 : 0;
            int yLeaned = AvalonArtifactManager.Instance.CheckLearned(y.ItemID) ? 1 : 0;
            if (xLeaned != yLeaned)
            {
                return yLeaned - xLeaned;
            }

            ConfigEquipmentGemInfo xData = ConfigManager.inst.DB_EquipmentGem.GetData(x.InternalID);
            ConfigEquipmentGemInfo yData = ConfigManager.inst.DB_EquipmentGem.GetData(y.InternalID);
            return -xData.expendScore.CompareTo(yData.expendScore);
        });
        _handbookDataList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            AvalonArtifactComponentData componentData = new AvalonArtifactComponentData(AvalonArtifactManager.Instance.AvalonType,
                list[i].InternalID, -1, 0);
            _handbookDataList.Add(componentData);
        }

        // _curGemVO is passed so the manager can build the owned-gem list in the context of the
        // selected slot.
        _gemDataList = AvalonArtifactManager.Instance.GetGemSimpleDataListByType((int)_curType, _curGemVO);
    }

    private void GetEquipmentData()
    {
        // Re-fetched and re-sorted on every refresh so new equipment and inlay changes show up.
        _eqGemVOList = DBManager.inst.GetInventory(BagType.Hero).CanInlaidEquipment();
        _eqGemVOList.Sort(SortEquipmentGemSlotItemDataVO);
        SetSelectEquipment();
    }

    /// <summary>
    /// With no slot chosen and some equipment present, it defaults to the first equipment's first
    /// slot. It then finds the equipment whose inventoryItemData equals the slot's; if none
    /// matches, the previous _curSelectEqGemVO is kept.
    /// </summary>
    private void SetSelectEquipment()
    {
        if (_curGemVO == null && _eqGemVOList.Count > 0)
        {
            _curSelectEqGemVO = _eqGemVOList[0];
            _curGemVO = _curSelectEqGemVO.slotItemDataVOList[0];
        }
        if (_curGemVO != null)
        {
            for (int i = 0; i < _eqGemVOList.Count; i++)
            {
                if (_eqGemVOList[i].inventoryItemData == _curGemVO.inventoryItemData)
                {
                    _curSelectEqGemVO = _eqGemVOList[i];
                    break;
                }
            }
        }
    }

    private void OnClickHandBookOrGem(AvalonArtifactComponent component, bool arg2)
    {
        // Clicking the entry that is already shown does nothing.
        if (_curHandBookOrGemData == component.Data)
            return;

        HandClickHandBookOrGem(component.Data);
    }

    /// <summary>
    /// Equipment counts as the same when both uid and itemId match. Selecting new equipment jumps
    /// to its first slot, and OnSelectedHandler then takes _curType from that slot because
    /// _isClickTab is false.
    /// </summary>
    private void OnClickEqupment(EquipmentGemSlotItemDataVO eqVO)
    {
        if (_curSelectEqGemVO != null && _curSelectEqGemVO.inventoryItemData.identifier.uid == eqVO.inventoryItemData.identifier.uid && _curSelectEqGemVO.inventoryItemData.identifier.itemId == eqVO.inventoryItemData.identifier.itemId)
            return;

        _curSelectEqGemVO = eqVO;
        _curGemVO = eqVO.slotItemDataVOList[0];
        RefreshCenterAndRight(_curGemVO);
        mainView.tween.ClickEquipTween();
    }

    private void OnClickEquipmentSlot(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO)
    {
        // The same slot index on the same item (uid and itemId) is ignored.
        if (_curGemVO != null && _curGemVO.slotIndex == gemItemVO.slotIndex && _curGemVO.inventoryItemData.identifier.uid == gemItemVO.inventoryItemData.identifier.uid && _curGemVO.inventoryItemData.identifier.itemId == gemItemVO.inventoryItemData.identifier.itemId)
            return;

        _curGemVO = gemItemVO;
        _curType = _curGemVO.gemType;
        RefreshCenterAndRight(gemItemVO);
        mainView.tween.ClickEquipTween();
    }

    /// <summary>
    /// Clearing _isClickTab makes OnSelectedHandler keep the chosen slot and not return early. When
    /// the tab already shows that slot, for example slot 3 on tab 2, SelectedIndex would not
    /// change, so the handler is called directly.
    /// </summary>
    private void RefreshCenterAndRight(EquipmentGemSlotItemDataVO.GemSlotItemDataVO gemItemVO)
    {
        _isClickTab = false;
        if (_curTabSelectedIndex == gemItemVO.slotIndex - 1)
        {
            OnSelectedHandler(gemItemVO.slotIndex - 1);
        }
        else
        {
            mainView.tabSelect.SelectedIndex = gemItemVO.slotIndex - 1;
        }
    }

    public void OnClickGotoForgeBtn()
    {
        // The dialog opens only in the callback, once the battle and economy scores have arrived.
        EquipmentLordManager.Instance.SendRequestBenefitScore((score, battle_score, economy_score) =>
        {
            EquipmentLordMainDialog.OpenParameter parameter = new EquipmentLordMainDialog.OpenParameter();
            parameter.bagType = BagType.Hero;
            parameter.battleScore = battle_score;
            parameter.economyScore = economy_score;
            UIManager.inst.OpenDlg("EquipmentLord/EquipmentLordMainDialog", parameter, true, true, true);
        });
    }

    /// <summary>
    /// An entry with Count above 0 shows the owned-gem panel and sets ShowType.Gem; otherwise it
    /// shows the handbook panel. Both the selection highlight and the center fade are applied each
    /// time.
    /// </summary>
    private void HandClickHandBookOrGem(AvalonArtifactComponentData data)
    {
        _curHandBookOrGemData = data;
        NGUITools.SetActive(mainView.gemInfoView.gameObject, _curHandBookOrGemData.Count > 0);
        NGUITools.SetActive(mainView.handbookInfoView.gameObject, _curHandBookOrGemData.Count <= 0);

        if (_curHandBookOrGemData.Count > 0)
        {
            _showType = ShowType.Gem;
            mainView.SetGemInfoView(_curHandBookOrGemData);
        }
        else
        {
            _showType = ShowType.Handbook;
            mainView.SetHandBook(_curHandBookOrGemData);
        }
        mainView.SetSelected(data, _curGemVO);

        mainView.tween.ClickGemTween();
    }

    /// <summary>
    /// Called both by the tab bar and directly by the code.
    /// </summary>
    private void OnSelectedHandler(int index)
    {
        // A repeated user click on the open tab is ignored; programmatic calls (_isClickTab false)
        // always refresh.
        if (_curTabSelectedIndex == index && _isClickTab)
        {
            return;
        }

        _curTabSelectedIndex = index;
        // With no slot selected, the tab maps to a type: 0 to POLYGON_6, 1 to POLYGON_3, 2 to
        // POLYGON_5 and 3 to POLYGON_4. This matches GetSelectIndexByGemType and the sprite order
        // in the view.
        if (_curGemVO == null)
        {
            switch (index)
            {
                case 0:
                    _curType = GemConstant.GemType.POLYGON_6;
                    break;

                case 1:
                    _curType = GemConstant.GemType.POLYGON_3;
                    break;

                case 2:
                    _curType = GemConstant.GemType.POLYGON_5;
                    break;

                case 3:
                    _curType = GemConstant.GemType.POLYGON_4;
                    break;
            }
        }
        else
        {
            // Only a user tab click moves the slot to the tab's index on the current equipment;
            // programmatic calls keep _curGemVO.
            if (_curSelectEqGemVO != null && _isClickTab)
            {
                _curGemVO = _curSelectEqGemVO.slotItemDataVOList[index];
            }
            _curType = _curGemVO.gemType;
        }

        // Cleared so RefreshView chooses the default entry for the new type or slot.
        _curHandBookOrGemData = null;
        RefreshView();

        if (_isClickTab)
        {
            mainView.tween.ClickTabTween();
        }
        // Set last so the next call from the tab bar counts as a user click.
        _isClickTab = true;
    }

    /// <summary>
    /// This method also loads and sorts the equipment list. When any equipment exists, it selects
    /// the first one's first slot, sets _curType and returns that slot's tab, ignoring gemType.
    /// Only without equipment does gemType decide, and NONE or any other type gives tab 0.
    /// </summary>
    private int GetSelectIndexByGemType(GemConstant.GemType gemType)
    {
        _eqGemVOList = DBManager.inst.GetInventory(BagType.Hero).CanInlaidEquipment();
        if (_eqGemVOList.Count > 0)
        {
            _eqGemVOList.Sort(SortEquipmentGemSlotItemDataVO);
            _curGemVO = _eqGemVOList[0].slotItemDataVOList[0];
            _curType = _curGemVO.gemType;
            return _curGemVO.slotIndex - 1;
        }

        switch (gemType)
        {
            case GemConstant.GemType.POLYGON_6:
                return 0;
            case GemConstant.GemType.POLYGON_3:
                return 1;
            case GemConstant.GemType.POLYGON_5:
                return 2;
            case GemConstant.GemType.POLYGON_4:
                return 3;
        }
        return 0;
    }

    public void OnClickUpgradeBtn()
    {
        if (null != _curHandBookOrGemData)
        {
            // The toast blocks the popup when the manager reports the entry cannot be upgraded.
            if (!AvalonArtifactManager.Instance.IsUpgradeable(_curHandBookOrGemData.ArtifactInfo.InternalID))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_current_gemstone_cannot_upgrade"));
                return;
            }
            // The upgrade popup reads its target from these manager fields, which OnClose clears.
            AvalonArtifactManager.Instance.CurrentInternalID = _curHandBookOrGemData.ArtifactInfo.InternalID;
            AvalonArtifactManager.Instance.gemData = _curHandBookOrGemData.gemData;
            UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactUpgradePopup", null);
        }
    }

    public void OnClickActivationOrCraftingBtn()
    {
        if (null != _curHandBookOrGemData)
        {
            // Set before the CanCraft or CanActivate check and the request.
            AvalonArtifactManager.Instance.CurrentInternalID = _curHandBookOrGemData.ArtifactInfo.InternalID;
            // Learned entries are crafted and unlearned ones are learned; when the manager check
            // fails, the no-resources popup opens with the matching state instead.
            if (_curHandBookOrGemData.IsLearned)
            {
                if (AvalonArtifactManager.Instance.CanCraft(0))
                {
                    AvalonArtifactManager.Instance.RequestCraft(_curHandBookOrGemData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Crafting });
                }
            }
            else
            {
                if (AvalonArtifactManager.Instance.CanActivate(0))
                {
                    AvalonArtifactManager.Instance.RequestLearn(_curHandBookOrGemData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Activation });
                }
            }
        }
    }

    public void OnClickAddBtn()
    {
        // Closes every open popup first, then opens the smelt dialog.
        UIManager.inst.CloseAllPopup();
        UIManager.inst.OpenDlg("Gem/GemSmeltMainDialog");
    }

    public void OnClickHandbookBtn()
    {
        UIManager.inst.OpenPopup("HandbookPopup", new HandbookPopup.Parameter()
        {
            TitleKey = "forge_armory_gemstone_display_title",
            SlotType = GemConstant.SlotType.lord,
            GetInfoListBySortID = GetBuildingStatues
        });
    }

    /// <summary>
    /// Used by the handbook popup. It maps each handbook row of the sort id to its gem config and
    /// skips rows that have no gem config.
    /// </summary>
    List<IHandbookInfo> GetBuildingStatues(long sortId)
    {
        List<IHandbookInfo> infos = new List<IHandbookInfo>();
        List<EquipmentGemHandbookInfo> handbookInfos = ConfigManager.inst.DB_GemHandbook.GetBySort(sortId);
        foreach (var item in handbookInfos)
        {
            var gemInfo = ConfigManager.inst.DB_EquipmentGem.GetInfoByHankbookId(item.internalId);
            if (null != gemInfo)
            {
                infos.Add(gemInfo);
            }
        }
        return infos;
    }

    public void OnClickEquipBtn()
    {
        // The inlay needs a target slot; the gem comes from the current entry's gemData.
        if (_curGemVO == null)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_select_slot_to_embed"));
            return;
        }
        // The screen updates only when OnResponseInlayGem arrives, not here.
        GemManager.Instance.InlayGem(_curHandBookOrGemData.gemData, _curGemVO.inventoryItemData, _curGemVO.slotIndex);
    }

    public void OnClickRemoveBtn()
    {
        if (_curGemVO == null)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_select_equipment_to_embed_or_remove"));
            return;
        }
        GemManager.Instance.ReclaimGem(_curGemVO.inventoryItemData, _curGemVO.slotIndex);
    }

    public void OnClickDecomposeBtn()
    {
        if (null != _curHandBookOrGemData)
        {
            // A Pos above 0 blocks dismantling with a toast. With no entry selected, the smelt
            // dialog opens directly.
            if (_curHandBookOrGemData.Pos > 0)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_current_gemstone_cannot_dismantle"));
                return;
            }
        }
        UIManager.inst.OpenDlg("Gem/GemSmeltMainDialog");
    }

    private void OnReponseLearn(long itemID)
    {
        // Refreshing first re-binds _curHandBookOrGemData to the rebuilt list before its id is
        // handed to the success popup.
        RefreshView();
        AvalonArtifactManager.Instance.CurrentInternalID = _curHandBookOrGemData.ArtifactInfo.InternalID;
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup", null);
    }

    private void OnReponseCraft(long itemID)
    {
        // The crafted gem is taken as the no-exp lord gem with the largest ID; for IDs 12, 40 and
        // 7 it is 40.
        var list = DBManager.inst.DB_Gems.GetAllNoExpGems(GemConstant.SlotType.lord);
        if (list.Count <= 0)
        {
            D.Error("Craft Back, but no gem!!!");
            return;
        }
        GemData data = list[0];
        for (int i = 1; i < list.Count; i++)
        {
            if (list[i].ID > data.ID)
            {
                data = list[i];
            }
        }

        AvalonArtifactManager.Instance.CurrentInternalID = data.ConfigId;
        AvalonArtifactManager.Instance.gemData = data;
        // The slot goes to the popup only when it is empty; otherwise the manager slot is cleared.
        if (_curGemVO != null && _curGemVO.gemData == null)
        {
            AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO = _curGemVO;
            AvalonArtifactManager.Instance.CurrentPos = _curGemVO.slotIndex;
        }
        else
        {
            AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO = null;
        }

        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = true });

        // Pointing the current entry at the new gem under ShowType.Gem lets SetRightSelectData
        // find its owned-gem entry through overlapID.
        _showType = ShowType.Gem;
        _curHandBookOrGemData.gemData = data;
        RefreshView();
    }

    private void OnResponseInlayGem(GemData gemData, InventoryItemData inventoryData, int slotIndex)
    {
        // The slot and current entry are updated locally before refreshing, so the refresh selects
        // the inlaid gem.
        _curGemVO.gemData = gemData;
        _showType = ShowType.Gem;
        _curHandBookOrGemData.gemData = gemData;
        RefreshView();
        UIManager.inst.toast.Show(Utils.XLAT("toast_embed_gemstone_success"));
    }

    private void OnResponseUpgradeGem(long gemID)
    {
        RefreshView();

        // Entries are compared directly by gemData.ID here, so the entry is re-bound after the
        // rebuild.
        int len = _gemDataList.Count;
        for (int i = 0; i < len; ++i)
        {
            if (_curHandBookOrGemData.gemData.ID == _gemDataList[i].gemData.ID)
            {
                _curHandBookOrGemData = _gemDataList[i];
                break;
            }
        }


        GemData newGemData = DBManager.inst.DB_Gems.Get(gemID);
        AvalonArtifactManager.Instance.CurrentInternalID = newGemData.ConfigId;
        AvalonArtifactManager.Instance.gemData = newGemData;

        // The slot is passed only when it holds a different gem. If the slot holds gem 5 and gem 9
        // was upgraded, it is passed with IsEquipped false; if it holds gem 9, the manager slot is
        // null and IsEquipped is true.
        if (_curGemVO != null && _curGemVO.gemData != null && _curGemVO.gemData.ID != gemID)
        {
            AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO = _curGemVO;
            AvalonArtifactManager.Instance.CurrentPos = _curGemVO.slotIndex;
        }
        else
        {
            AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO = null;
        }

        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = false, IsEquipped = null == AvalonArtifactManager.Instance.CurrentGemSlotItemDataVO });
    }

    private void OnResponseReclaimGem(InventoryItemData arg1, int arg2)
    {
        // Marks the slot empty before the rebuild so the lists and slot widgets reflect the
        // removal.
        _curGemVO.gemData = null;
        RefreshView();
        UIManager.inst.toast.Show(Utils.XLAT("toast_remove_gemstone_success"));
    }

    private void OnResponseDecompose(List<OverlapGemData> obj)
    {
        // Replays the current tab as a non-click, keeping the selected slot, rebuilding the view
        // and skipping the tab tween.
        _isClickTab = false;
        OnSelectedHandler(_curTabSelectedIndex);
    }

    private void OnResponseForgeEquipment(BagType bagType, long equipID, bool instant, long gold, object data)
    {
        RefreshView();
    }

    private void OnItemDataChanged(long internalId)
    {
        // In the handbook view, only a change to the current entry's learning item updates the
        // requirements. A change to the purity item refreshes the purity display and the handbook
        // panel.
        if (_showType == ShowType.Handbook && _curHandBookOrGemData.ArtifactInfo.LearningItemID == internalId)
        {
            mainView.UpdateRequirements(_curHandBookOrGemData.ArtifactInfo.LearningItemID,
                _curHandBookOrGemData.ArtifactInfo.LearningItemValue);
        }
        else if (internalId == ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity").internalId)
        {
            mainView.RefreshPurity();
            mainView.SetHandBook(_curHandBookOrGemData);
        }
    }

    /// <summary>
    /// Equipped items come first, then items whose equipmentHandbookid resolves to a handbook
    /// config; the remaining ties fall to quality, level and type.
    /// </summary>
    private int SortEquipmentGemSlotItemDataVO(EquipmentGemSlotItemDataVO x, EquipmentGemSlotItemDataVO y)
    {
        if (x.isEquiped && !y.isEquiped)
        {
            return -1;
        }
        if (!x.isEquiped && y.isEquiped)
        {
            return 1;
        }

        var xInfo = x.equipmentInfo;
        var yInfo = y.equipmentInfo;
        var xHandbook = ConfigManager.inst.DB_GemHandbook.Get(xInfo.equipmentHandbookid);
        var yHandbook = ConfigManager.inst.DB_GemHandbook.Get(yInfo.equipmentHandbookid);
        if (xHandbook != null && yHandbook == null)
        {
            return -1;
        }
        if (xHandbook == null && yHandbook != null)
        {
            return 1;
        }
        return SortEquipmentGemSlotItemDataVOQualityLevelLocation(x, y);
    }

    /// <summary>
    /// Quality, heroLevelMin and enhanceLevel sort in descending order. For qualities 5 and 3,
    /// 3.CompareTo(5) gives -1, so x comes first. Full ties order by type 4, 1, 3, 2, 6, 5, and
    /// other types compare as equal.
    /// </summary>
    private int SortEquipmentGemSlotItemDataVOQualityLevelLocation(EquipmentGemSlotItemDataVO x, EquipmentGemSlotItemDataVO y)
    {
        if (x.equipmentInfo.quality == y.equipmentInfo.quality)
        {
            if (x.equipmentInfo.heroLevelMin == y.equipmentInfo.heroLevelMin)
            {
                if (x.enhanceLevel == y.enhanceLevel)
                {
                    if (x.equipmentInfo.type == 4 && y.equipmentInfo.type != 4)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 4 && y.equipmentInfo.type == 4)
                    {
                        return 1;
                    }
                    if (x.equipmentInfo.type == 1 && y.equipmentInfo.type != 1)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 1 && y.equipmentInfo.type == 1)
                    {
                        return 1;
                    }
                    if (x.equipmentInfo.type == 3 && y.equipmentInfo.type != 3)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 3 && y.equipmentInfo.type == 3)
                    {
                        return 1;
                    }
                    if (x.equipmentInfo.type == 2 && y.equipmentInfo.type != 2)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 2 && y.equipmentInfo.type == 2)
                    {
                        return 1;
                    }
                    if (x.equipmentInfo.type == 6 && y.equipmentInfo.type != 6)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 6 && y.equipmentInfo.type == 6)
                    {
                        return 1;
                    }
                    if (x.equipmentInfo.type == 5 && y.equipmentInfo.type != 5)
                    {
                        return -1;
                    }
                    if (x.equipmentInfo.type != 5 && y.equipmentInfo.type == 5)
                    {
                        return 1;
                    }

                    return 0;
                }
                return y.enhanceLevel.CompareTo(x.enhanceLevel);
            }
            return y.equipmentInfo.heroLevelMin.CompareTo(x.equipmentInfo.heroLevelMin);
        }
        return y.equipmentInfo.quality.CompareTo(x.equipmentInfo.quality);
    }
}
