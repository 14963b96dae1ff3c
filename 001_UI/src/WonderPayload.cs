using System;
using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The wonder war's score of the player; OnUserScoreReady tells the screens that show it.
/// </summary>
public class WonderPayload
{
    private static WonderPayload _instance;

    public static WonderPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WonderPayload();
            }
            return _instance;
        }
    }

    public event Action OnUserScoreReady;

    /// <summary>The player's score in the kingdom war and the score tiers already claimed.</summary>
    public long UserScore;
    public List<long> ClaimedRewardIds = new List<long>();

    /// <summary>Whether the kingdom war entrance shows its red dot.</summary>
    public bool PushState { get; private set; }

    public void LoadUserScoreRewardInfo()
    {
        RequestManager.inst.SendRequest("wonder:getUserScore", null, (bool ret, object orgData) =>
        {
            if (!ret)
                return;
            Hashtable data = orgData as Hashtable;
            DatabaseTools.UpdateData(data, "user_score", ref UserScore);
            ArrayList claimed = data != null ? data["claimed"] as ArrayList : null;
            if (claimed != null)
            {
                ClaimedRewardIds.Clear();
                foreach (object id in claimed)
                    ClaimedRewardIds.Add(Convert.ToInt64(id));
            }
            if (OnUserScoreReady != null)
                OnUserScoreReady();
        });
    }

    /// <summary>The score tiers reached and not yet claimed.</summary>
    public int RedTipCount
    {
        get
        {
            int count = 0;
            List<AllianceWarScoreRewardInfo> list = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
            if (list == null)
                return 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ScoreReq <= UserScore && !ClaimedRewardIds.Contains(list[i].internalId))
                    count++;
            }
            return count;
        }
    }

    public void SetPushState(bool state)
    {
        PushState = state;
    }
}
