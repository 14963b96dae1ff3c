using DB;
using UnityEngine;

/// <summary>
/// One parliament position in the title list: the title, the hero holding it (or empty), and the
/// red points for a better hero to appoint, an artifact to equip or level up, and a level or star up.
/// </summary>
public class HeroParliamentTitleItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _titleTexture;
    [SerializeField]
    private UILabel _titleName;
    [SerializeField]
    private UILabel _heroName;
    [SerializeField]
    private GameObject _assignRedPoint;
    [SerializeField]
    private GameObject _artifactRedPoint;
    [SerializeField]
    private GameObject _levelUpRedPoint;

    private HeroParliamentTitleItemData _data;

    public LegendCardData legendCardData { get; private set; }

    public void FeedData(HeroParliamentTitleItemData data)
    {
        _data = data;
        _titleName.text = data.parliamentInfo.Name;
        BuilderFactory.Instance.HandyBuild(_titleTexture, data.parliamentInfo.TitleImagePath, null);
    }

    public int GetTitlePosition()
    {
        return _data.parliamentInfo.GetPosition();
    }

    public void UpdateAssignedData(LegendCardData card)
    {
        legendCardData = card;
        ParliamentHeroInfo info = card != null ? card.HeroInfo : null;
        _heroName.text = info != null ? info.NameWithQualityColor : Utils.XLAT("hero_council_empty_position");
    }

    public void UpdateAssignedRedPoint()
    {
        NGUITools.SetActive(_assignRedPoint, false);
    }

    /// <summary>
    /// Shows the appoint red point when the card is a hero of this position that is not appointed
    /// and the position is empty or held by a hero of a lower score; tells whether it did.
    /// </summary>
    public bool UpdateAssignedRedPoint(LegendCardData card)
    {
        bool better = card.OriginPosition == GetTitlePosition() && !card.PositionAssigned
            && (legendCardData == null || card.ShowScore > legendCardData.ShowScore);
        if (better)
            NGUITools.SetActive(_assignRedPoint, true);
        return better;
    }

    public void UpdateEuipedArtRedPoint()
    {
        bool show = legendCardData != null && (HeroArtifactManager.Instance.HaveArtifactCanEquip(legendCardData) | HeroArtifactManager.Instance.HaveArtifactCanLevelUp(legendCardData.ArtifactInfo));
        NGUITools.SetActive(_artifactRedPoint, show);
    }

    public void UpdateLvlUpRedPoint()
    {
        NGUITools.SetActive(_levelUpRedPoint, legendCardData != null && HeroCardUtils.CanLevelOrStarLevelUp(legendCardData.LegendId));
    }
}
