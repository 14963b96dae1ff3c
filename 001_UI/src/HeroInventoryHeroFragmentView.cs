// 精灵王英雄碎片手册 显示界面

using System.Collections.Generic;

using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// Hero inventory hero fragment view.
/// </summary>
public class HeroInventoryHeroFragmentView : HeroInventoryHeroView {

    [SerializeField]
    private UIProgressBar _fragmentProgressBar;

    [SerializeField]
    private UILabel _fragmentProgressText;

    /// <summary>
    /// Show this instance.
    /// </summary>
    public override void Show(long legendId) {
        base.Show(legendId);

        // Text reads "current/needed"; for example, 30 of 60 fragments gives a bar value of 0.5.
        var curFragment = HeroCardUtils.GetCurrentFragments(_legendId);
        var summonFragmentCount = HeroCardUtils.GetSummonFragmentsCount(_legendId);
        _fragmentProgressText.text = string.Format("{0}/{1}", curFragment, summonFragmentCount);
        // Guards the division, since a float divided by zero would give Infinity or NaN instead of
        // a valid bar value.
        if (summonFragmentCount != 0) {
            _fragmentProgressBar.value = (float)curFragment / summonFragmentCount;
        } else {
            _fragmentProgressBar.value = 0;
        }

    }

    /// <summary>
    /// Updates the hero base info.
    /// </summary>
    protected override void UpdateHeroBaseInfo() {
        var level = new Dictionary<string, string>();
        // Placeholders give a level range from 1 to the hero's maximum level.
        level.Add("0", "1");
        level.Add("1", HeroCardUtils.GetHeroMaxLevel(_legendId).ToString());
        _heroLevel.text = I2.Loc.ScriptLocalization.GetWithPara("hero_xp_level_num", level);

        // 基础增益
        var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo != null) {
            // A single base benefit item at its level 1 value; its separator line is hidden
            // because nothing follows it.
            HeroBookBenefitItem item = CreateBenefitItem(_heroBaseBenefitTable.transform, string.Empty,
                parliamentHeroInfo.levelBenefit, parliamentHeroInfo.GetLevelBenefitByLevel(1));
            item.SetLineEnabled(false);

            _heroBaseBenefitTable.Reposition();
        }

        // The get-more button is shown only when the hero config exists and its flag allows it.
        NGUITools.SetActive(_fragmentGetButton.gameObject, parliamentHeroInfo != null && parliamentHeroInfo.ShowDebirsSource);
    }

    /// <summary>
    /// Updates the hero star info.
    /// </summary>
    protected override void UpdateHeroStarInfo() {
        // 刷新星星
        var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo != null) {
            // Passing null card data shows the configured stars rather than the player's progress.
            _parliamentHeroStar.SetData(parliamentHeroInfo, null);

            HeroBookBenefitItem item = null;

            long curStar = HeroCardUtils.GetCurrentStars(_legendId);
            for (int i = 0; i < parliamentHeroInfo.AllStarBenefit.Length; i++) {
                var level = new Dictionary<string, string>();
                level.Add("0", parliamentHeroInfo.AllStarRequirement[i].ToString());
                // Tiers with a zero benefit are skipped. Each remaining tier is coloured active
                // when current stars meet its requirement: with 3 stars and requirements 1, 3 and
                // 5, the first two are active.
                if (parliamentHeroInfo.AllStarBenefit[i] != 0) {
                    string strStarName = ScriptLocalization.GetWithPara("hero_star_level_num", level);
                    item = CreateBenefitItem(_heroStarBenefitTable.transform, strStarName, parliamentHeroInfo.AllStarBenefit[i], parliamentHeroInfo.AllStarBenefitValue[i]);
                    if (curStar >= parliamentHeroInfo.AllStarRequirement[i]) {
                        item.SetTextColor(_benefitActiveColor);
                    } else {
                        item.SetTextColor(_normalColor);
                    }
                }
            }

            _heroStarBenefitTable.Reposition();

            // Hides the separator on the last item created.
            if (item != null) {
                item.SetLineEnabled(false);
            }
        }
    }

    public void OnGetClick() {
        // Opens the popup with no parameter, so its legendId is not set; its two slots act on
        // their index alone.
        UIManager.inst.OpenPopup("HeroCard/HeroFragmentGetMorePopup", null);
    }
}
