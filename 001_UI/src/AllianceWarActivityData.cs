/*
 * Holds the alliance war's times and steps as decoded from the server, and turns them into a state
 * for the current server time. Decode fills the four times and rebuilds the step list,
 * CurrentStepData picks the step to show, and GetAllianceWarState combines the fight window with
 * that step's status. Clear zeroes everything.
 */
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The server's data of the alliance war: the matching, fighting and closing times, and the
/// steps a long war is divided into (each a fight window, truces between them).
/// </summary>
public class AllianceWarActivityData : ActivityBaseData
{
    public enum AllianceWarState
    {
        Unopened,
        Opened,
        Paused,
        Finished,
    }

    private long matchStartTime;
    private long fightStartTime;
    private long fightEndTime;
    private long closeTime;
    private List<AllianceWarStepData> allStepData = new List<AllianceWarStepData>();

    public long MatchStartTime { get { return matchStartTime; } }
    public long FightStartTime { get { return fightStartTime; } }
    public long FightEndTime { get { return fightEndTime; } }
    public long CloseTime { get { return closeTime; } }
    public List<AllianceWarStepData> AllStepData { get { return allStepData; } }

    /// <summary>
    /// True only with two or more steps; zero or one step gives false.
    /// </summary>
    public bool IsDevicedToMultiSteps
    {
        get { return allStepData.Count > 1; }
    }

    /// <summary>
    /// The step being fought, else the next one to come, else the last one.
    /// </summary>
    public AllianceWarStepData CurrentStepData
    {
        get
        {
            AllianceWarStepData step = allStepData.Find(x => x.CurrentStatus == AllianceWarStepData.Status.Opening);
            if (step == null)
                step = allStepData.Find(x => x.CurrentStatus == AllianceWarStepData.Status.Unopend);
            // With no steps this stays null; when every step is over, the last one is returned.
            if (step == null && allStepData.Count > 0)
                step = allStepData[allStepData.Count - 1];
            return step;
        }
    }

    public AllianceWarState GetAllianceWarState()
    {
        // With steps 10-20 and 30-40 and a fight window of 10-40: at 25 no step is Opening, so
        // step 2 (still Unopend) is returned and the result is Paused; at 40 the result is
        // Finished.
        int now = NetServerTime.inst.ServerTimestamp;
        if (now < fightStartTime)
            return AllianceWarState.Unopened;
        if (now >= fightEndTime)
            return AllianceWarState.Finished;
        AllianceWarStepData step = CurrentStepData;
        // A war with no steps counts as Opened for its whole fight window.
        if (step != null && step.CurrentStatus != AllianceWarStepData.Status.Opening)
            return AllianceWarState.Paused;
        return AllianceWarState.Opened;
    }

    public override void Decode(Hashtable source)
    {
        base.Decode(source);
        if (source == null)
            return;
        DatabaseTools.UpdateData(source, "match_start_time", ref matchStartTime);
        DatabaseTools.UpdateData(source, "fight_start_time", ref fightStartTime);
        DatabaseTools.UpdateData(source, "fight_end_time", ref fightEndTime);
        DatabaseTools.UpdateData(source, "close_time", ref closeTime);
        // The step list is rebuilt only when the reply carries "steps" as a list; otherwise the
        // previous steps stay.
        ArrayList steps = source["steps"] as ArrayList;
        if (steps != null)
        {
            allStepData.Clear();
            for (int i = 0; i < steps.Count; i++)
            {
                Hashtable step = steps[i] as Hashtable;
                if (step == null)
                    continue;
                AllianceWarStepData stepData = new AllianceWarStepData();
                // Step and IsFinalStep come from the entry's position in the server's list,
                // counting entries skipped above, so numbering starts at 1.
                stepData.Step = i + 1;
                stepData.StartTime = Utils.TryParseLong(step, "start_time");
                stepData.EndTime = Utils.TryParseLong(step, "end_time");
                stepData.IsFinalStep = i == steps.Count - 1;
                allStepData.Add(stepData);
            }
        }
    }

    /// <summary>
    /// After Clear all times are 0, so GetAllianceWarState reports Finished.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        matchStartTime = 0;
        fightStartTime = 0;
        fightEndTime = 0;
        closeTime = 0;
        allStepData.Clear();
    }
}
