// HeroCardSuitSubSlot 精灵王英雄卡片子界面


using DB;
using UnityEngine;

/// <summary>
/// Hero card suit sub slot.
/// </summary>
public class HeroCardSuitSubSlot : TemplateBaseUI {

    [SerializeField]
    private UITexture _textureTitle;

    [SerializeField]
    private UILabel _labelHeroName;

    [SerializeField]
    private ParliamentHeroStar _parliamentHeroStar;

    /// <summary>
    /// Filled only by SetData; when it is null, UpdateUI returns before touching the label, star or
    /// title texture, so the slot keeps whatever it showed last.
    /// </summary>
    private ParliamentHeroInfo _heroInfo;

    private long _curLegendId;

    public override void SetData(int index, object data) {
        base.SetData(index, data);

        _heroInfo = data as ParliamentHeroInfo;

        UpdateUI();
    }

    public override void ClearData() {
        base.ClearData();
    }

    /// <summary>
    /// Updates the user interface.
    /// </summary>
    private void UpdateUI() {
        if (_heroInfo == null) {
            return;
        }

        // Looks up the local player's own card record for this hero by player uid and hero
        // internalId; a null result is treated as the player not owning the hero.
        var legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _heroInfo.internalId);
        var assignStr = string.Empty;
        if (legendCardData != null) {
            // Only the assigned case recolours the name (green with a black outline); the other
            // two branches just pick a different status text.
            if (legendCardData.PositionAssigned) {
                assignStr = Utils.XLAT("hero_council_squad_assigned");
                _labelHeroName.color = ColorConstant.Green;
                _labelHeroName.effectStyle = UILabel.Effect.Outline;
                _labelHeroName.effectColor = Color.black;
            } else {
                assignStr = Utils.XLAT("hero_council_squad_no_assign");
            }
        } else {
            assignStr = Utils.XLAT("hero_council_squad_no_own");
        }
        _parliamentHeroStar.SetData(_heroInfo, legendCardData);

        // Each branch above assigns a translated status, so the name normally renders as
        // "Name(status)"; the plain name appears only if the translation comes back empty.
        if (string.IsNullOrEmpty(assignStr)) {
            _labelHeroName.text = _heroInfo.Name;
        } else {
            _labelHeroName.text = string.Format("{0}({1})", _heroInfo.Name, assignStr);
        }
        BuilderFactory.Instance.HandyBuild(_textureTitle, HeroCardUtils.GetHeroTitleImagePath(_heroInfo.internalId), null);
    }

    public void SetData(long curLegendId) {
        _curLegendId = curLegendId;
        // Re-runs the full SetData path with the slot's current index and the hero it already
        // holds, so the whole UI is refreshed from the same data.
        SetData(this.Index, _heroInfo);
    }
}
