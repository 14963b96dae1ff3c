/*
 * Shows a hero card's level progress from the LegendCardData passed in and offers a level-up. The
 * popup closes once the server accepts the request.
 */
using System.Collections;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// A hero's level-up ("HeroCard/HeroCardLevelUpPopup"): its level, its experience against what
/// the next level takes, and the level-up button ("Legend:upgradeLevel"), on only when the
/// experience is full and the hero is below its top level.
/// </summary>
public class HeroCardLevelUpPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public LegendCardData legendCardData;
    }

    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _level;
    [SerializeField]
    private UILabel _exp;
    [SerializeField]
    private UIProgressBar _expBar;
    [SerializeField]
    private UIButton _levelUpButton;

    private LegendCardData _legendCardData;

    public override void OnShow(UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        // Without card data OnShow returns early and the labels keep their old text.
        _legendCardData = param != null ? param.legendCardData : null;
        if (_legendCardData == null)
            return;
        ParliamentHeroInfo info = _legendCardData.HeroInfo;
        _name.text = info != null ? info.NameWithQualityColor : string.Empty;
        _level.text = _legendCardData.Level + "/" + HeroCardUtils.GetHeroMaxLevel(_legendCardData.LegendId);
        long need = HeroCardUtils.GetRequiredExpToNextLevel(_legendCardData.LegendId, _legendCardData.Level);
        _exp.text = _legendCardData.IsMaxLevel ? Utils.XLAT("id_max_level") : _legendCardData.CurrentLevelXP + "/" + need;
        // The bar is full at top level or when the table gives no requirement. Otherwise 30 of 120
        // experience fills 0.25, and more than enough stays at 1.
        _expBar.value = _legendCardData.IsMaxLevel || need <= 0 ? 1f : Mathf.Clamp01((float)_legendCardData.CurrentLevelXP / need);
        // When need is 0 (hero not in the table), any experience enables the button below top
        // level.
        _levelUpButton.isEnabled = !_legendCardData.IsMaxLevel && _legendCardData.CurrentLevelXP >= need;
    }

    public void OnLevelUpClicked()
    {
        Hashtable postData = new Hashtable();
        postData["legend_id"] = _legendCardData.LegendId;
        MessageHub.inst.GetPortByAction("Legend:upgradeLevel").SendRequest(postData, (ret, data) =>
        {
            // A failed request keeps the popup open, and nothing here refreshes it.
            if (ret)
                UIManager.inst.ClosePopup(this.ID);
        }, true);
    }
}
