/*
 * Shows one handbook sort group: its name, the baptize markers and one pooled EquipmentLordItem
 * per handbook entry. It rebuilds the item list on each SetData and re-announces the stored
 * selection so the caller can mark it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;

public class EquipmentLordGroupInfo : MonoBehaviour
{
	public UILabel				nameLabel;
	public GameObject			canBatiptize;
	public GameObject			helpBtnObj;
	public UIGrid				grid;
	public PrefabPool			prefabPool;

	private EquipmentGemHandbookSortInfo	_sortInfo;
	private EquipmentLordDataVO			_selectedDataVO;
	private Action<EquipmentLordDataVO, bool>	_onClickItem;
	private List<EquipmentLordDataVO>	_dataVOList;
	private List<EquipmentLordItem>		_itemList;
	public void SetData(EquipmentGemHandbookSortInfo sortInfo, EquipmentLordDataVO selectedDataVO, Action<EquipmentLordDataVO, bool> onClickItem)
	{
		_sortInfo = sortInfo;
		_selectedDataVO = selectedDataVO;
		_onClickItem = onClickItem;
		_dataVOList = EquipmentLordManager.Instance.GetEquipmentLordDataVO(BagType.Hero, sortInfo);
		
		nameLabel.text = sortInfo.LocName;
		
		// The first data object decides whether both baptize markers show, so the list from the
		// manager must not be empty.
		bool isShowBaptizeBtn = _dataVOList[0].canBaptize;
		NGUITools.SetActive(canBatiptize, isShowBaptizeBtn);
		NGUITools.SetActive(helpBtnObj, isShowBaptizeBtn);
		
		List<EquipmentGemHandbookInfo> handBookList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfo.internalId);
		
		int count = handBookList.Count;

		// The pool supplies one item per handbook entry, and item i shows entry i.
		prefabPool.GetSpawnCount(count, ref _itemList, false);
		
		for(int i = 0; i<count; ++i)
		{
			EquipmentGemHandbookInfo handBookInfo = handBookList[i];
			
			ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(handBookInfo.id);
			
			_itemList[i].SetData(equipmentInfo, _onClickItem);
			_itemList[i].transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			
			// The selection is matched by internalId, not by reference. When it matches, the click
			// callback fires with false for the rebuilt item so that it is re-announced.
			if(null != _selectedDataVO && _selectedDataVO.equipmentInfo.internalId == equipmentInfo.internalId)
			{
				_onClickItem(_itemList[i].DataVO, false);
			}
		}
		
		grid.Reposition();
	}
	
	/// <summary>
	/// Both this and GetFocusTransform use the first item, which stands for the group when it is
	/// focused by score.
	/// </summary>
	public EquipmentLordDataVO GetDataVO()
	{
		return _itemList[0].DataVO;
	}
	
	public Transform GetFocusTransform()
	{
		return _itemList[0].transform;
	}

	public void SetSelected(EquipmentLordDataVO selectedDataVO)
	{
		for(int i = 0, imax = _itemList.Count; i<imax; ++i)
		{
			_itemList[i].SetSelected(selectedDataVO);
		}
	}
}
