/*
 * Drives the gem smelting dialog. It groups edible gems into OverlapGemData stacks and filters
 * both the available list and the current selection by the active tab's gem type before handing
 * them to GemSmeltMainView. Picking a stack opens a count popup whose callback fills, replaces or
 * removes that stack's selection entry. Auto-select toggles between taking full counts of every
 * stack and clearing the selection. Confirming sends the selection to GemManager.Decompose, whose
 * response shows the purity gained and rebuilds the lists. Event subscriptions are added in OnShow
 * and removed in OnHide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using DB;

/// <summary>
/// Parallel lists: countList[i] is the quantity used from gemDataList[i], so both must be added to
/// and cleared together.
/// </summary>
public class OverlapGemData
{
    public List<GemData> gemDataList = new List<GemData>();
    public List<long> countList = new List<long>();
}

/// <summary>
/// Puts stacks whose gem type is NONE first, then orders by ascending expendScore from the gem
/// config; two NONE or two typed stacks compare by score alone.
/// </summary>
internal class GemDataSmeltComparer : IComparer<OverlapGemData>
{
    public static readonly GemDataSmeltComparer Default = new GemDataSmeltComparer();
    public int Compare(OverlapGemData xO, OverlapGemData yO)
    {
        GemData x = xO.gemDataList[0];
        GemData y = yO.gemDataList[0];
        ConfigEquipmentGemInfo xConfig = ConfigManager.inst.DB_EquipmentGem.GetData(x.ConfigId);
        ConfigEquipmentGemInfo yConfig = ConfigManager.inst.DB_EquipmentGem.GetData(y.ConfigId);

        if (x.GemType == GemConstant.GemType.NONE && y.GemType != GemConstant.GemType.NONE)
            return -1;
        else if (x.GemType != GemConstant.GemType.NONE && y.GemType == GemConstant.GemType.NONE)
            return 1;
        return xConfig.expendScore.CompareTo(yConfig.expendScore);
    }
}

public class GemSmeltMainDialog : UI.Dialog
{
    public GemSmeltMainView mainView;

    private List<OverlapGemData> _gemDatasList;
    private List<OverlapGemData> _selectedGemDataList = new List<OverlapGemData>();
    private GemConstant.GemType _curType;
    /// <summary>
    /// Starts at -1 so that selecting tab 0 in OnShow is not skipped by OnSelectedHandler's
    /// same-index check.
    /// </summary>
    private int _curTabSelectedIndex = -1;

    public class OpenParamter : DialogParameter
    {

    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        GemManager.Instance.OnResponseDecompose += OnResponseDecompose;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        // _gemDatasList must be filled before RefreshView runs, since RefreshView reads it.
        _gemDatasList = GetOverlapGemDataList();
        mainView.tab.OnSelectedHandler = OnSelectedHandler;
        mainView.tab.SelectedIndex = 0;
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        GemManager.Instance.OnResponseDecompose -= OnResponseDecompose;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
    }

    private List<OverlapGemData> GetOverlapGemDataList()
    {
        List<OverlapGemData> overlapGemDatasList = new List<OverlapGemData>();
        List<GemData> gems = DBManager.inst.DB_Gems.GetEdibleGems(GemConstant.SlotType.lord, -1);
        OverlapGemData existOverlapData;
        for (int i = 0; i < gems.Count; i++)
        {
            var gemData = gems[i];
            // Stacks merge gems equal in ConfigId, Level and Exp, each keeping its own quantity.
            // Example: two entries of the same config at level 2 and Exp 0, with quantities 3 and
            // 4, become one stack with counts [3, 4].
            existOverlapData = overlapGemDatasList.Find(x =>
            {
                if (x.gemDataList.Count > 0)
                {
                    var existGemData = x.gemDataList[0];
                    return existGemData.ConfigId == gemData.ConfigId &&
                                existGemData.Level == gemData.Level &&
                                existGemData.Exp == gemData.Exp;
                }
                return false;
            });
            
            if (existOverlapData == null)
            {
                existOverlapData = new OverlapGemData();
                existOverlapData.gemDataList.Add(gemData);
                existOverlapData.countList.Add(gemData.Quantity);
                overlapGemDatasList.Add(existOverlapData);
            }
            else
            {
                existOverlapData.gemDataList.Add(gemData);
                existOverlapData.countList.Add(gemData.Quantity);
            }
        }
        overlapGemDatasList.Sort(GemDataSmeltComparer.Default);
        return overlapGemDatasList;
    }

    private void RefreshView(bool leftScrollResetPos = true, bool rightScrollResetPos = true, bool setPurity = true)
    {
        // Tab type NONE shows everything; any other type filters by each stack's first gem.
        List<OverlapGemData> leftOverlapGemDataList = _curType == GemConstant.GemType.NONE ? 
                                                _selectedGemDataList : 
                                                _selectedGemDataList.FindAll(x => x.gemDataList[0].GemType == _curType);

        List<OverlapGemData> rightOverlapGemDatasList = _curType == GemConstant.GemType.NONE ? 
                                                        _gemDatasList :
                                                        _gemDatasList.FindAll(x => x.gemDataList[0].GemType == _curType);
        mainView.SetData(leftOverlapGemDataList, rightOverlapGemDatasList, OnClickItemMinus,
                            OnClickItem, leftScrollResetPos, rightScrollResetPos, setPurity);
    }

    /// <summary>
    /// Maps tab index 0 to 4 onto gem types. Another index leaves _curType unchanged but still
    /// refreshes. Reselecting the current tab does nothing.
    /// </summary>
    private void OnSelectedHandler(int index)
    {
        if (_curTabSelectedIndex == index)
            return;
        _curTabSelectedIndex = index;
        switch (index)
        {
        case 0:
            _curType = GemConstant.GemType.NONE;
            break;
        case 1:
            _curType = GemConstant.GemType.POLYGON_6;
            break;
        case 2:
            _curType = GemConstant.GemType.POLYGON_3;
            break;
        case 3:
            _curType = GemConstant.GemType.POLYGON_5;
            break;
        case 4:
            _curType = GemConstant.GemType.POLYGON_4;
            break;
        }
        RefreshView();
    }

    /// <summary>
    /// Removes the whole stack from the selection and keeps both scroll positions.
    /// </summary>
    private void OnClickItemMinus(OverlapGemData overlapGemData)
    {
        _selectedGemDataList.Remove(overlapGemData);
        RefreshView(false, false, true);
    }

    private void OnClickItem(OverlapGemData overlapGemData)
    {
        long selectedCount = 0;
        var gemData = overlapGemData.gemDataList[0];
        // The current selection entry, if any, is the one whose gems include this stack's first
        // gem. Its summed counts are passed to the popup as the count already chosen.
        OverlapGemData selectOverlapGemData = _selectedGemDataList.Find(x => x.gemDataList.Exists(y => y == gemData));
        if (selectOverlapGemData != null)
        {
            for (int i = 0; i < selectOverlapGemData.countList.Count; i++)
            {
                selectedCount += selectOverlapGemData.countList[i];
            }
        }
        UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemSmeltPickPopup", new DragonEmblemSmeltPickPopup.Parameter()
        {
            overlapGemData = overlapGemData,
            count = selectedCount,
            onItemUse = delegate(object obj, int count)
            {
                // A positive count creates or refills the selection entry, and zero or less
                // removes it. ResetSelectOverlapGemData writes to the captured local through ref,
                // so a newly created entry is the one added to the list.
                OverlapGemData curOverlapGemDatagem = obj as OverlapGemData;
                if (curOverlapGemDatagem != null)
                {
                    if (count > 0)
                    {
                        if (selectOverlapGemData == null)
                        {
                            ResetSelectOverlapGemData(ref selectOverlapGemData, curOverlapGemDatagem, count);
                            _selectedGemDataList.Add(selectOverlapGemData);
                        }
                        else
                        {
                            ResetSelectOverlapGemData(ref selectOverlapGemData, curOverlapGemDatagem, count);
                        }
                    }
                    else
                    {
                        _selectedGemDataList.Remove(selectOverlapGemData);
                    }
                    RefreshView(false, false, true);
                }
            },
        });
    }

    /// <summary>
    /// Rebuilds the entry from the source stack, taking gems in order until count is reached.
    /// Example: counts [3, 4, 5] with count 5 give counts [3, 2]. With count 7, the first gem gives
    /// 3 (3 &lt; 7), then the second gives 4 and stops. Each gem is added before its count, so the
    /// lists stay aligned.
    /// </summary>
    private void ResetSelectOverlapGemData(ref OverlapGemData selectOverlapGemData, OverlapGemData curOverlapGemDatagem, long count)
    {
        if (selectOverlapGemData == null)
            selectOverlapGemData = new OverlapGemData();
        selectOverlapGemData.gemDataList.Clear();
        selectOverlapGemData.countList.Clear();
        long totalCount = 0;
        for (int i = 0; i < curOverlapGemDatagem.gemDataList.Count; i++)
        {
            GemData gemData = curOverlapGemDatagem.gemDataList[i];
            long num = curOverlapGemDatagem.countList[i];
            selectOverlapGemData.gemDataList.Add(gemData);
            if (totalCount + num < count)
            {
                selectOverlapGemData.countList.Add(num);
                totalCount += num;
            }
            else
            {
                selectOverlapGemData.countList.Add(count - totalCount);
                break;
            }
        }
    }

    public void OnClickSmeltBtn()
    {
        // Decomposition is only sent from the confirm button of this message box.
        Utils.MessageBoxWith2Buttons("forge_gemstone_dismantle_consumption", "forge_gemstone_dismantle_selected_confirm", null, null,
            OnClickSureBtn, null, MessageBoxWith2Buttons.Style.BlueRed);
    }

    private void OnClickSureBtn()
    {
        GemManager.Instance.Decompose(_selectedGemDataList);
    }

    /// <summary>
    /// The check is on the whole selection. On a typed tab it clears only that type's entries, and
    /// it removes nothing if only other types are selected.
    /// </summary>
    public void OnClickAutoSelectBtn()
    {
        if (_selectedGemDataList.Count > 0)
        {
            if (_curType == GemConstant.GemType.NONE)
            {
                _selectedGemDataList.Clear();
            }
            else
            {
                _selectedGemDataList.RemoveAll(x => x.gemDataList[0].GemType == _curType);
            }
        }
        else
        {
            int length = _gemDatasList.Count;
            for (int i = 0; i < length; i++)
            {
                OverlapGemData selectOverlapGemData = null;
                OverlapGemData overlapGemData = _gemDatasList[i];
                // With long.MaxValue as the target, every gem's full quantity is taken.
                ResetSelectOverlapGemData(ref selectOverlapGemData, overlapGemData, long.MaxValue);
                _selectedGemDataList.Add(selectOverlapGemData);
            }
            // Entries are built for all stacks and then trimmed to the current type, unless the
            // tab is NONE.
            _selectedGemDataList.RemoveAll(x => x.gemDataList[0].GemType != _curType && _curType != GemConstant.GemType.NONE);
        }
        RefreshView(false, false, true);
    }
    
    public void OnClickBuyBtn()
    {
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
        AvalonArtifactManager.ShowIAPByGroupID(itemStaticInfo.iapID);
    }

    /// <summary>
    /// Purity gained is the sum of (Exp + config expContain) × count for each gem. Example: Exp 10,
    /// expContain 50, count 2 gives 120, the same formula the view uses for the left total.
    /// </summary>
    private void OnResponseDecompose(List<OverlapGemData> gemDataList)
    {
        int length = gemDataList.Count;
        long count = 0;

        for (int i = 0; i < length; i++)
        {
            var overlapGemData = gemDataList[i];
            for (int j = 0; j < overlapGemData.gemDataList.Count; j++)
            {
                var gemData = overlapGemData.gemDataList[j];
                ConfigEquipmentGemInfo equipmentInfo = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
                count += (gemData.Exp + equipmentInfo.expContain) * overlapGemData.countList[j];
            }
        }
        
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity");
        DragonEmblemManager.Instance.ShowCollectEffect(itemStaticInfo.ImagePath, count);

        _selectedGemDataList.Clear();
        _gemDatasList = GetOverlapGemDataList();
        // setPurity is false so the owned-purity label is not updated now. It is refreshed 2.5
        // seconds later, and only if the dialog object still exists by Unity's null check.
        RefreshView(true, true, false);
        Utils.ExecuteInSecs(2.5f, () =>
        {
            if (this != null)
            {
                mainView.SetPurityLabel();
            }
        });
    }

    /// <summary>
    /// Only a change to the purity item's record refreshes the label.
    /// </summary>
    private void OnItemDataChanged(long internalId)
    {
        if (internalId == ConfigManager.inst.DB_Items.GetItem("item_equipment_gem_purity").internalId)
        {
            mainView.SetPurityLabel();
        }
    }
}
