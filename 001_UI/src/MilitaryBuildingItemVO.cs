/*
 * Works out the display state of one military building type for the daily task row. GetState
 * resets state to NONE and takes the first city building of the type if there is one. It then
 * checks for a construction job on it (BUILDING/UPGRADING), then a training job
 * (TRAINING/TROOPS_UPGRADING), then mInBuilding (TRAINED). With no building, it compares the first
 * requirement against the highest built level for UNLOCK or LOCKING, and a state still NONE ends
 * as IDLE.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MilitaryBuildingItemVO
{
	public State state;
	public BuildingInfo buildingInfo;
	public int level;
	public CityManager.BuildingItem buildingItem;
	public JobHandle jobHandle;
	public string traingName;
	public long amount;

	public enum State
	{
		NONE,
		LOCKING,
		UNLOCK,
		BUILDING,
		IDLE,
		UPGRADING,
		TRAINING,
		TROOPS_UPGRADING,
		TRAINED
	}

	/// <summary>
	/// A construction job whose ID equals jobId is skipped in the job search. The default -1
	/// filters nothing in particular.
	/// </summary>
	public void GetState(string buildingType, long jobId = -1)
	{
		state = State.NONE;

		var buildingList = CityManager.inst.GetBuildingsByType(buildingType);
		BuildingInfo data;

		if (buildingList.Count > 0)
		{
            buildingItem = buildingList[0];
			data = ConfigManager.inst.DB_Building.GetData(buildingType, buildingList[0].mLevel);
			HaveBuildedCurrentBuid(jobId);
		}
		else
		{
			data = ConfigManager.inst.DB_Building.GetData(buildingType, 1);

			int levelValue = 0;
			if (CheckRequirment(data.Requirement_ID_1, data.Requirement_Value_1, out levelValue))
			{
				level = levelValue;
				state = State.UNLOCK;
			}
			else
			{
				// LOCKING stores the required level so the row can show it.
				level = data.Requirement_Value_1;
				state = State.LOCKING;
			}
		}	
		buildingInfo = data;

		if (state == State.NONE)
		{
			state = State.IDLE;
		}
	}

	private void HaveBuildedCurrentBuid(long jobId = -1)
	{
		if (!IsInBuildingOrUpgrade(jobId))
		{
			var currUnit = BarracksManager.Instance.GetCurrentTrainningUnit(buildingItem.mID);
			if (BarracksManager.Instance.IsUnitTraining(buildingItem.mID) && currUnit != null)
			{
				long jobHandleID = buildingItem.mTrainingJobID;
				jobHandle = JobManager.Instance.GetJob(jobHandleID);

				JobEvent job = jobHandle.GetJobEvent();
				traingName = Utils.XLAT(currUnit.Troop_Name_LOC_ID);
				amount = 0;
				Hashtable ht = jobHandle.Data as Hashtable;
				if (ht.ContainsKey("troop_count"))
				{
					// troop_count is parsed from its string form. A missing key leaves amount at
					// 0.
					amount = long.Parse(ht["troop_count"].ToString());
				}

				if (job == JobEvent.JOB_UPGRADE_TROOPS)
				{
					// For troop upgrades, level is the next building level, for example mLevel 2
					// gives 3.
					level = (int)buildingItem.mLevel + 1;
					state = State.TROOPS_UPGRADING;
				}
				else
				{
					state = State.TRAINING;
				}
			}
			else if(buildingItem.mInBuilding)
			{
				state = State.TRAINED;
			}
		}
	}

	private bool IsInBuildingOrUpgrade(long jobID = -1)
	{
		var dict = JobManager.Instance.GetJobDictByClass(JobEvent.JOB_BUILDING_CONSTRUCTION);
		if (dict != null)
		{
			foreach(KeyValuePair<long, JobHandle> kvp in dict)
			{
				JobHandle jh = kvp.Value;
				if (jh != null && jh.Data != null && jh.GetJobID() != jobID)
				{
					Hashtable data = jh.Data as Hashtable;
					if (data != null && data.ContainsKey("building_id"))
					{
						string buildingRowIDStr = data["building_id"].ToString();
						long buildingDBID = 0;//row id
						// The building_id text is converted into the numeric row ID used by
						// GetBuildingFromID.
						DB.DatabaseTools.UpdateData(buildingRowIDStr, ref buildingDBID);
						
						CityManager.BuildingItem bi = CityManager.inst.GetBuildingFromID(buildingDBID);
						if (buildingItem != null && bi != null && bi.mID == buildingItem.mID)
						{
							jobHandle = jh;
							// mLevel 0 means the building is still under construction, so the
							// state is BUILDING. Otherwise it is UPGRADING toward mLevel + 1, for
							// example 3 toward 4.
							if (buildingItem.mLevel > 0)
							{
								level = (int)(buildingItem.mLevel + 1);
								state = State.UPGRADING;
							}
							else 
							{
								state = State.BUILDING;
							}
							return true;
						}
					}
					else
					{
						D.Error("jobHander's data should have building_id");
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Parses the requirement as a building config ID, looks up that building's type and returns
	/// whether the highest built level of that type meets reqValue. For example, a requirement of 5
	/// with highest level 4 returns false, giving LOCKING with level 5.
	/// </summary>
	private bool CheckRequirment(string idStr, int reqValue, out int haveValue)
	{
		int idInt = -1;
		int.TryParse(idStr, out idInt);

		string type = string.Empty;
		if (idStr != string.Empty && ConfigManager.inst.DB_Building.GetData(idInt) != null)
		{
			type = ConfigManager.inst.DB_Building.GetData(idInt).Type;
		} 

		haveValue = CityManager.inst.GetHighestBuildingLevelFor(type);
		int reqValueInt = reqValue;
		return haveValue >= reqValueInt;
	}
}
