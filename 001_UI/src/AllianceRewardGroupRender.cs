/*
 * Shows one rank band of a contest's rules: FeedData keeps the data and fills each label, and
 * RewardsText turns each of the three reward dictionaries into one line per item.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A rank band of the reward rules: its ranks, fund and honor, and the items of each reward list
/// (name x count).
/// </summary>
public class AllianceRewardGroupRender : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel fundLabel;
    public UILabel honorLabel;
    public UILabel allianceRewardsLabel;
    public UILabel individualRewardsLabel;
    public UILabel decorationRewardsLabel;

    public AllianceRewardGroupData Data { get; private set; }

    public void FeedData(AllianceRewardGroupData data)
    {
        Data = data;
        // A band of a single rank shows one number: 3 and 3 give "3", while 4 and 10 give "4-10".
        rankLabel.text = data.rankMin == data.rankMax ? data.rankMax.ToString() : data.rankMin + "-" + data.rankMax;
        fundLabel.text = data.fund.ToString();
        honorLabel.text = data.honor.ToString();
        allianceRewardsLabel.text = RewardsText(data.allianceRewards);
        individualRewardsLabel.text = RewardsText(data.individualRewards);
        decorationRewardsLabel.text = RewardsText(data.decorationRewards);
    }

    /// <summary>
    /// Only drops the data reference; the labels keep their last text.
    /// </summary>
    public void ClearData()
    {
        Data = null;
    }

    private static string RewardsText(Dictionary<ItemStaticInfo, int> rewards)
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<ItemStaticInfo, int> reward in rewards)
        {
            // The newline goes before every entry but the first, so there is no trailing line and
            // an empty dictionary gives an empty string.
            if (text.Length > 0)
                text.Append('\n');
            // An item whose LocName is "Wood" with a count of 5 reads "Wood x5".
            text.Append(reward.Key.LocName).Append(" x").Append(reward.Value);
        }
        return text.ToString();
    }
}
