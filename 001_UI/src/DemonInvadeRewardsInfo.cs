using System.Collections.Generic;

/// <summary>
/// One alliance score tier of the demon invasion (demon_invade_rewards): the score to reach and
/// the items it gives.
/// </summary>
public class DemonInvadeRewardsInfo : BaseInfo
{
    [Config(Name = "target_score")]
    public long TargetScore;
    [Config(Name = "reward_id_1")]
    public long RewardId_1;
    [Config(Name = "reward_value_1")]
    public long RewardValue_1;
    [Config(Name = "reward_id_2")]
    public long RewardId_2;
    [Config(Name = "reward_value_2")]
    public long RewardValue_2;
    [Config(Name = "reward_id_3")]
    public long RewardId_3;
    [Config(Name = "reward_value_3")]
    public long RewardValue_3;

    /// <summary>
    /// One icon per reward item (its image, name and count); unknown items are left out.
    /// </summary>
    public List<IconData> GetIconData()
    {
        List<IconData> result = new List<IconData>();
        long[,] rewards = { { RewardId_1, RewardValue_1 }, { RewardId_2, RewardValue_2 }, { RewardId_3, RewardValue_3 } };
        for (int i = 0; i < rewards.GetLength(0); i++)
        {
            ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(rewards[i, 0]);
            if (item != null)
            {
                IconData icon = new IconData(item.ImagePath, item.LocName, rewards[i, 1].ToString());
                icon.Data = item.internalId;
                result.Add(icon);
            }
        }
        return result;
    }
}
