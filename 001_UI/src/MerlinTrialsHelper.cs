/*
 * Holds the Merlin trials data in one lazily made shared instance. Decode writes the open flag
 * into PlayerData, replaces DailyInfos with the Hashtable entries of "daily", then raises
 * onMerlinTrialsDataChanged; IsRewardable reads one day's state from that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The Merlin trials ("merlinTrials:getInfo"): whether they are open ("is_open", kept in
/// PlayerData.MerlinTrialsOpen) and today's trials ("daily": [{"state": 1 = reward to take}]).
/// </summary>
public class MerlinTrialsHelper
{
    public const int STATE_REWARDABLE = 1;

    private static MerlinTrialsHelper _inst;

    public static MerlinTrialsHelper inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new MerlinTrialsHelper();
            }
            return _inst;
        }
    }

    public event Action onMerlinTrialsDataChanged;

    public List<Hashtable> DailyInfos = new List<Hashtable>();

    public bool IsRewardable(int index)
    {
        // An index out of range gives false instead of throwing; a missing state counts as 0, so
        // it is not rewardable.
        return index >= 0 && index < DailyInfos.Count && Utils.TryParseLong(DailyInfos[index], "state", 0) == STATE_REWARDABLE;
    }

    public void Decode(Hashtable data)
    {
        // Null data changes nothing and raises no event.
        if (data == null)
            return;
        PlayerData.inst.MerlinTrialsOpen = Utils.TryParseLong(data, "is_open", 0) != 0;
        DailyInfos.Clear();
        ArrayList daily = data["daily"] as ArrayList;
        if (daily != null)
        {
            foreach (object info in daily)
            {
                // Entries that are not Hashtables are dropped, so later entries move up, e.g.
                // [{..}, 5, {..}] gives two infos at indexes 0 and 1.
                if (info is Hashtable)
                    DailyInfos.Add((Hashtable)info);
            }
        }
        if (onMerlinTrialsDataChanged != null)
            onMerlinTrialsDataChanged();
    }
}
