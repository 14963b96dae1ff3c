/*
 * Fills the collection popup's labels with the starting score, the first reward's item and amount,
 * and the alliance bonus for the given level; Dispose passes through to the animation so its event
 * handlers are removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class KMKingdomRewardsCollectionMainView : MonoBehaviour
{
    public KMKingdomRewardsCollectionAnimation animation;
    public UILabel scoreLabel;
    public ItemStaticInfoComponent infoComponent;
    public UILabel rewardAmountLabel;
    public UILabel allianceBonusLabel;

    public void SetData(List<Reward.RewardsValuePair> rewards, long curLevel, long startScore)
    {
        scoreLabel.text = string.Format("+{0}", startScore);

        // Only the first reward is shown; a null or empty list leaves the item and amount
        // untouched.
        if (rewards != null && rewards.Count > 0)
        {
            infoComponent.SetData(rewards[0].internalID);
            rewardAmountLabel.text = string.Format("+{0}", rewards[0].value);
        }

        KDActivityAllianceLevelInfo info = ConfigManager.inst.DB_KDActivityAllianceLevel.GetByLevel(curLevel);
        // A level with no config entry leaves the bonus label untouched.
        if (info != null)
        {
            allianceBonusLabel.text = Utils.XLAT("toast_alliance_bonus_rank", 0, info.BonusValue);
        }
    }

    public void Dispose()
    {
        animation.Dispose();
    }
}
