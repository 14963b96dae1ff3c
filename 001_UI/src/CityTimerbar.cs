using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The timer bar over a city building while its job runs: the free button finishes the job at no
/// cost within the free window, the speed-up button offers to finish it for gold.
/// </summary>
public class CityTimerbar : MonoBehaviour
{
    public long jobId;

    public void OnFreeBtnPressed()
    {
        JobManager.Instance.SendRequestSpeedUpByGold(jobId, 0);
    }

    public void OnSpeedUpBtnPressed()
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);
        if (job == null)
            return;
        long leftTime = job.LeftTime();
        int freeTime = CityManager.inst.GetFreeSpeedUpTime();
        int gold = ItemBag.CalculateCost(leftTime, freeTime, jobId);
        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("num", gold.ToString());
        UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter()
        {
            description = I2.Loc.ScriptLocalization.GetWithPara("confirm_gold_spend_cooldown_instant_desc", para),
            goldNum = gold,
            lefttime = leftTime,
            freetime = freeTime,
            jobId = jobId,
            confirmButtonClickEvent = () => JobManager.Instance.SendRequestSpeedUpByGold(jobId, gold)
        });
    }
}
