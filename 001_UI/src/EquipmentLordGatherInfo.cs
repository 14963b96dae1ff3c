/*
 * Drives one collapsible header that gathers several handbook sort groups. It shows the localized
 * gather name, an owned/total count and a red point, and when expanded it shows one pooled
 * EquipmentLordGroupInfo row per sort info. _gridActive holds the expanded state, and the rows in
 * _groupInfoList are built only by SetGroupInfo during expansion. Their order matches
 * _sortInfoList, so index i in one list refers to the same group in the other. GetScoreTransform
 * picks the group whose score range holds a score and expands the header before reading its row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;

public class EquipmentLordGatherInfo : MonoBehaviour
{
	public GameObject 				redPointObj;
	public UILabel					gatherNameLabel;
	public UILabel					numberLabel;
	public UIGrid					grid;
	public PrefabPool				prefabPool;
	public GameObject				downArrowObj;
	public GameObject				leftArrowObj;

	private List<EquipmentGemHandbookSortInfo>		_sortInfoList;
	private List<EquipmentLordGroupInfo>			_groupInfoList;

	private EquipmentLordDataVO						_selectedDataVO;
	private Action<EquipmentLordDataVO, bool>		_onClickItem;

	private string									_gatherName;
	private bool									_gridActive = false;
	private bool 									_isFirst = true;

	public void SetData(string gatherName, 
						List<EquipmentGemHandbookSortInfo> sortInfoList, 
						EquipmentLordDataVO selectedDataVO,
						Action<EquipmentLordDataVO, bool> onClickItem)
	{
		_sortInfoList = sortInfoList;
		_selectedDataVO = selectedDataVO;
		_onClickItem = onClickItem;
		_gatherName = gatherName;

		gatherNameLabel.text = Utils.XLAT(gatherName);
		numberLabel.text = GetNumberText();

		UpdateArrow();
		UpdateRedPoint();
	}

	/// <summary>
	/// Counts every handbook entry across all sorts as the total, and counts an entry as owned when
	/// the hero inventory returns an item for it; 3 owned of 5 gives "(3/5)".
	/// </summary>
	string GetNumberText()
	{
		int num = 0;
		int count = 0;
		for(int i = 0, imax = _sortInfoList.Count; i<imax; ++i)
		{
			List<EquipmentGemHandbookInfo> handBookList = ConfigManager.inst.DB_GemHandbook.GetBySort(_sortInfoList[i].internalId);
			
			for(int j = 0, jmax = handBookList.Count; j<jmax; ++j)
			{
				EquipmentGemHandbookInfo handBookInfo = handBookList[j];
				ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(handBookInfo.id);
				InventoryItemData itemData = DBManager.inst.GetInventory(BagType.Hero).GetMaxEnhanceLevel(equipmentInfo.internalId, -1);
				if(null != itemData)
				{
					++num;
				}
				++count;
			}
		}
		return "(" + num + "/" + count + ")";
	}

	public void UpdateArrow()
	{
		NGUITools.SetActive(grid.gameObject, _gridActive);
		// The arrows follow the active state read back from the grid, so the down arrow shows when
		// the grid is visible and the left arrow when it is not.
		bool active = NGUITools.GetActive(grid.gameObject);
		NGUITools.SetActive(downArrowObj, active);
		NGUITools.SetActive(leftArrowObj, !active);
		
		if(_gridActive)
		{
			SetGroupInfo();
		}
	}

	private void UpdateRedPoint()
	{
		// The scan stops at the first entry that needs a red point; the point is hidden only after
		// every entry has been checked.
		for(int i = 0, imax = _sortInfoList.Count; i<imax; ++i)
		{
			List<EquipmentGemHandbookInfo> handBookList = ConfigManager.inst.DB_GemHandbook.GetBySort(_sortInfoList[i].internalId);
			
			for(int j = 0, jmax = handBookList.Count; j<jmax; ++j)
			{
				EquipmentGemHandbookInfo handBookInfo = handBookList[j];

				ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(BagType.Hero).GetData(handBookInfo.id);

				if(EquipmentLordManager.Instance.RedPoint(equipmentInfo))
				{
					NGUITools.SetActive(redPointObj, true);

					return;
				}
			}
		}

		NGUITools.SetActive(redPointObj, false);
	}

	void SetGroupInfo()
	{
		int count = _sortInfoList.Count;
		// The pool fills _groupInfoList with count rows, and row i receives sort info i.
		prefabPool.GetSpawnCount(count, ref _groupInfoList, true);
		
		for(int i = 0; i<count; ++i)
		{
			_groupInfoList[i].SetData(_sortInfoList[i], _selectedDataVO, _onClickItem);
		}
		
		grid.Reposition();
	}

	public Transform GetScoreTransform(long score, UITable parentTable, out EquipmentLordDataVO selectedDataVO)
	{
		selectedDataVO = null;
		for(int i = 0, imax = _sortInfoList.Count; i<imax; ++i)
		{
			EquipmentGemHandbookSortInfo sortInfo = _sortInfoList[i];
			// The minimum is inclusive, the maximum is exclusive, and a maximum of -1 means no
			// upper bound; with a range of 100 to 200, a score of 150 matches and 200 does not.
			if(score >= sortInfo.recommendExpendScoreMin)
			{
				if(score < sortInfo.recommendExpendScoreMax || sortInfo.recommendExpendScoreMax == -1)
				{
					// The header is toggled before the rows are read, because expanding is what
					// builds _groupInfoList for a collapsed header. An already expanded header
					// is left as it is.
					if(!_gridActive)
						OnClickGatherHeader(parentTable);
					selectedDataVO = _groupInfoList[i].GetDataVO();
					_selectedDataVO = selectedDataVO;
					return _groupInfoList[i].GetFocusTransform();
				}
			}
		}
		return null;
	}

	public void OnClickGatherHeader(UITable parentTable)
	{
		_gridActive = !_gridActive;
		
		UpdateArrow();
		
		// The parent table is laid out again because expanding or collapsing changes this header's
		// height.
		parentTable.Reposition();
	}
	
	/// <summary>
	/// Needs _groupInfoList to have been built by an earlier expansion, and returns the first row's
	/// data.
	/// </summary>
	public EquipmentLordDataVO GetDataVO()
	{
		return _groupInfoList[0].GetDataVO();
	}
	
	public void SetSelected(EquipmentLordDataVO selectedDataVO)
	{
		// Before the first expansion no rows exist, and the later expanded build picks up the
		// stored selection.
		_selectedDataVO = selectedDataVO;
		
		if(null == _groupInfoList)
			return;
		
		for(int i = 0, imax = _groupInfoList.Count; i<imax; ++i)
		{
			_groupInfoList[i].SetSelected(selectedDataVO);
		}
	}
}
