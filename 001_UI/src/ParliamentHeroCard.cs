/*
 * Fills a hero card from either an owned hero's LegendCardData or a bare ParliamentHeroInfo. Both
 * paths go through SetHero for the portrait, tint, frame colour and name, then set the level text
 * and stars. SetFragmentData only turns the fragment counter on, and only the card-data overload
 * hides it, so call it after SetData.
 */
using DB;
using UnityEngine;

/// <summary>
/// A hero's card: portrait, quality frame, name, level and stars of an owned hero; for a hero not
/// owned, the card (greyed when asked) and the fragments held against those that summon it.
/// </summary>
public class ParliamentHeroCard : MonoBehaviour
{
    public UITexture portrait;
    public UISprite frame;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel fragmentLabel;
    public ParliamentHeroStar stars;

    public UILabel LabelName
    {
        get { return nameLabel; }
    }

    public void SetLevelVisible(bool visible)
    {
        levelLabel.gameObject.SetActive(visible);
    }

    public void SetStarVisible(bool visible)
    {
        stars.gameObject.SetActive(visible);
    }

    public void SetData(LegendCardData legendCardData)
    {
        if (legendCardData == null)
            return;
        // An id missing from the table gives null; SetHero then leaves the card as it was, while
        // the star row hides every star.
        ParliamentHeroInfo heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        SetHero(heroInfo, false);
        levelLabel.text = "LV." + legendCardData.Level;
        stars.SetData(heroInfo, legendCardData);
        fragmentLabel.gameObject.SetActive(false);
    }

    public void SetData(ParliamentHeroInfo heroInfo, bool grey)
    {
        SetHero(heroInfo, grey);
        levelLabel.text = string.Empty;
        // With no card data, zero stars are lit, and with showEmpty off the dim ones hide too, so
        // no star shows.
        stars.SetData(heroInfo, null, false);
    }

    public void SetFragmentData(ParliamentHeroInfo heroInfo, long fragments)
    {
        if (heroInfo == null)
            return;
        fragmentLabel.gameObject.SetActive(true);
        // Example: 12 fragments held against 30 needed reads "12/30".
        fragmentLabel.text = fragments + "/" + HeroCardUtils.GetSummonFragmentsCount(heroInfo.internalId);
    }

    void SetHero(ParliamentHeroInfo heroInfo, bool grey)
    {
        if (heroInfo == null)
            return;
        Utils.SetPortrait(portrait, heroInfo.DisplayImagePath);
        // Grey tints the portrait only; the frame keeps the quality colour.
        portrait.color = grey ? Color.gray : Color.white;
        frame.color = heroInfo.QualityColor;
        nameLabel.text = heroInfo.Name;
    }
}
