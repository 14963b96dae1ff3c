using DB;
using UnityEngine;

/// <summary>
/// A hero's small frame in a list: portrait and, when asked, level; its frame takes the quality
/// colour, or grey for a hero to show as unavailable.
/// </summary>
public class ParliamentHeroItem : MonoBehaviour
{
    public UITexture portrait;
    public UISprite frame;
    public UILabel levelLabel;

    public void SetData(LegendCardData legendCardData, bool showLevel)
    {
        if (legendCardData == null)
            return;
        ParliamentHeroInfo heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        if (heroInfo != null)
            Utils.SetPortrait(portrait, heroInfo.DisplayImagePath);
        levelLabel.gameObject.SetActive(showLevel);
        levelLabel.text = "LV." + legendCardData.Level;
    }

    public void SetGrey(int quality, bool grey)
    {
        frame.color = grey ? Color.gray : EquipmentManager.Instance.GetColorWithQuality(quality);
        portrait.color = grey ? Color.gray : Color.white;
    }
}
