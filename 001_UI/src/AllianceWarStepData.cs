/*
 * Describes one step of an alliance war by its number, its start and end server timestamps, and
 * whether it is the last step. It derives the step's status from the current server time on every
 * read, so the status is never stored. Two text properties turn that status into colored,
 * localized strings, one for the activity center and one for general status display. Each is built
 * from the step number and the time left until the step opens or ends.
 */
using System.Collections.Generic;

public class AllianceWarStepData
{
    /// <summary>
    /// Completed is 0, and the other two follow it as 1 and 2.
    /// </summary>
    public enum Status
    {
        Completed = 0,
        Opening,
        Unopend
    }

    public int Step;
    public long StartTime;
    public long EndTime;
    /// <summary>
    /// This only changes the text while the step is Opening. The final step gets its own keys,
    /// which take only the time left.
    /// </summary>
    public bool IsFinalStep = false;

    /// <summary>
    /// The status is computed fresh on each read, and both comparisons are strict. For example,
    /// with StartTime 100 and EndTime 200: at 100 the step is Unopend, at 150 and at 200 it is
    /// Opening, and at 201 it is Completed.
    /// </summary>
    public Status CurrentStatus
    {
        get
        {
            int currentTimestamp = NetServerTime.inst.ServerTimestamp;
            if (currentTimestamp > EndTime)
            {
                return Status.Completed;
            }
            else if (currentTimestamp > StartTime)
            {
                return Status.Opening;
            }
            else
            {
                return Status.Unopend;
            }
        }
    }

    /// <summary>
    /// Completed breaks out of the switch and falls through to the empty string, so a finished step
    /// shows no text here.
    /// </summary>
    public string CurrentStatusDescriptionInActivityCenter
    {
        get
        {
            switch (CurrentStatus)
            {
                case Status.Completed:
                    {
                        break;
                    }
                case Status.Opening:
                    {
                        if(IsFinalStep)
                        {
                            Dictionary<string, string> param = new Dictionary<string, string>();
                            // Formats the time left until the step ends. Parameter "0" is filled
                            // in because the final-step key takes no step number.
                            param.Add("0", Utils.FormatTime(EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                            return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_in_final_fighting", param, true), ColorConstant.Green);
                        }

                        Dictionary<string, string> param1 = new Dictionary<string, string>();
                        param1.Add("0", Step.ToString());
                        param1.Add("1", Utils.FormatTime(EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                        return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_in_fighting", param1, true), ColorConstant.Green);
                    }
                case Status.Unopend:
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("0", Step.ToString());
                        param.Add("1", Utils.FormatTime(StartTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                        // Step 1 counts down to its start as preparation, and every later step
                        // counts down as a truce, both shown in orange.
                        string locKey = Step == 1? "alliance_warfare_period_in_preparation": "alliance_warfare_period_in_truce";
                        return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara(locKey, param, true), ColorConstant.Orange);
                    }
            }      

            return string.Empty;
        }
    }

    /// <summary>
    /// This follows the same status branches and time arithmetic as
    /// CurrentStatusDescriptionInActivityCenter but uses the "_status" localization keys. Completed
    /// again yields an empty string.
    /// </summary>
    public string CurrentStatusDescription
    {
        get
        {
            switch (CurrentStatus)
            {
                case Status.Completed:
                    {
                        break;
                    }
                case Status.Opening:
                    {
                        if(IsFinalStep)
                        {
                            Dictionary<string, string> param = new Dictionary<string, string>();
                            param.Add("0", Utils.FormatTime(EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                            return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_final_fighting_status", param, true), ColorConstant.Green);
                        }

                        Dictionary<string, string> param1 = new Dictionary<string, string>();
                        param1.Add("0", Step.ToString());
                        param1.Add("1", Utils.FormatTime(EndTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                        return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara("alliance_warfare_fighting_status", param1, true), ColorConstant.Green);
                    }
                case Status.Unopend:
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("0", Step.ToString());
                        param.Add("1", Utils.FormatTime(StartTime - NetServerTime.inst.ServerTimestamp, true, true, true));
                        // Here too, step 1 is treated as preparation and any other step as a
                        // truce.
                        string locKey = Step == 1 ? "alliance_warfare_period_preparing_status" : "alliance_warfare_period_in_truce_status";
                        return ColorConstant.FormatWithColor(I2.Loc.ScriptLocalization.GetWithPara(locKey, param, true), ColorConstant.Orange);
                    }
            }

            return string.Empty;
        }
    }
}
