/*
 * Shows one pooled EquipmentLordGemItem per gem slot and passes the plus, click and handler
 * options to each item. The whole object is hidden when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentLordGemInfo : MonoBehaviour
{
	public UITable 						gemTable;
	public PrefabPool					gemPrefabPool;
	
	private List<EquipmentLordGemItem>	_gemItemList;
	
	public void SetData(List<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> gemDataVOList, 
	                    bool plusObjActive = true, 
						bool canClick = true, 
						System.Action<EquipmentGemSlotItemDataVO.GemSlotItemDataVO> onClickHandler = null)
	{
		int count = gemDataVOList.Count;
		NGUITools.SetActive(gameObject, (count > 0));
		
		if(count > 0)
		{
			// The pool supplies count items, and item i shows slot i.
			gemPrefabPool.GetSpawnCount(count, ref _gemItemList, true);

			for(int i = 0; i<count; i++)
			{
				_gemItemList[i].SetData(gemDataVOList[i], plusObjActive, canClick, onClickHandler);
			}
			
			gemTable.Reposition();
		}
	}
}
