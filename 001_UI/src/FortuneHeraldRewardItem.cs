/*
 * Fills one reward cell with the item icon, a background sprite chosen by quality and a
 * remaining-of-total label. The glow effect shows for every quality except bronze, and the tag
 * shows only for the big reward. Any quality other than bronze, sliver or bigReward leaves the
 * sprite name empty.
 */
using UnityEngine;

public class FortuneHeraldRewardItem : MonoBehaviour
{
    public ItemStaticInfoComponent itemComponent;
    public UISprite bgSprite;
    public UILabel remainLabel;
    public GameObject effectObj;
    public GameObject tagObj;

    public void SetData(long itemId, long itemValue, long itemNum, string quality,long remain)
    {
        itemComponent.SetData(itemId, itemValue);
        bgSprite.spriteName = GetSpriteNameByQuality(quality);
        remainLabel.text = string.Format(Utils.XLAT("event_herald_fortune_reward_remain_2"), remain, itemNum);
        NGUITools.SetActive(effectObj, quality != FortuneHeraldManager.QualityType.bronze);
        NGUITools.SetActive(tagObj, quality == FortuneHeraldManager.QualityType.bigReward);
    }

    private string GetSpriteNameByQuality(string quality)
    {
        string spriteName = string.Empty;

        switch (quality)
        {
            case FortuneHeraldManager.QualityType.bronze:
                spriteName = "bg_quality_copper";
                break;
            case FortuneHeraldManager.QualityType.sliver:
                spriteName = "bg_quality_silver";
                break;
            case FortuneHeraldManager.QualityType.bigReward:
                spriteName = "bg_quality_gold";
                break;
        }

        return spriteName;
    }
}
