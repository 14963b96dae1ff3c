// 英雄手册碎片详情展示界面


using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// Hero inventory fragment detail popup.
/// </summary>
public class HeroInventoryFragmentDetailPopup : HeroInventoryDetailPopup {

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
    }

    /// <summary>
    /// Shows only the configured maximum score, with no player card lookup; the base class's
    /// card-change handler still calls this override.
    /// </summary>
    protected override void UpdateScore() {
        var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo != null) {
            _labelHeroScore.text = Utils.XLAT("hero_hero_high_score", "0", parliamentHeroInfo.MaxShowScore);
        }
    }
}
