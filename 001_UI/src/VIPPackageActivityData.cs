/*
 * Decodes VIP package activity data from Hashtable payloads. The activity decodes its id, start
 * and end times and a list of level configs. Each level config decodes its level, icon, pay id,
 * purchase limit and reward rows. Rewards are kept in two parallel lists, where index i in
 * RewardList pairs with index i in CountList.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DB;

/// <summary>
/// 配置表
/// </summary>
public class VIPPackageLevelConfig
{
    public long Level;
    public string Icon;
    public string PayID;
    public long LimitCount;
    /// <summary>
    /// Parallel to CountList: each decoded reward row adds one entry to both lists.
    /// </summary>
    public List<long> RewardList = new List<long>();
    public List<long> CountList = new List<long>();

    public void Decode(Hashtable ht)
    {
        if (ht == null)
            return;
        DatabaseTools.UpdateData(ht, "level", ref Level);
        DatabaseTools.UpdateData(ht, "icon", ref Icon);
        DatabaseTools.UpdateData(ht, "payId", ref PayID);
        DatabaseTools.UpdateData(ht, "limit", ref LimitCount);

        // A missing or non-list rewards entry returns early, leaving the previous lists untouched;
        // they are cleared only when a new list arrives.
        if (!ht.ContainsKey("rewards"))
            return;
        ArrayList rewardHo = ht["rewards"] as ArrayList;
        if (rewardHo == null)
            return;
        RewardList.Clear();
        CountList.Clear();
        for (int i = 0; i < rewardHo.Count; i++)
        {
            // Each row is a list in which element 0 is the reward id and element 2 is the count;
            // element 1 is not read. For example, a row of [1001, x, 5] adds 1001 and 5.
            ArrayList rewardData = rewardHo[i] as ArrayList;
            if (rewardData == null)
                continue;
            long reward = 0;
            DatabaseTools.UpdateData(rewardData[0].ToString(), ref reward);
            RewardList.Add(reward);

            long count = 0;
            DatabaseTools.UpdateData(rewardData[2].ToString(), ref count);
            CountList.Add(count);
        }
    }
}
public class VIPPackageActivityData : ActivityBaseData
{
    public long ActivityID;
    public List<VIPPackageLevelConfig> ConfigList = new List<VIPPackageLevelConfig>();

    public override void Decode(Hashtable source)
    {
        if (source == null)
            return;
        base.Decode(source);
        DatabaseTools.UpdateData(source, "activityId", ref ActivityID);
        // Start and end times are written straight into the inherited time fields after the base
        // decode.
        DatabaseTools.UpdateData(source, "startTime", ref mStartTime);
        DatabaseTools.UpdateData(source, "endTime", ref mEndTime);
        // ConfigList is replaced only when levelConfigs is present as a list; entries that are not
        // Hashtables are skipped, and each remaining entry becomes a fresh config.
        if (source.Contains("levelConfigs"))
        {
            ArrayList levelConfigsHo = source["levelConfigs"] as ArrayList;
            if (levelConfigsHo != null)
            {
                ConfigList.Clear();
                for (int i = 0; i < levelConfigsHo.Count; i++)
                {
                    Hashtable levelConfigData = levelConfigsHo[i] as Hashtable;
                    if (levelConfigData == null)
                        continue;
                    VIPPackageLevelConfig config = new VIPPackageLevelConfig();
                    config.Decode(levelConfigData);
                    ConfigList.Add(config);
                }
            }
        }
    }
}
