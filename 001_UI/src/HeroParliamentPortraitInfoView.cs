/*
 * Shows the selected card's score against its configured maximum, the hero name in its quality
 * color, and the title image and name of the parliament position named in the hero's config. A
 * null card hides the panel, and OnOpen and OnClose only forward to the base view.
 */
using DB;
using UnityEngine;

public class HeroParliamentPortraitInfoView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField]
    private UILabel m_scoreLbl;
    [SerializeField]
    private UILabel m_heroNameLbl;
    [SerializeField]
    private UITexture m_titleTex;
    [SerializeField]
    private UILabel m_titleNameLbl;

    private LegendCardData m_legendCardData;
    private ParliamentHeroInfo m_heroInfo;

    public override void OnOpen()
    {
        base.OnOpen();
    }


    public override void OnClose()
    {
        base.OnClose();
    }

    public void SetData(LegendCardData legendCardData)
    {
        if (legendCardData == null)
        {
            NGUITools.SetActive(this.gameObject, false);
            return;
        }
        m_legendCardData = legendCardData;
        m_heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        // The title comes from the position in the hero config, looked up through
        // parliamentPosition.
        ParliamentInfo parliamentInfo = ConfigManager.inst.DB_Parliament.Get(m_heroInfo.parliamentPosition);

        NGUITools.SetActive(this.gameObject, true);

        long calculatedScore = legendCardData.ShowScore;
        long showmaxscore = m_heroInfo.MaxShowScore;

        // Keys 0 and 1 fill the label with the card's ShowScore and the config's MaxShowScore.
        m_scoreLbl.text = Utils.XLAT("hero_council_score", 0, calculatedScore, 1, showmaxscore);
        m_heroNameLbl.text = m_heroInfo.Name;
        m_heroNameLbl.color = m_heroInfo.QualityColor;

        BuilderFactory.Instance.HandyBuild(m_titleTex, parliamentInfo.TitleImagePath, null, true, false, string.Empty);
        m_titleNameLbl.text = parliamentInfo.Name;
    }

    private long getMaxScoreByStarLvl()
    {
        if (m_heroInfo == null)
        {
            return 0;
        }

        long readStarLvl = m_legendCardData.Star;

        return m_heroInfo.AllShowScoreValue[readStarLvl - 1];
    }
}
