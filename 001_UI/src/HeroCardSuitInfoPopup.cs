/*
 * Lists a hero's squad levels. The hero table gives the squad group, and each squad level that has
 * both a hero-count and a star requirement gets a row copied from the template under the table.
 */
using UI;
using UnityEngine;

/// <summary>
/// A hero's squad ("HeroCard/HeroCardSuitInfoPopup"): the squad's name and one line per squad
/// level with its benefits, green for the levels in effect.
/// </summary>
public class HeroCardSuitInfoPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long legendCardInternalId;
    }

    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UITable _table;
    [SerializeField]
    private HeroBookBenefitItem _itemTemplate;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        ParliamentHeroInfo heroInfo = param != null ? ConfigManager.inst.DB_ParliamentHero.Get(param.legendCardInternalId) : null;
        ParliamentSuitGroupInfo suitGroup = heroInfo != null ? ConfigManager.inst.DB_ParliamentSuitGroup.Get(heroInfo.heroSuitGroup) : null;
        // An unknown hero or squad leaves the popup unchanged.
        if (suitGroup == null)
            return;
        _title.text = suitGroup.Name;
        for (int i = 0; i < suitGroup.AllSuitBenefit.Length; i++)
        {
            // Levels with no requirement are skipped; IsBenefitActivated never counts them as in
            // effect.
            if (suitGroup.AllSuitRequirement[i] <= 0 || suitGroup.AllSuitStarRequirement[i] <= 0)
                continue;
            GameObject row = NGUITools.AddChild(_table.gameObject, _itemTemplate.gameObject);
            row.SetActive(true);
            // The row's index is the squad level, so its benefits and its green colour match that
            // level.
            HeroCardUtils.InitSuitBenefitItem(row.GetComponent<HeroBookBenefitItem>(), i, suitGroup, true);
        }
        // Lays out the rows once all of them are added.
        _table.Reposition();
    }
}
