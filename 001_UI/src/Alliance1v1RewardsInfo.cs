/*
 * Config row for one 1v1 alliance reward band, with a round, a rank range, a score requirement,
 * and three alliance and three individual reward slots stored as id and count fields. The
 * Get*Reward methods pick one slot by the string index "1" to "3". GetAllianceRewards and
 * GetIndividualRewards fold all three slots into an id-to-count dictionary through AddReward. The
 * three Reward fields are filled by a custom parse, and no method here reads them.
 */
using System.Collections.Generic;

public class Alliance1v1RewardsInfo{
    public long Internal_ID;
    [Config(Name="id")] public string id;
    [Config(Name="round")] public int round;
    [Config(Name="rank_min")] public int rank_min;
    [Config(Name="rank_max")] public int rank_max;
    [Config(Name="fund")] public int fund;
    [Config(Name="honor")] public int honor;
    [Config(Name = "score_req")] public long score_req;
    [Config(Name = "alliance_reward_id_1")] public long allianc_reward_id_1;
    [Config(Name = "alliance_reward_value_1")] public int allianc_reward_value_1;
    [Config(Name = "alliance_reward_id_2")] public long allianc_reward_id_2;
    [Config(Name = "alliance_reward_value_2")] public int allianc_reward_value_2;
    [Config(Name = "alliance_reward_id_3")] public long allianc_reward_id_3;
    [Config(Name = "alliance_reward_value_3")] public int allianc_reward_value_3;
    [Config(Name = "individual_reward_id_1")] public long individual_reward_id_1;
    [Config(Name = "individual_reward_value_1")] public int individual_reward_value_1;
    [Config(Name = "individual_reward_id_2")] public long individual_reward_id_2;
    [Config(Name = "individual_reward_value_2")] public int individual_reward_value_2;
    [Config(Name = "individual_reward_id_3")] public long individual_reward_id_3;
    [Config(Name = "individual_reward_value_3")] public int individual_reward_value_3;
	[Config(Name = "AllianceRewards", CustomParse = true, CustomType = typeof(Reward))] public Reward allianceRewards;
	[Config(Name = "IndividualRewards", CustomParse = true, CustomType = typeof(Reward))] public Reward individualRewards;
	[Config(Name ="Rewards",CustomParse = true,CustomType=typeof(Reward))] public Reward decorationRewards;

    /// <summary>
    /// Only the exact strings "1", "2" and "3" select a slot. Any other index, null included, falls
    /// to default and returns 0.
    /// </summary>
    public long GetAllianceRewardId(string index) {
        long id = 0;
        switch (index) {
            case "1":
                id = this.allianc_reward_id_1;
                break;
            case "2":
                id = this.allianc_reward_id_2;
                break;
            case "3":
                id = this.allianc_reward_id_3;
                break;
            default:
                break;
        }
        return id;
    }

    /// <summary>
    /// Reads the count that goes with GetAllianceRewardId's slot, under the same index rules, so an
    /// unknown index returns 0.
    /// </summary>
    public int GetAllianceRewardCount(string index) {
        int count = 0;
        switch (index) {
            case "1":
                count = this.allianc_reward_value_1;
                break;
            case "2":
                count = this.allianc_reward_value_2;
                break;
            case "3":
                count = this.allianc_reward_value_3;
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// Uses the same slot selection as GetAllianceRewardId, but over the individual reward ids; an
    /// unknown index returns 0.
    /// </summary>
    public long GetIndividualRewardId(string index) {
        long id = 0;
        switch (index) {
            case "1":
                id = this.individual_reward_id_1;
                break;
            case "2":
                id = this.individual_reward_id_2;
                break;
            case "3":
                id = this.individual_reward_id_3;
                break;
            default:
                break;
        }
        return id;
    }

    /// <summary>
    /// Individual counterpart of GetAllianceRewardCount; it returns 0 for any index other than "1"
    /// to "3".
    /// </summary>
    public int GetIndividualRewardCount(string index) {
        int count = 0;
        switch (index) {
            case "1":
                count = this.individual_reward_value_1;
                break;
            case "2":
                count = this.individual_reward_value_2;
                break;
            case "3":
                count = this.individual_reward_value_3;
                break;
            default:
                break;
        }
        return count;
    }

    /// <summary>
    /// Slots that hold the same id are merged and their values summed; two empty slots
    /// that are both 0 count as the same id.
    /// </summary>
    public Dictionary<long, int> GetAllianceRewards() {
        Dictionary<long, int> rewards = new Dictionary<long, int>();
        AddReward(rewards, allianc_reward_id_1, allianc_reward_value_1);
        AddReward(rewards, allianc_reward_id_2, allianc_reward_value_2);
        AddReward(rewards, allianc_reward_id_3, allianc_reward_value_3);
        return rewards;
    }

    /// <summary>
    /// Folds the three individual slots the same way GetAllianceRewards does. For example, ids 101,
    /// 101 and 0 with values 5, 3 and 0 give {101: 8, 0: 0}. Each call builds a new dictionary.
    /// </summary>
    public Dictionary<long, int> GetIndividualRewards() {
        Dictionary<long, int> rewards = new Dictionary<long, int>();
        AddReward(rewards, individual_reward_id_1, individual_reward_value_1);
        AddReward(rewards, individual_reward_id_2, individual_reward_value_2);
        AddReward(rewards, individual_reward_id_3, individual_reward_value_3);
        return rewards;
    }

    private static void AddReward(Dictionary<long, int> rewards, long id, int value) {
        int existing;
        // When id is not present yet, TryGetValue leaves existing at 0, so the first slot for an
        // id stores its own value and later slots add to it. A value of zero still creates the
        // key.
        rewards.TryGetValue(id, out existing);
        rewards[id] = existing + value;
    }
}
