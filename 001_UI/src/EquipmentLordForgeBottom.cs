/*
 * Shows the forge footer for one hero or dragon-knight equipment item. It has three states: a
 * constructing label while the forge is being built, a forge time and instant-gold price when no
 * forge job runs, or a live timer with a gold speed-up price while a job runs. In the running
 * state OnSecondHandler is attached to Oscillator's per-second event to tick the timer and reprice
 * the speed-up. Dispose detaches it, and SetData calls Dispose before each attach, so repeated
 * refreshes keep at most one subscription. The speed-up button looks the job up again when pressed
 * and opens either a gold confirmation popup or a not-enough-gold toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;

public class EquipmentLordForgeBottom : MonoBehaviour
{
	public UILabel			constructingLabel;
	public GameObject		normalObj;
	public GameObject		unForgingObj;
	public GameObject		forgingObj;
	public GameObject		forgeBtnRedPointObj;
	
	public TimerHUDUIItem	timerHUDUIItem;
	public UILabel			timeCost;
	public UILabel			instantGoldLabel;
	public UILabel			goldSpeedupLabel;
	public UILabel			desLabel;
	
	public UITexture		equipmentTextue;
	
	private EquipmentLordDataVO _dataVO;
	
	public void SetData(EquipmentLordDataVO dataVO)
	{
		_dataVO = dataVO;
		
		bool isConstructing = EquipmentManager.Instance.IsForgeConstructing(dataVO.bagType);
		
		NGUITools.SetActive(constructingLabel.gameObject, isConstructing);
		NGUITools.SetActive(normalObj, !isConstructing);
		
		if(isConstructing == false)
		{
			// The running forge job is found by the JobEvent of this bag type; a null handle means
			// nothing is being forged.
			JobHandle jobHandle = JobManager.Instance.GetSingleJobByClass(GetJobEvent(dataVO.bagType));
			
			NGUITools.SetActive(unForgingObj, null == jobHandle);
			NGUITools.SetActive(forgingObj, null != jobHandle);
			
			if(jobHandle == null)
			{
				timeCost.text = Utils.FormatTime((int)dataVO.ForgeTime, false, false, true);
				
				double gold = dataVO.GetCostGold();
				// The cost is rounded up before display, so a cost of 12.2 shows as 13.
				Utils.SetPriceToLabel(instantGoldLabel, Mathf.CeilToInt((float)gold));
				
				NGUITools.SetActive(forgeBtnRedPointObj, dataVO.ForgeRedPoint);
				
				// Leaving the running state drops any per-second handler left over from an earlier
				// refresh that showed a job.
				Dispose();
			}
			else
			{
				double leftTime = jobHandle.LeftTime();
				double duration = jobHandle.Duration();
				double freeTimeSecs = 0;
				
				timerHUDUIItem.mJobID = jobHandle.GetJobID();
				timerHUDUIItem.mFreeTimeSecs = freeTimeSecs;
				timerHUDUIItem.SetDetails("time_bar_forging", string.Empty, GetTimerType(_dataVO.bagType), leftTime, duration, 1);
				// The click list is cleared first so that repeated SetData calls do not stack
				// several speed-up delegates on one button.
				timerHUDUIItem.speedUpBt.onClick.Clear();
				timerHUDUIItem.speedUpBt.onClick.Add(new EventDelegate(OnTimerSpeedUpBtnPressed));

				Dispose();
				Oscillator.Instance.secondEvent += OnSecondHandler;
				// This calls the handler at once so the timer and price are filled now rather than
				// after the first second passes.
				OnSecondHandler(0);
				
				long itemConfigId = 0;
				// The forged item's config id comes from the job's Hashtable under
				// "item_property_id" and is parsed into itemConfigId by reference.
				DatabaseTools.UpdateData((jobHandle.Data as Hashtable)["item_property_id"].ToString(), ref itemConfigId);
				
				ConfigEquipmentMainInfo equipmentInfo = ConfigManager.inst.GetEquipmentMain(_dataVO.bagType).GetData(itemConfigId);
				
				string name = Utils.GetColoredString(equipmentInfo.LocName, EquipmentConst.QULITY_COLOR_MAP[equipmentInfo.quality]);
				
				desLabel.text = string.Format(Utils.XLAT("forge_in_process_notice"), name);
				
				BuilderFactory.Instance.Build(equipmentTextue, equipmentInfo.ImagePath, null, true, false);
			}
		}
	}
	
	void OnTimerSpeedUpBtnPressed ()
	{
		// The job is fetched again at press time because the handle shown earlier may already be
		// finished; with no job the press does nothing.
		JobHandle jobHandle = JobManager.Instance.GetSingleJobByClass(GetJobEvent(_dataVO.bagType));
		
		if(null != jobHandle)
		{
			Hashtable ht = new Hashtable();
			ht.Add("time", jobHandle.LeftTime());
			ht["jobType"] = _dataVO.bagType == BagType.Hero ? JobEvent.JOB_FORGE : JobEvent.JOB_DK_FORGE;

			// The gold cost is computed from the remaining seconds and the job type for this bag.
			int gold = ItemBag.CalculateCost(ht);
			if (PlayerData.inst.hostPlayer.Currency < gold)
			{
				string tooltips = ScriptLocalization.Get("toast_gold_not_enough_speed_up", true);
				UIManager.inst.toast.Show(tooltips, null, 3, false);
			}
			else
			{
				GoldConsumePopup.Parameter p = new GoldConsumePopup.Parameter();
				// The confirm callback captures this handle and this gold amount, so the request
				// uses the price shown in the popup.
				p.confirmButtonClickEvent = () =>
				{
					JobManager.Instance.SendRequestSpeedUpByGold(jobHandle.GetJobID(), gold);
				};
				p.lefttime = jobHandle.LeftTime();
				p.jobId = jobHandle.GetJobID();
				p.goldNum = gold;
				Dictionary<string, string> para = new Dictionary<string, string>();
				para.Add("num", gold.ToString());
				p.description = ScriptLocalization.GetWithPara("confirm_gold_spend_forge_instant_desc", para, true);
				UIManager.inst.OpenPopup("GoldConsumePopup", p);
			}
		}
	}
	
	void OnSecondHandler(int timeStamp)
	{
		timerHUDUIItem.OnUpdate(timeStamp);
		
		JobHandle jobHandle = JobManager.Instance.GetSingleJobByClass(GetJobEvent(_dataVO.bagType));
		long leftTime = jobHandle == null ? 0 : jobHandle.LeftTime();
		
		if(null != jobHandle)
		{
			long gold = ItemBag.CalculateCost(leftTime, 0, jobHandle.GetJobID());
			// A negative cost is shown as zero, so -5 displays as 0.
			if(gold < 0)
				gold = 0;
			
			Utils.SetPriceToLabel(goldSpeedupLabel, (int)gold);
		}
	}
	
	
	/// <summary>
	/// Maps the bag type to the forge JobEvent used for every job lookup here; other bag types give
	/// JOB_UNKNOWN.
	/// </summary>
	JobEvent GetJobEvent(BagType bagType)
	{
		if(bagType == BagType.Hero)
		{
			return JobEvent.JOB_FORGE;
		}
		else if(bagType == BagType.DragonKnight)
		{
			return JobEvent.JOB_DK_FORGE;
		}
		
		return JobEvent.JOB_UNKNOWN;
	}
	
	TimerType GetTimerType(BagType bagType)
	{
		if(bagType == BagType.Hero)
		{
			return TimerType.TIMER_FORGE;
		}
		else if(bagType == BagType.DragonKnight)
		{
			return TimerType.TIMER_DK_FORGE;
		}
		
		return TimerType.TIMER_NONE;
	}
	
	public void Dispose()
	{
		// Instance is touched only when Oscillator.IsAvailable reports true.
		if(Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondHandler;
		}
	}
}
