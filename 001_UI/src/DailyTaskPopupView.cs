/*
 * Lays out the daily task popup body. Init initialises every task section, sets energy-section
 * visibility, orders the sections by configured priority and repositions the table, which runs the
 * open tween once layout completes. DlgResetPosition lays the table out again and then moves the
 * shared bubble marker under the section for the stored bubble type and scrolls to it. Dispose
 * forwards to every section.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyTaskPopupView : MonoBehaviour
{
	public DailyTaskTween tween;
	public DailyTaskBuildingQueue buildingQueue;
	public DailyTaskMilitaryBuilding militaryBuilding;
	public DailyTaskScienceStudy scienceStudy;
	public DailyTaskMarch marchTask;
	public DailyTaskEnergy energyTask;
	public DailyTaskGift giftTask;
	public DailyTaskTavern tavern;
	public DailyTaskMagicMatrix _magicMatrix;
	public DailyTaskAllianceTask _allianceTask;
	public DailyTaskMagicTower _magicTower;
	public UITable table;
	public UIScrollView scrollView;
	public Transform bubbleTrans;
	/// <summary>
	/// Stored by Init and read later by FocusOnChild to choose where the bubble goes.
	/// </summary>
	private DailyTaskBubbleType _bubbleType;

	public void Init(DailyTaskBubbleType bubbleType)
	{
		_bubbleType = bubbleType;
		buildingQueue.Init();
		militaryBuilding.Init();
		scienceStudy.Init();
		_magicMatrix.Init();
		_allianceTask.Init();
		marchTask.Init();
		energyTask.Init();
		_magicTower.Init();
		giftTask.Init();
		tavern.Init();
		// Runs after energyTask.Init, so its SetData call and visibility choice come after the
		// section's own setup.
		InitEnergyTask();
		SetData();
	}
	
	public void Dispose()
	{
		buildingQueue.Dispose();
		militaryBuilding.Dispose();
		scienceStudy.Dispose();
		marchTask.Dispose();
		energyTask.Dispose();
		_magicMatrix.Dispose();
		_allianceTask.Dispose();
		_magicTower.Dispose();
		giftTask.Dispose();
		tavern.Dispose();
	}
	
	public void SetData()
	{
		// The bubble stays hidden unless FocusOnChild finds a target.
		NGUITools.SetActive(bubbleTrans.gameObject, false);

		var orderList = ConfigManager.inst.DB_DailyDeedPriority.GetDatas();
		for (int i = 0; i < orderList.Count; i++)
		{
			SetSort(orderList[i].ID, orderList[i].priority);
		}

		// The callback runs after the table's layout, so ResetPosition sees the new bounds before
		// the open tween plays.
		table.onReposition = delegate {

			scrollView.ResetPosition();
			tween.TweenOpen();
		};
		table.Reposition();
	}

	/// <summary>
	/// Priority is 1-based, so priority 3 gives sibling index 2. Unknown IDs are logged with
	/// D.Error rather than thrown.
	/// </summary>
	void SetSort(string strId, int priority)
	{
		Transform target = null;
		switch (strId)
		{
		case "building_queue":
 			target = buildingQueue.transform;
			break;
		case "military_building":
			target = militaryBuilding.transform;
			break;
		case "research":
			target = scienceStudy.transform;
			break;
		case "march_queue":
			target = marchTask.transform;
			break;
		case "energy":
			target = energyTask.transform;
			break;
		case "gift":
			target = giftTask.transform;
			break;
		case "tavern":
			target = tavern.transform;
			break;
		case "magic_circle":
			target = _magicMatrix.transform;
			break;
		case "alliance_affairs":
			target = _allianceTask.transform;
			break;
		case "magic_tower":
			target = _magicTower.transform;
			break;
		}
		
		if (null != target)
		{
			target.SetSiblingIndex(priority - 1);
		}
		else
		{
			D.Error("Can not find " + strId);
		}
	}

	/// <summary>
	/// Setting repositionNow asks UITable to lay out again. The callback replaces the one from
	/// SetData, so this pass focuses the bubble instead of playing the open tween.
	/// </summary>
	public void DlgResetPosition()
	{
		table.repositionNow = true;
		table.onReposition = delegate
		{
			scrollView.ResetPosition();
			FocusOnChild();
		};
	}


	/// <summary>
	/// Barracks cases use militaryBuildingItemList index 0, Stables 1, Range 2 and Workshop 3.
	/// Trained and Idle share an index, and WorkshopTrained is the only Workshop case. Bubble types
	/// with no case leave target null, so the bubble stays hidden.
	/// </summary>
	void FocusOnChild()
	{
		Transform target = null;
		switch (_bubbleType)
		{
		case DailyTaskBubbleType.MerlinGift:
			target = giftTask.m_merlinGiftObj.transform;
			break;
		case DailyTaskBubbleType.GiftGet:
			target = giftTask.m_giftObj.transform;
			break;
		case DailyTaskBubbleType.DailyGift:
			target = tavern.m_dailyRewardObj.transform;
			break;
		case DailyTaskBubbleType.BarracksTrained:
			target = militaryBuilding.militaryBuildingItemList[0].transform;
			break;
		case DailyTaskBubbleType.StablesTrained:
			target = militaryBuilding.militaryBuildingItemList[1].transform;
			break;
		case DailyTaskBubbleType.RangeTrained:
			target = militaryBuilding.militaryBuildingItemList[2].transform;
			break;
		case DailyTaskBubbleType.WorkshopTrained:
			target = militaryBuilding.militaryBuildingItemList[3].transform;
			break;
		case DailyTaskBubbleType.HeroRecruit:
			target = _magicMatrix.HeroRecruitTrans;
			break;
		case DailyTaskBubbleType.MerlinTrialReward:
			target = giftTask._merlinTrials.transform;
			break;
		case DailyTaskBubbleType.BarracksIdle:
			target = militaryBuilding.militaryBuildingItemList[0].transform;
			break;
		case DailyTaskBubbleType.StablesIdle:
			target = militaryBuilding.militaryBuildingItemList[1].transform;
			break;
		case DailyTaskBubbleType.RangeIdle:
			target = militaryBuilding.militaryBuildingItemList[2].transform;
			break;
		default:
			break;
		}
		
		if (null != target)
		{
			NGUITools.SetActive(bubbleTrans.gameObject, true);
			// Reparents the bubble under the target at its local origin so it moves with that row,
			// then scrolls the view to the target.
			bubbleTrans.parent = target;
			bubbleTrans.localPosition = Vector3.zero;
			Utils.FocusOnChild(scrollView, target);
		}
	}

    /// <summary>
    /// Shows the energy section when either town spirit or dungeon spirit is at or above its
    /// maximum. For example, town spirit 100 with maximum 100 shows it even if dungeon spirit is 0.
    /// Maximums fall back to 100 when the config row or dragonKnightData is missing. The list
    /// passed on is [town spirit, town max, dungeon spirit, dungeon max], cast to int.
    /// </summary>
    private void InitEnergyTask()
    {
        int stamina_max = 100;
        GameConfigInfo stamina_data = ConfigManager.inst.DB_GameConfig.GetData("spirit_max");
        if (stamina_data != null)
        {
            stamina_max = stamina_data.ValueInt;
        }

        // town
        DB.HeroData data = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.cityId);
        // dungeon
        long dungeonSpirit = 0;
        long dungeonMaxSpirit = 100;
        if (PlayerData.inst.dragonKnightData != null)
        {
            DragonKnightLevelInfo dkLevelData = ConfigManager.inst.DB_DragonKnightLevel.GetByLevel(PlayerData.inst.dragonKnightData.Level);
            dungeonSpirit = PlayerData.inst.dragonKnightData.Spirit;
            dungeonMaxSpirit = dkLevelData.DugeonMaxStamina;
        }
        
        if(data.spirit >= stamina_max || dungeonSpirit >= dungeonMaxSpirit)
        {
            energyTask.gameObject.SetActive(true);
            
            List<int> enetgy = new List<int>();
            enetgy.Add((int)data.spirit);
            enetgy.Add(stamina_max);
            enetgy.Add((int)dungeonSpirit);
            enetgy.Add((int)dungeonMaxSpirit);
            energyTask.SetData(enetgy);
        }
        else
        {
            energyTask.gameObject.SetActive(false);
        }
    }
}
