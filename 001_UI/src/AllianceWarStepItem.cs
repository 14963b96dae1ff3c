/*
 * Fills one timeline row's label with the step number and its UTC start and end times. A localized
 * suffix and a color are chosen from the step's current status: grey when ended, green when
 * ongoing, yellow when not started.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllianceWarStepItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelStatus              = null;

    public void SetData(AllianceWarStepData allianceWarStepData)
    {
        // Turns on markup parsing so the color tags added by ColorConstant.FormatWithColor are
        // rendered rather than shown as text.
        _labelStatus.supportEncoding = true;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("0", allianceWarStepData.Step.ToString());
        // Both times are formatted as UTC rather than as a countdown, so the row reads as a fixed
        // schedule.
        param.Add("1", Utils.FormatTimeToUTCTime(allianceWarStepData.StartTime));
        param.Add("2", Utils.FormatTimeToUTCTime(allianceWarStepData.EndTime));
        string description = I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_schedule", param, true);
        // The status is read once here, so the row does not change until SetData is called again.
        switch(allianceWarStepData.CurrentStatus)
        {
            case AllianceWarStepData.Status.Completed:
                {
                    _labelStatus.text = ColorConstant.FormatWithColor(description + I2.Loc.ScriptLocalization.Get("id_ended", true), ColorConstant.Grey);
                    break;
                }
            case AllianceWarStepData.Status.Opening:
                {
                    _labelStatus.text = ColorConstant.FormatWithColor(description + I2.Loc.ScriptLocalization.Get("id_on_going", true), ColorConstant.Green);
                    break;
                }
            case AllianceWarStepData.Status.Unopend:
                {
                    _labelStatus.text = ColorConstant.FormatWithColor(description + I2.Loc.ScriptLocalization.Get("id_not_started", true), ColorConstant.Yellow);
                    break;
                }
        }
    }
}
