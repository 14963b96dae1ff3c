/*
 * Fills the daily task rows for the four military buildings. GetData builds one state object for
 * each building type in a fixed order, and SetData gives the object at each index to the row at
 * that index. Each row gets RefreshItem as its callback so it can ask for its state to be read
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskMilitaryBuilding : MonoBehaviour
{
	/// <summary>
	/// Row i shows building i of barracks, stables, range and workshop, so the list may hold at
	/// most four rows, or datas[i] goes out of range.
	/// </summary>
	public List<DailyTaskMilitaryBuildingItem> militaryBuildingItemList;

	public void Init()
	{
		SetData();
	}

	public void Dispose()
	{
		for (int i = 0; i < militaryBuildingItemList.Count; i++)
		{
			militaryBuildingItemList[i].Dispose();
		}
	}

	private void SetData()
	{
		List<MilitaryBuildingItemVO> datas = GetData();
		for (int i = 0; i < militaryBuildingItemList.Count; i++)
		{
			militaryBuildingItemList[i].SetData(datas[i], RefreshItem);
		}
	}

	//获取任务数据
	private List<MilitaryBuildingItemVO> GetData()
	{
		List<MilitaryBuildingItemVO> list = new List<MilitaryBuildingItemVO>();
		MilitaryBuildingItemVO data = GetMilitaryBuildingItemVO("barracks");
		list.Add(data);
		data = GetMilitaryBuildingItemVO("stables");
		list.Add(data);
		data = GetMilitaryBuildingItemVO("range");
		list.Add(data);
		data = GetMilitaryBuildingItemVO("workshop");
		list.Add(data);
		return list;
	}

	private MilitaryBuildingItemVO GetMilitaryBuildingItemVO(string buildingType, long jobId = -1)
	{
		MilitaryBuildingItemVO militaryBuildingItemVO = new MilitaryBuildingItemVO();
		militaryBuildingItemVO.GetState(buildingType, jobId);
		return militaryBuildingItemVO;
	}

	/// <summary>
	/// Builds a new state object for the same building type, passing the current job's id, or -1
	/// when there is no job, and gives it back to the row with this same callback.
	/// </summary>
	private void RefreshItem(DailyTaskMilitaryBuildingItem militaryBuildingItem,MilitaryBuildingItemVO dataVO)
	{
		dataVO = GetMilitaryBuildingItemVO(dataVO.buildingInfo.Type, dataVO.jobHandle == null ? -1:dataVO.jobHandle.GetJobID());
		militaryBuildingItem.SetData(dataVO, RefreshItem);
	}
}
