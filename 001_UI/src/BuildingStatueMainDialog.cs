/*
 * Drives the building statue screen. It picks an opening tab and slot from the open parameter,
 * then rebuilds the slot list, the handbook and owned-statue lists and the right-hand selection
 * whenever the tab, the slot or the server state changes. Three pieces of state tie the handlers
 * together: the current tab index, the selected slot per tab in _selectDataVODic, and the selected
 * handbook or statue entry. Manager responses are subscribed in OnOpen and removed in OnClose, and
 * each manager response ends in RefreshView, whose SetRightSelect finds the previous selection
 * again in the new lists. Button handlers read the same state to send requests or open popups.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;

public class BuildingStatueMainDialog : Dialog
{
    /// <summary>
    /// Either field picks the slot to open on, with -1 meaning unset; buidlingInfoInternalId takes
    /// precedence whenever it is not -1, and statueType is only consulted when it is.
    /// </summary>
    public class OpenParamter : Dialog.DialogParameter
    {
        public long buidlingInfoInternalId = -1;
        public long statueType = -1;
    }

    public BuildingStatueMainView mainView;

    /// <summary>
    /// Every statue slot from the manager, across all tabs; it is fetched again in
    /// RefreshBuildingStatue after embed and enhance responses.
    /// </summary>
    private List<BuildingStatueDataVO> _buildingStatueList;
    /// <summary>
    /// The subset of _buildingStatueList whose statueType equals _slotType, that is, the slots
    /// shown on the current tab.
    /// </summary>
    private List<BuildingStatueDataVO> _curTabBuildingStatueList;
    /// <summary>
    /// Slot type of the current tab, from GetSlotTypeByIndex or from a clicked slot; it filters the
    /// slots and selects which handbook and statue lists are built.
    /// </summary>
    private long _slotType = 0;
    /// <summary>
    /// Handbook entries for _slotType. GetHandbookStatueData clears and refills this same list
    /// object, creating new entries each time.
    /// </summary>
    private List<AvalonArtifactComponentData> _handbookDataList = new List<AvalonArtifactComponentData>();
    private List<AvalonArtifactComponentData> _statueDataList;
    /// <summary>
    /// Current right-hand selection. Count &lt;= 0 marks a handbook entry, Count &gt; 0 an owned
    /// statue, and Pos &gt; 0 a statue embedded in the building. Responses edit Count and Pos so
    /// that SetRightSelect finds the matching entry after a refresh.
    /// </summary>
    private AvalonArtifactComponentData _selectHandBookOrStatueData;
    private int _curTabIndex;
    /// <summary>
    /// Selected slot per tab index, kept across tab switches so that returning to a tab restores
    /// its slot. OnSelectHandler fills a missing entry with the tab's first slot.
    /// </summary>
    private Dictionary<long, BuildingStatueDataVO> _selectDataVODic = new Dictionary<long, BuildingStatueDataVO>();

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        StrongholdBuildingBubble.Instance.StatueBubleEnd();

        _buildingStatueList = BuildingStatueManager.Instance.GetBuildingStatueList();

        // With a parameter, the first slot matching the building id (or, when that is -1, the
        // statue type) chooses the tab and becomes that tab's selected slot. If nothing matches,
        // _curTabIndex is left unchanged and no slot is stored, so OnSelectHandler later takes the
        // tab's first slot.
        if (orgParam != null)
        {
            OpenParamter paramer = orgParam as OpenParamter;
            for (int i = 0, count = _buildingStatueList.Count; i < count; i++)
            {
                if (paramer.buidlingInfoInternalId != -1)
                {
                    if (_buildingStatueList[i].buildingInfo.internalId == paramer.buidlingInfoInternalId)
                    {
                        // Example: a slot with statueType 2 maps to tab 2 and becomes tab 2's
                        // stored selection.
                        _curTabIndex = GetTabIndexBySlotType(_buildingStatueList[i].statueType);
                        _selectDataVODic[_curTabIndex] = _buildingStatueList[i];
                        break;
                    }
                }
                else if (paramer.statueType != -1)
                {
                    if (_buildingStatueList[i].statueType == paramer.statueType)
                    {
                        _curTabIndex = GetTabIndexBySlotType(_buildingStatueList[i].statueType);
                        _selectDataVODic[_curTabIndex] = _buildingStatueList[i];
                        break;
                    }
                }
            }
        }
        else
        {
            _curTabIndex = 0;
        }

        AvalonArtifactManager.CurrentAvalonType = AvalonType.BuildingStatue;

        // Each subscription here is undone in OnClose. Adding one means removing it there too, or
        // the manager keeps invoking this dialog after it closes.
        BuildingStatueManager.Instance.OnResponsetLearn += OnReponseLearn;
        BuildingStatueManager.Instance.OnResponseCraft += OnReponseCraft;
        BuildingStatueManager.Instance.OnResponseEmbedOrRemove += OnResponseEmbedOrRemove;
        BuildingStatueManager.Instance.OnReponseSmelt += OnResponseSmelt;
        BuildingStatueManager.Instance.OnResponseEnhance += OnResponseEnhance;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;

        // The handler is assigned before SelectedIndex, so a selection callback raised by the bar
        // reaches OnSelectHandler. OnOpen itself never calls RefreshView.
        mainView.tabSelect.OnSelectedHandler = OnSelectHandler;
        mainView.tabSelect.SelectedIndex = _curTabIndex;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        BuildingStatueManager.Instance.OnResponsetLearn -= OnReponseLearn;
        BuildingStatueManager.Instance.OnResponseCraft -= OnReponseCraft;
        BuildingStatueManager.Instance.OnResponseEmbedOrRemove -= OnResponseEmbedOrRemove;
        BuildingStatueManager.Instance.OnReponseSmelt -= OnResponseSmelt;
        BuildingStatueManager.Instance.OnResponseEnhance -= OnResponseEnhance;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        mainView.tabSelect.OnSelectedHandler -= OnSelectHandler;
        base.OnClose(orgParam);
    }

    /// <summary>
    /// Full rebuild of the current tab. It publishes the selected slot's building to the manager,
    /// recomputes the handbook list, the statue list and the selection, then pushes everything to
    /// the view, including every tab's red dot. It requires _selectDataVODic to hold an entry for
    /// _curTabIndex.
    /// </summary>
    private void RefreshView()
    {
        BuildingStatueManager.Instance.currentBuildingInfo = _selectDataVODic[_curTabIndex].buildingInfo;
        GetHandbookStatueData();
        mainView.SetData(_curTabBuildingStatueList, _selectDataVODic[_curTabIndex], OnClickSlotView, OnClickBuildBtn, _handbookDataList, _statueDataList, _selectHandBookOrStatueData, OnClickHandBookOrStatue, _buildingStatueList);
    }

    /// <summary>
    /// Maps slot types 1 to 4 onto tab indexes: 1 to tab 1, 2 to tab 2, 3 to tab 3 and 4 to tab 0;
    /// any other value falls back to tab 0. Example: slotType 4 gives slotType - 1 = 3, which
    /// returns 0.
    /// </summary>
    private int GetTabIndexBySlotType(long slotType)
    {
        if (slotType >= 1)
        {
            if (slotType <= 4)
            {
                switch (slotType - 1)
                {
                    case 3:
                        return 0;
                    case 0:
                        return 1;
                    case 1:
                        return 2;
                    case 2:
                        return 3;
                }
            }
        }
        //default
        return 0;
    }

    /// <summary>
    /// Switching tabs recomputes the slot type and the slot subset, keeps the tab's earlier slot
    /// selection if there is one, and clears the right-hand selection so that SetRightSelect
    /// chooses a default. A tab opened for the first time takes its first slot.
    /// </summary>
    private void OnSelectHandler(int index)
    {
        _curTabIndex = index;
        _slotType = BuildingStatueManager.Instance.GetSlotTypeByIndex(index);
        _curTabBuildingStatueList = _buildingStatueList.FindAll(x => x.statueType == _slotType);

        if (!_selectDataVODic.ContainsKey(index))
        {
            _selectDataVODic[index] = _curTabBuildingStatueList[0];
        }
        
        _selectHandBookOrStatueData = null;

        RefreshView();
        mainView.tween.ClickStatueOrTabTween();
    }

    /// <summary>
    /// Builds both right-hand lists for _slotType and then settles the selection. Callers must set
    /// _slotType, _curTabBuildingStatueList and the tab's dictionary entry first.
    /// </summary>
    private void GetHandbookStatueData()
    {
        List<IHandbookInfo> infoList = BuildingStatueManager.Instance.GetInfoListBySlotType(_slotType);
        // Learned entries come first, then those with a higher expendScore. Example: learned A
        // (10), unlearned B (50) and learned C (30) sort to C, A, B. This holds because yLearn -
        // xLearn is -1 when only x is learned, and the negated CompareTo orders scores in
        // descending order.
        infoList.Sort((x, y) =>
        {
            int xLearn = BuildingStatueManager.Instance.CheckLearned(x.ItemID) ? 1 : 0;
            int yLearn = BuildingStatueManager.Instance.CheckLearned(y.ItemID) ? 1 : 0;
            if (xLearn != yLearn)
            {
                return yLearn - xLearn;
            }

            // The casts assume every info returned by GetInfoListBySlotType is a
            // BuildingStatueInfo.
            BuildingStatueInfo xStatueInfo = x as BuildingStatueInfo;
            BuildingStatueInfo yStatueInfo = y as BuildingStatueInfo;
            return -xStatueInfo.expendScore.CompareTo(yStatueInfo.expendScore);
        });
        _handbookDataList.Clear();
        for (int i = 0; i < infoList.Count; i++)
        {
            // Every handbook entry gets the same fixed trailing arguments; only the info's
            // InternalID differs between entries.
            AvalonArtifactComponentData componentData = new AvalonArtifactComponentData(BuildingStatueManager.Instance, infoList[i].InternalID ,-1, 0);
            _handbookDataList.Add(componentData);
        }

        BuildingStatueDataVO curDataVO = _selectDataVODic[_curTabIndex];
        // The owned-statue list depends on the selected slot as well as on the tab's slot type.
        _statueDataList = BuildingStatueManager.Instance.GetStatueDataList(_slotType, _curTabBuildingStatueList, curDataVO);
        SetRightSelect(curDataVO);
    }

    /// <summary>
    /// Keeps the selection across rebuilds by swapping it for the equal entry in the new lists.
    /// Handbook entries match on InternalID, and statues match on InternalID plus Pos, so an
    /// embedded copy and a loose copy of one statue stay distinct. Without this step, the selection
    /// would point at an object that is no longer in the lists.
    /// </summary>
    private void SetRightSelect(BuildingStatueDataVO curDataVO)
    {
        bool needMakeSelect = false;
        if (_selectHandBookOrStatueData!=null)
        {
            if (_selectHandBookOrStatueData.Count<=0)
            {
                for (int i = 0,count = _handbookDataList.Count; i < count; i++)
                {
                    if (_selectHandBookOrStatueData.ArtifactInfo.InternalID == _handbookDataList[i].ArtifactInfo.InternalID)
                    {
                        _selectHandBookOrStatueData = _handbookDataList[i];
                        needMakeSelect = true;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0, count = _statueDataList.Count; i < count; i++)
                {
                    if (_selectHandBookOrStatueData.ArtifactInfo.InternalID == _statueDataList[i].ArtifactInfo.InternalID 
                        && _selectHandBookOrStatueData.Pos == _statueDataList[i].Pos)
                    {
                        _selectHandBookOrStatueData = _statueDataList[i];
                        needMakeSelect = true;
                        break;
                    }
                }
            }
        }
        // When there was no previous selection or no match was found, the selection is cleared so
        // that a default is chosen below.
        if (!needMakeSelect)
        {
            _selectHandBookOrStatueData = null;
        }

        // The default is the first owned statue when the slot has a statue inlaid, or when the
        // building is built and owned statues exist; otherwise it is the first handbook entry.
        if (_selectHandBookOrStatueData == null)
        {
            BuildingStatueDataVO.BuildingStatueType statueType = curDataVO.CurBuildingStatueType;
            if (statueType== BuildingStatueDataVO.BuildingStatueType.BuildInlay 
                || (statueType == BuildingStatueDataVO.BuildingStatueType.BuildNotInlay && _statueDataList.Count>0))
            {
                _selectHandBookOrStatueData = _statueDataList[0];
            }
            else
            {
                _selectHandBookOrStatueData = _handbookDataList[0];
            }
        }
    }

    /// <summary>
    /// Clicks on the already selected slot are ignored by reference. Otherwise the slot becomes the
    /// tab's selection, and only the treasury, the info panel and the slot highlight are redrawn,
    /// not the slot list or the red dots that RefreshView would redraw.
    /// </summary>
    private void OnClickSlotView(BuildingStatueDataVO dataVO)
    {
        if (dataVO == _selectDataVODic[_curTabIndex])
        {
            return;
        }
        _selectDataVODic[_curTabIndex] = dataVO;
        _slotType = dataVO.statueType;
        _selectHandBookOrStatueData = null;
        BuildingStatueManager.Instance.currentBuildingInfo = dataVO.buildingInfo;
        GetHandbookStatueData();
        mainView.SetTreasuryView(_handbookDataList, _statueDataList, _selectHandBookOrStatueData, OnClickHandBookOrStatue);
        mainView.SetSlotListViewSelected(dataVO);

        mainView.tween.ClickStatueOrTabTween();
    }

    /// <summary>
    /// Only the building type comes from the slot; the zone is a fixed value.
    /// </summary>
    private void OnClickBuildBtn(BuildingInfo buildingInfo)
    {
        LPBuild lp = new LPBuild();
        lp.zone = 2;
        lp.buildingType = buildingInfo.Type;
        LinkerHub.Instance.LHGotoBuild(lp);
    }

    private void OnClickHandBookOrStatue(AvalonArtifactComponentData componentData)
    {
        if (_selectHandBookOrStatueData==componentData)
        {
            return;
        }
        _selectHandBookOrStatueData = componentData;
        mainView.SetHandbookOrStatueInfoView(_selectHandBookOrStatueData);
        mainView.SetTreasuryViewSelected(componentData);

        mainView.tween.ClickAvalonArtifactComponentTween();
    }

    // BottomBtnList
    public void OnClickActivationOrCraftingBtn()
    {
        // Learned entries are crafted and unlearned ones are learned. Each request is sent only if
        // the manager's resource check passes; otherwise the no-resource popup opens in the
        // matching state. The manager's current id is set first, for whichever request or popup
        // follows.
        if (_selectHandBookOrStatueData!=null)
        {
            AvalonArtifactManager.Instance.CurrentInternalID = _selectHandBookOrStatueData.ArtifactInfo.InternalID;
            if (_selectHandBookOrStatueData.IsLearned)
            {
                if (BuildingStatueManager.Instance.CanCraft(_selectHandBookOrStatueData.ArtifactInfo))
                {
                    BuildingStatueManager.Instance.RequestCraft(_selectHandBookOrStatueData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Crafting });
                }
            }
            else
            {
                if (BuildingStatueManager.Instance.CanActivate(_selectHandBookOrStatueData.ArtifactInfo))
                {
                    BuildingStatueManager.Instance.RequestLearn(_selectHandBookOrStatueData.ItemInfo.internalId);
                }
                else
                {
                    UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactNoResPopup", new AvalonArtifactNoResPopup.Parameter() { state = AvalonArtifactState.Activation });
                }
            }
        }
    }

    /// <summary>
    /// Closes the open popups before opening the dismantle dialog; OnClickDecomposeBtn opens the
    /// same dialog without closing them.
    /// </summary>
    public void OnClickAddBtn()
    {
        UIManager.inst.CloseAllPopup();
        UIManager.inst.OpenDlg("BuildingStatue/BuildingStatueDismantleDlg");
    }

    /// <summary>
    /// The popup gets its contents back through GetBuildingStatues and GetBenefitTip.
    /// </summary>
    public void OnClickHandbookBtn()
    {
        UIManager.inst.OpenPopup("HandbookPopup", new HandbookPopup.Parameter()
        {
            TitleKey= "building_totem_showcase_title",
            SlotType=GemConstant.SlotType.building_statue,
            GetInfoListBySortID= GetBuildingStatues,
            GetBenefitTip= GetBenefitTip,
        });
    }

    /// <summary>
    /// Turns the gem handbook entries of one sort id into building statue infos, dropping entries
    /// that have no statue. The order follows GetBySort.
    /// </summary>
    private List<IHandbookInfo> GetBuildingStatues(long sortId)
    {
        List<IHandbookInfo> buildingStatueInfos = new List<IHandbookInfo>();
        List<EquipmentGemHandbookInfo> gemHandbookInfos = ConfigManager.inst.DB_GemHandbook.GetBySort(sortId);
        for (int i = 0; i < gemHandbookInfos.Count; i++)
        {
            EquipmentGemHandbookInfo tempFragmentInfo = gemHandbookInfos[i];
            BuildingStatueInfo tempBuildingStatueInfo = ConfigManager.inst.DB_BuildingStatue.GetInfoByHankbookId(tempFragmentInfo.internalId);
            if (tempBuildingStatueInfo != null)
            {
                buildingStatueInfos.Add(tempBuildingStatueInfo);
            }
        }
        return buildingStatueInfos;
    }

    /// <summary>
    /// Fills the requirement text with "0" and the unlock level of the given benefit index for the
    /// given statue.
    /// </summary>
    private string GetBenefitTip(long internalID, int index)
    {
        long unlockLevel = BuildingStatueManager.Instance.GetBenefitUnlockLevel(internalID, index);
        string tip = Utils.XLAT("building_totem_glory_requirements_description", "0", unlockLevel.ToString());
        return tip;
    }

    /// <summary>
    /// Refuses with a toast when the slot's building is not built; otherwise it asks to embed the
    /// selected statue into the slot's building. The trailing 1 is the flag that
    /// OnResponseEmbedOrRemove checks for embedding.
    /// </summary>
    public void OnClickEquipBtn()
    {
        BuildingStatueDataVO curDataVO = _selectDataVODic[_curTabIndex];
        if (curDataVO.CurBuildingStatueType == BuildingStatueDataVO.BuildingStatueType.NotBuild)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_building_not_finish_cannot_embed"));
            return;
        }

        BuildingStatueManager.Instance.RequestEmbedOrRemove(_selectHandBookOrStatueData.StatueInfo.itemID, curDataVO.buildingItem.mID, 1);
    }

    public void OnClickRemoveBtn()
    {
        BuildingStatueDataVO curDataVO = _selectDataVODic[_curTabIndex];
        // Item id 0 with flag -1 requests removal from the slot's building; the response's -1
        // branch then resets Pos.
        BuildingStatueManager.Instance.RequestEmbedOrRemove(0, curDataVO.buildingItem.mID, -1);
    }

    /// <summary>
    /// An embedded selection (Pos &gt; 0) cannot be dismantled. With no selection, or with a loose
    /// statue selected, the dismantle dialog opens.
    /// </summary>
    public void OnClickDecomposeBtn()
    {
        if (_selectHandBookOrStatueData!=null && _selectHandBookOrStatueData.Pos>0)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_statue_can_not_dismantle"));
            return;
        }
        UIManager.inst.OpenDlg("BuildingStatue/BuildingStatueDismantleDlg");
    }

    /// <summary>
    /// Upgradeable selections open the shared upgrade popup with this manager. Before the popup
    /// opens, currentBuildingItem is set to the tab's slot building when the selection is embedded,
    /// and to null when it is loose.
    /// </summary>
    public void OnClickUpgradeBtn()
    {
        if (_selectHandBookOrStatueData!=null)
        {
            if (!BuildingStatueManager.Instance.IsUpgradeable(_selectHandBookOrStatueData.ArtifactInfo.InternalID))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_statue_can_not_upgrade"));
                return;
            }

            AvalonArtifactManager.Instance.CurrentInternalID = _selectHandBookOrStatueData.ArtifactInfo.InternalID;
            if (_selectHandBookOrStatueData.Pos>0)
            {
                BuildingStatueManager.Instance.currentBuildingItem = _selectDataVODic[_curTabIndex].buildingItem;
            }
            else
            {
                BuildingStatueManager.Instance.currentBuildingItem = null;
            }
            AvalonArtifactUpgradePopup.OpenParameter param = new AvalonArtifactUpgradePopup.OpenParameter();
            param.manager = BuildingStatueManager.Instance;
            UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactUpgradePopup", param);
        }
    }

    /// <summary>
    /// RefreshView finds the learned entry again by InternalID, so the selection stays on it with
    /// its new state before the success popup shows.
    /// </summary>
    private void OnReponseLearn(long itemID)
    {
        RefreshView();

        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactActivateSuccessPopup", null);
    }

    private void OnReponseCraft(long itemID)
    {
        BuildingStatueInfo statueInfo = ConfigManager.inst.DB_BuildingStatue.GetInfoByItemID(itemID);
        // A handbook selection is turned into a loose statue (Count 1, Pos 0) before the refresh.
        // SetRightSelect then searches the statue list for that InternalID with Pos 0 and lands on
        // the newly crafted copy.
        if (_selectHandBookOrStatueData.Count<=0)
        {
            _selectHandBookOrStatueData.Count = 1;
            _selectHandBookOrStatueData.Pos = 0;
        }

        RefreshView();

        // currentBuildingItem is the slot's building in both built states and null when the
        // building is not built. IsEquipped is therefore true exactly when it is null.
        if (_selectDataVODic[_curTabIndex].CurBuildingStatueType == BuildingStatueDataVO.BuildingStatueType.BuildNotInlay
            || _selectDataVODic[_curTabIndex].CurBuildingStatueType == BuildingStatueDataVO.BuildingStatueType.BuildInlay)
        {
            BuildingStatueManager.Instance.currentBuildingItem = _selectDataVODic[_curTabIndex].buildingItem;
        }
        else
        {
            BuildingStatueManager.Instance.currentBuildingItem = null;
        }
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = true, IsEquipped = null == BuildingStatueManager.Instance.currentBuildingItem, manager= BuildingStatueManager.Instance });
    }

    /// <summary>
    /// The slot data is refreshed first so that RefreshView uses the new building state. Flag 1
    /// marks the selection as embedded (Count at least 1, Pos 1) and flag -1 marks it as loose (Pos
    /// 0), so SetRightSelect matches the statue entry at its new position. Any other flag only
    /// refreshes.
    /// </summary>
    private void OnResponseEmbedOrRemove(long itemID, long buildingID, long embedOrRemove)
    {
        RefreshBuildingStatue();
        if (embedOrRemove == 1)
        {
            if (_selectHandBookOrStatueData.Count <= 0)
            {
                _selectHandBookOrStatueData.Count = 1;
            }
            _selectHandBookOrStatueData.Pos = 1;
            UIManager.inst.toast.Show(Utils.XLAT("toast_statue_embedded"));
        }
        else if (embedOrRemove == -1)
        {
            _selectHandBookOrStatueData.Pos = 0;
            UIManager.inst.toast.Show(Utils.XLAT("toast_statue_removed"));
        }
        RefreshView();
    }

    /// <summary>
    /// Fetches all slots and the current tab's subset again, then replaces the tab's selected slot
    /// with the new object for the same building internalId; if none matches, the old object stays.
    /// Only the current tab's dictionary entry is updated.
    /// </summary>
    private void RefreshBuildingStatue()
    {
        _buildingStatueList = BuildingStatueManager.Instance.GetBuildingStatueList();
        _curTabBuildingStatueList = _buildingStatueList.FindAll(x => x.statueType == _slotType);
        for (int i = 0; i < _curTabBuildingStatueList.Count; i++)
        {
            if (_selectDataVODic[_curTabIndex].buildingInfo.internalId == _curTabBuildingStatueList[i].buildingInfo.internalId)
            {
                _selectDataVODic[_curTabIndex] = _curTabBuildingStatueList[i];
                break;
            }
        }
    }

    private void OnResponseSmelt()
    {
        RefreshView();
    }

    /// <summary>
    /// Rebuilds the statue list before the popup so that the selection can move to the enhanced
    /// item; RefreshView runs last to redraw.
    /// </summary>
    private void OnResponseEnhance(long nextItemID, long buildingID)
    {
        RefreshBuildingStatue();
        _statueDataList = BuildingStatueManager.Instance.GetStatueDataList(_slotType, _curTabBuildingStatueList, _selectDataVODic[_curTabIndex]);
        BuildingStatueInfo info = ConfigManager.inst.DB_BuildingStatue.GetInfoByItemID(nextItemID);
        // Picks the first statue entry of the new item, skipping embedded copies while the
        // previous selection was loose, so a loose upgrade stays on a loose copy. If nothing
        // matches, the old selection is kept and SetRightSelect resolves it.
        for (int i = 0, count = _statueDataList.Count; i < count; i++)
        {
            if (info.InternalID == _statueDataList[i].ArtifactInfo.InternalID)
            {
                if (_selectHandBookOrStatueData.Pos <= 0 && _statueDataList[i].Pos > 0)
                {
                    continue;
                }
                _selectHandBookOrStatueData = _statueDataList[i];
                break;
            }
        }
        AvalonArtifactManager.Instance.CurrentInternalID = info.internalId;
        // A buildingID of 0 clears currentBuildingItem; any other value sets it to the tab's slot
        // building.
        if (buildingID==0)
        {
            BuildingStatueManager.Instance.currentBuildingItem = null;
        }
        else
        {
            BuildingStatueManager.Instance.currentBuildingItem = _selectDataVODic[_curTabIndex].buildingItem;
        }
        UIManager.inst.OpenPopup("AvalonArtifact/AvalonArtifactSuccessPopup", new AvalonArtifactSuccessPopup.Parameter() { IsCrafting = false, IsEquipped = null == BuildingStatueManager.Instance.currentBuildingItem, manager = BuildingStatueManager.Instance });
        RefreshView();
    }

    /// <summary>
    /// Item changes trigger a refresh only when the changed item is the learning item of a handbook
    /// selection, or is the statue essence item whose count the view shows.
    /// </summary>
    private void OnItemDataChanged(long internalId)
    {
        if (_selectHandBookOrStatueData.Count <= 0 
            && _selectHandBookOrStatueData.ArtifactInfo.LearningItemID == internalId)
        {
            RefreshView();
        }
        else if (internalId == ConfigManager.inst.DB_Items.GetItem("item_building_statue_essence").internalId)
        {
            RefreshView();
        }
    }
}
