using System.Collections.Generic;

/// <summary>
/// The alliance's contest rewards as the server gives them: the alliance's rank, each reward item
/// (with the member it is given to, uid 0 for none), each member's score by uid, and the members
/// who have left.
/// </summary>
public class AllianceRewardData
{
    public class RewardItem
    {
        public int index;
        public int item_id;
        public long uid;
    }

    public long rank;
    public List<RewardItem> reward_list;
    public Dictionary<string, string> member_scores;
    public List<string> leave_users;
}
