/*
 * Drives the treasury part of the equipment screen: a tab bar that switches between a filtered
 * equipment grid and a material view. SetData stores the data and callbacks, registers the tab
 * handlers once, and then either switches the tab or refreshes the current one directly. The tab
 * handler filters the list by slot type, and UpdateView fills the pooled items and keeps or picks
 * a selection. The chosen item is always reported back through the click callback. Dispose must be
 * called with the same external handler so both subscriptions are removed and the next SetData
 * registers them again.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class EquipmentLordTreasuryView : MonoBehaviour
{
	public UIButtonBar tab;
	
	public UIGrid grid;
	public PrefabPool prafabPool;
	public UIScrollView scrollView;
	
	public GameObject noEquipmentObj;
	public GameObject equipmentObj;
	
	public EquipmentLordMaterialView materialView;
	
	private int _curTabIndex;
	private List<EquipmentLordDataVO> _dataVOList;
	private EquipmentLordDataVO _selectedDataVO;

	private System.Action<EquipmentLordDataVO, bool> _onClickItem;

	private ConsumableItemData _selectedItemData;
	private System.Action<ConsumableItemData> _onClickMaterialItem;
	
	private List<EquipmentLordItem> _itemList;
	
	/// <summary>
	/// True when the current refresh comes from a tab change. It is set after the first refresh, so
	/// any later tab selection resets the scroll position.
	/// </summary>
	private bool _isClickTab;
	private bool _init;
	/// <summary>
	/// Forces a scroll reset on the first populated refresh; cleared once the reset has been done.
	/// </summary>
	private bool _isFirst = true;

	/// <summary>
	/// Registers both the internal and the external tab handlers only once, until Dispose clears
	/// _init. Repeated SetData calls would otherwise stack duplicate subscriptions.
	/// </summary>
	private void Init(System.Action<int> onSelectedTreasuryTabHandler)
	{
		if (!_init)
		{
			tab.OnSelectedHandler += OnSelectedHandler;
			tab.OnSelectedHandler += onSelectedTreasuryTabHandler;
			_init = true;
		}
	}

	public void SetData(List<EquipmentLordDataVO> dataVOList, EquipmentLordDataVO selectedDataVO, int treasuryTabIndex, System.Action<int> onSelectedTreasuryTabHandler, System.Action<EquipmentLordDataVO, bool> onClickItem, ConsumableItemData selectedItemData, System.Action<ConsumableItemData> onClickMaterialItem)
	{
		Init(onSelectedTreasuryTabHandler);

		_dataVOList = dataVOList;
		_selectedDataVO = selectedDataVO;
		_curTabIndex = treasuryTabIndex;

		_onClickItem = onClickItem;

		_selectedItemData = selectedItemData;
		_onClickMaterialItem = onClickMaterialItem;

		// When the tab already shows the requested index, the handler is called directly so the
		// new data still gets drawn.
		_isClickTab = _curTabIndex != tab.SelectedIndex;
		if(_isClickTab)
		{
			tab.SelectedIndex = _curTabIndex;
		}else
		{
			OnSelectedHandler (_curTabIndex);
		}		
	}

    /// <summary>
    /// The material tab hands off to materialView. Every other tab maps to a slot type, and Tab_All
    /// keeps NONE so the full list is shown. For example, Tab_Ring keeps only entries whose
    /// equipmentInfo.type equals (int)HeroItemType.RING.
    /// </summary>
    private void OnSelectedHandler(int index)
	{
		_curTabIndex = index;
        if (index == (int)EquipmentLordTreasuryTab.Tab_Material)
        {            
            NGUITools.SetActive(equipmentObj, false);
            NGUITools.SetActive(materialView.gameObject, true);
            materialView.SetData(_selectedItemData, _onClickMaterialItem);
        }
        else
        {
            NGUITools.SetActive(equipmentObj, true);
            NGUITools.SetActive(materialView.gameObject, false);
            var equipmentType = HeroItemType.NONE;
            switch ((EquipmentLordTreasuryTab)index)
            {
                case EquipmentLordTreasuryTab.Tab_All:
                    break;
                case EquipmentLordTreasuryTab.Tab_Armed:
                    equipmentType = HeroItemType.WEAPON;
                    break;
                case EquipmentLordTreasuryTab.Tab_Helmet:
                    equipmentType = HeroItemType.HELMET;
                    break;
                case EquipmentLordTreasuryTab.Tab_Cuirass:
                    equipmentType = HeroItemType.ARMOR;
                    break;
                case EquipmentLordTreasuryTab.Tab_Legs:
                    equipmentType = HeroItemType.GREAVES;
                    break;
                case EquipmentLordTreasuryTab.Tab_Amulet:
                    equipmentType = HeroItemType.NECKLACE;
                    break;
                case EquipmentLordTreasuryTab.Tab_Ring:
                    equipmentType = HeroItemType.RING;
                    break;
            }

            var list = _dataVOList;
            if (equipmentType != HeroItemType.NONE)
            {
                list = _dataVOList.FindAll(x =>
                {
                    return x.equipmentInfo.type == (int)equipmentType;
                });
            }

            // A refresh caused by a tab switch resets the scroll. A SetData refresh on the same
            // tab keeps the position once the first reset has happened.
            if (_isClickTab)
                _isFirst = true;
            UpdateView(list);
            _isClickTab = true;
        }
	}

	/// <summary>
	/// Items are scaled to 1.3 on each refresh. The previous selection is kept if it is in the new
	/// list (matched with ==); otherwise the first entry is chosen, or null when the list is empty.
	/// The callback then receives that choice with false as its flag, so the owner updates its
	/// detail view even when nothing is selected.
	/// </summary>
	private void UpdateView(List<EquipmentLordDataVO> dataVOList)
	{
		var count = dataVOList.Count;
		NGUITools.SetActive(noEquipmentObj, 0 == count);

		prafabPool.GetSpawnCount(dataVOList.Count, ref _itemList);

        bool selectedFind = false;

		for(var i=0; i<count; ++i)
		{
			var dataVO = dataVOList[i];
			_itemList [i].SetData (dataVO,_onClickItem);
			_itemList [i].transform.localScale = new Vector3 (1.3f, 1.3f, 1f);
			if(_selectedDataVO == dataVO)
			{
				_selectedDataVO = dataVO;
                selectedFind = true;
			}
		}

		if (count > 0) 
		{
			grid.Reposition();
			if (_isFirst)
			{
				scrollView.ResetPosition ();
				_isFirst = false;
			}
            if (!selectedFind) {
                _selectedDataVO = dataVOList[0];
            }			
		} else 
		{
			_selectedDataVO = null;
		}
		_onClickItem(_selectedDataVO, false);
	}

	/// <summary>
	/// Shows the equipment panel and lets every pooled item decide its own highlight by comparing
	/// itself with the new selection.
	/// </summary>
	public void SetSelected(EquipmentLordDataVO selectedDataVO)
	{
        NGUITools.SetActive(equipmentObj, true);
        NGUITools.SetActive(materialView.gameObject, false);
        _selectedDataVO = selectedDataVO;
        if (_itemList != null)
        {
            for (int i = 0, imax = _itemList.Count; i < imax; ++i)
            {
                _itemList[i].SetSelected(selectedDataVO);
            }
        }
	}

    /// <summary>
    /// Switches to the material panel. A null item is stored but not passed on to materialView.
    /// </summary>
    public void SetSelected(ConsumableItemData itemData)
    {
        _selectedItemData = itemData;
        NGUITools.SetActive(equipmentObj, false);
        NGUITools.SetActive(materialView.gameObject, true);
        if (itemData != null)
        {
            materialView.SetSelected(itemData);
        }
    }
    
    /// <summary>
    /// Reverses both subscriptions added by Init; the external handler must be the same delegate
    /// that was passed to SetData.
    /// </summary>
    public void Dispose(System.Action<int> onSelectedTreasuryTabHandler)
    {
        tab.OnSelectedHandler -= OnSelectedHandler;
        tab.OnSelectedHandler -= onSelectedTreasuryTabHandler; 
        _init = false;
    }
}
