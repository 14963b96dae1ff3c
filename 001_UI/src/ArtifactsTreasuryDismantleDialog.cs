/*
 * Lets the player choose unequipped artifacts to dismantle and shows how much holy sand and holy
 * water the choice yields. OnShow sets up two pooled grids and a slot-type tab bar, then
 * subscribes to the manager's smelt event. Tapping a pick tile opens
 * ArtifactsTreasuryDismantleSelectPopup, which calls OnItemSelected with the chosen count. Every
 * change to _selectedItemDic, the map of item ID to count that all methods share, rebuilds both
 * grids and the material totals. OnDismantle sends that map through RequestSmelt, and
 * OnRequestSmelt plays the reward animation and clears the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;
using System;

public class ArtifactsTreasuryDismantleDialog : Dialog
{
    [SerializeField] private UINavigationBar _buttonBar;
    [SerializeField] private UILabel _labelSand;
    [SerializeField] private UILabel _labelWater;
    [SerializeField] private ArtifactsTreasuryDismantlePickComponent _templatePickComponent;
    [SerializeField] private UIGrid _gridPick;
    [SerializeField] private GameObject _goEmpty;
    [SerializeField] private ArtifactsTreasuryDismantleSellComponent _templateSellComponent;
    [SerializeField] private UIGrid _gridSell;
    [SerializeField] private UILabel _labelSandSelected;
    [SerializeField] private UILabel _labelWaterSelected;
    [SerializeField] private UIButton _buttonSell;

    /// <summary>
    /// Slot type that filters the pick grid; 0 is used for the first tab that OnShow inserts ahead
    /// of the real slot types.
    /// </summary>
    private long _currentSlotType = 0;
    private List<long> _slotTypes;

    private GameObjectPool _poolPick = new GameObjectPool();
    private List<ArtifactsTreasuryDismantlePickComponent> _pickList = new List<ArtifactsTreasuryDismantlePickComponent>();

    private GameObjectPool _poolSell = new GameObjectPool();
    private List<ArtifactsTreasuryDismantleSellComponent> _sellList = new List<ArtifactsTreasuryDismantleSellComponent>();
    /// <summary>
    /// Item ID to chosen dismantle count; OnItemSelected and OnSellComponentRemoved keep only
    /// positive counts in it.
    /// </summary>
    private Dictionary<long, long> _selectedItemDic = new Dictionary<long, long>();

    /// <summary>
    /// Totals rebuilt by UpdateMaterialSelected and read later by ShowCollectEffect for the reward
    /// animation.
    /// </summary>
    private long _selectedSand = 0;
    private long _selectedWater = 0;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _templatePickComponent.gameObject.SetActive(false);
        _poolPick.Initialize(_templatePickComponent.gameObject, _gridPick.gameObject);

        _templateSellComponent.gameObject.SetActive(false);
        _poolSell.Initialize(_templateSellComponent.gameObject, _gridSell.gameObject);

        _slotTypes = ConfigManager.inst.DB_AvalonArtifactSlot.GetAllSlotTypes();
        List<string> buttons = AvalonArtifactManager.Instance.GetAllSlotName();
        // The extra tab at index 0 shifts every slot name one place right of its entry in
        // _slotTypes, which OnTypeSelected undoes.
        buttons.Insert(0, Utils.XLAT("id_uppercase_total_all"));
        _buttonBar.Initialize(buttons.ToArray(), OnTypeSelected, 0);

        // Matched by the unsubscription in OnHide, so the manager does not keep calling a hidden
        // dialog.
        AvalonArtifactManager.Instance.OnRequestSmelt += OnRequestSmelt;

        _buttonSell.isEnabled = false;

        UpdateMaterialCount();
        UpdateMaterialSelected();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        _poolPick.Clear();
        _poolSell.Clear();
        _buttonBar.Dispose();
        AvalonArtifactManager.Instance.OnRequestSmelt -= OnRequestSmelt;
    }

    private void OnTypeSelected(int index)
    {
        // Index 0 is the inserted first tab; other indices shift back by one, so tab 2 reads
        // _slotTypes[1].
        if (index == 0)
        {
            _currentSlotType = 0;
        }
        else
        {
            _currentSlotType = _slotTypes[index - 1];
        }
        UpdatePick();
    }

    private void UpdatePick()
    {
        // Tiles go back to the pool rather than being destroyed, so the next rebuild can reuse
        // them.
        for (int i = 0; i < _pickList.Count; ++i)
        {
            _poolPick.Release(_pickList[i].gameObject);
        }
        _pickList.Clear();

        List<AvalonArtifactInfo> artifactInfoList = ConfigManager.inst.DB_AvalonArtifact.GetInfoListBySlotType(_currentSlotType);
        for (int i = 0; i < artifactInfoList.Count; ++i)
        {
            AvalonArtifactInfo info = artifactInfoList[i];
            long totalCount = ItemBag.Instance.GetItemCount(info.ItemID);
            long equippedCount = AvalonArtifactManager.Instance.GetEquippedCount(info.itemID);
            // Only unequipped copies can be dismantled: 5 owned with 2 equipped shows a count of
            // 3, and an item with all copies equipped gets no tile.
            long currentCount = totalCount - equippedCount;
            if (currentCount <= 0)
            {
                continue;
            }

            // Keeps the selected mark on tiles whose item is already in the selection when the
            // grid is rebuilt.
            bool selected = _selectedItemDic.ContainsKey(info.ItemID);
            ArtifactsTreasuryDismantlePickComponent pick = _poolPick.AddChild(_gridPick.gameObject).GetComponent<ArtifactsTreasuryDismantlePickComponent>();
            pick.SetData(info.ItemID, currentCount, selected, OnPickComponentSelected);
            pick.gameObject.SetActive(true);

            _pickList.Add(pick);
        }

        _gridPick.Reposition();
        // Shows the empty-state object when no artifact of the current type has a free copy.
        _goEmpty.SetActive(_pickList.Count <= 0);
    }

    private void UpdateSell()
    {
        for (int i = 0; i < _sellList.Count; ++i)
        {
            _poolSell.Release(_sellList[i].gameObject);
        }
        _sellList.Clear();

        foreach (var itemID in _selectedItemDic.Keys)
        {
            long count = _selectedItemDic[itemID];
            // Entries with a count of zero or less get no tile in the sell grid.
            if (count <= 0)
            {
                continue;
            }

            AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfoByItemID(itemID);
            ArtifactsTreasuryDismantleSellComponent sell = _poolSell.AddChild(_gridSell.gameObject).GetComponent<ArtifactsTreasuryDismantleSellComponent>();
            sell.SetData(info.ItemID, count, OnSellComponentRemoved);
            sell.gameObject.SetActive(true);

            _sellList.Add(sell);
        }

        _gridSell.Reposition();

        // Selling is possible only while at least one item is selected; UpdateMaterialSelected
        // then refreshes the yield labels.
        _buttonSell.isEnabled = (_selectedItemDic.Count > 0);
        UpdateMaterialSelected();
    }

    private void UpdateMaterialCount()
    {
        long sand = ItemBag.Instance.GetItemCount("item_holy_sand");
        long water = ItemBag.Instance.GetItemCount("item_holy_water");
        _labelSand.text = Utils.FormatShortThousandsLong(sand);
        _labelWater.text = Utils.FormatShortThousandsLong(water);
    }

    private void UpdateMaterialSelected()
    {
        // Totals are recomputed from scratch on each call, so an empty selection shows 0 for both
        // materials.
        _selectedSand = 0;
        _selectedWater = 0;

        ItemStaticInfo sandInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_sand");
        ItemStaticInfo waterInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_water");
        foreach (var itemID in _selectedItemDic.Keys)
        {
            long selectedCount = _selectedItemDic[itemID];
            AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfoByItemID(itemID);
            List<Materials.MaterialElement> consumeMaterials = info.ConsumeMaterials.GetMaterials();
            for (int i = 0; i < consumeMaterials.Count; ++i)
            {
                Materials.MaterialElement element = consumeMaterials[i];
                // Each material entry of an artifact adds count times amount to the matching
                // total: 3 copies of an item that gives 10 sand adds 30. Materials other than sand
                // and water are ignored.
                if (element.internalID == sandInfo.internalId)
                {
                    _selectedSand += selectedCount * element.amount;
                }
                else if (element.internalID == waterInfo.internalId)
                {
                    _selectedWater += selectedCount * element.amount;
                }
            }
        }

        _labelSandSelected.text = Utils.FormatShortThousandsLong(_selectedSand);
        _labelWaterSelected.text = Utils.FormatShortThousandsLong(_selectedWater);
    }

    private void OnPickComponentSelected(long itemID)
    {
        long currentCount = 0;
        // If the item is not selected yet, TryGetValue leaves currentCount at 0, so the popup
        // slider starts at 0.
        _selectedItemDic.TryGetValue(itemID, out currentCount);
        long totalCount = ItemBag.Instance.GetItemCount(itemID);
        long equippedCount = AvalonArtifactManager.Instance.GetEquippedCount(itemID);
        // Same unequipped count that UpdatePick shows on the tile, used as the slider maximum.
        long maxCount = totalCount - equippedCount;
        UIManager.inst.OpenPopup(
            "AvalonArtifact/ArtifactsTreasuryDismantleSelectPopup", 
            new ArtifactsTreasuryDismantleSelectPopup.Parameter()
            {
                ItemID = itemID,
                Count = currentCount,
                MaxCount = maxCount,
            });
    }

    private void OnSellComponentRemoved(long itemID)
    {
        if (_selectedItemDic.ContainsKey(itemID))
        {
            _selectedItemDic.Remove(itemID);
        }

        UpdatePick();
        UpdateSell();
    }

    public void OnItemSelected(long itemID, long count)
    {
        // A count of zero or less removes the item, so clearing the slider in the popup takes the
        // item out of the sell grid.
        _selectedItemDic[itemID] = count;
        if (count <= 0)
        {
            _selectedItemDic.Remove(itemID);
        }

        UpdatePick();
        UpdateSell();
    }

    public void OnBuySand()
    {
        ItemStaticInfo sandInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_sand");
        AvalonArtifactManager.ShowIAPByGroupID(sandInfo.iapID);
    }

    public void OnBuyWater()
    {
        ItemStaticInfo waterInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_water");
        AvalonArtifactManager.ShowIAPByGroupID(waterInfo.iapID);
    }

    public void OnDismantle()
    {
        Hashtable table = new Hashtable();
        // Copies the selection into a Hashtable keyed by item ID for RequestSmelt; the local state
        // is cleared only in OnRequestSmelt.
        foreach (var itemID in _selectedItemDic.Keys)
        {
            long count = _selectedItemDic[itemID];
            table[itemID] = count;
        }
        AvalonArtifactManager.Instance.RequestSmelt(table);
    }

    #region Tween

    private void ShowCollectEffect()
    {
        // Clears earlier entries, then adds one entry for each material with a positive total
        // before the animation plays.
        RewardsCollectionAnimator.Instance.Clear();

        if (_selectedSand > 0)
        {
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_sand");
            Item2RewardInfo.Data e = new Item2RewardInfo.Data();
            e.count = _selectedSand;
            e.image = itemInfo.ImagePath;
            RewardsCollectionAnimator.Instance.itemsTL.Add(e);
        }
        if (_selectedWater > 0)
        {
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_water");
            Item2RewardInfo.Data e = new Item2RewardInfo.Data();
            e.count = _selectedWater;
            e.image = itemInfo.ImagePath;
            RewardsCollectionAnimator.Instance.itemsTL.Add(e);
        }

        RewardsCollectionAnimator.Instance.CollectItemsTL(false);
        AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
    }

    #endregion

    private void OnRequestSmelt()
    {
        // ShowCollectEffect must run first: after the selection is cleared, UpdateSell calls
        // UpdateMaterialSelected, which resets both totals to 0.
        ShowCollectEffect();
        _selectedItemDic.Clear();
        UpdatePick();
        UpdateSell();
        // The owned material counts are refreshed after a 2.5 second delay. The Unity null check
        // skips the update if the dialog has been destroyed by then.
        Utils.ExecuteInSecs(2.5f, delegate()
        {
            if (this != null)
            {
                UpdateMaterialCount();
            }
        });
    }
}
