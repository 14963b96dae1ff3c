// 精灵王英雄 手册 英雄详细信息界面


using DB;
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
/// 精灵王英雄 手册 英雄详细信息显示弹窗.
/// </summary>
public class HeroInventoryDetailPopup : Popup {

    public class Parameter : PopupParameter {
        public long legendId;
    }

    [SerializeField]
    private UIButtonBar _buttonBar;

    [SerializeField]
    private HeroInventoryHeroView _heroView;

    [SerializeField]
    private HeroInventoryArtifactView _artifactView;

    [SerializeField]
    private UITexture _textureHero;

    [SerializeField]
    private UITexture _textureTitle;

    [SerializeField]
    private UILabel _labelHeroName;

    [SerializeField]
    private UILabel _labelHeroTitle;

    [SerializeField]
    protected UILabel _labelHeroScore;

    [SerializeField]
    protected UISprite _spriteFrame;

    /// <summary>
    /// Remembered tab index; it starts at 0, the hero view, and is restored on the next OnShow.
    /// </summary>
    private int _curIndex;
    protected long _legendId;

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);

        var param = orgParam as Parameter;
        if (param != null) {
            _legendId = param.legendId;
        }

        // Handlers are attached before SelectedIndex is assigned below, so if the bar reports that
        // selection through OnSelectedHandler, the remembered tab is shown.
        AddEventHandler();

        UpdateMainUI();

        _buttonBar.SelectedIndex = _curIndex;
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);

        // Pairs with the subscription made in OnShow, so a hidden popup no longer reacts to card
        // data changes.
        RemoveEventHandler();

        _heroView.Hide();
        _artifactView.Hide();
    }

    public void OnCloseClick() {
        UIManager.inst.ClosePopup(ID);
    }

    private void AddEventHandler() {
        _buttonBar.OnSelectedHandler = OnTabClick;
        DBManager.inst.DB_LegendCard.onDataChanged += OnLegendCardDataChanged;
    }

    private void RemoveEventHandler() {
        _buttonBar.OnSelectedHandler = null;
        DBManager.inst.DB_LegendCard.onDataChanged -= OnLegendCardDataChanged;
    }

    /// <summary>
    /// Any card change refreshes the score, whichever hero the change concerns.
    /// </summary>
    private void OnLegendCardDataChanged(DB.LegendCardData data) {
        UpdateScore();
    }

    private void OnTabClick(int index) {
        UpdateUI(index);
    }

    private void UpdateMainUI() {
        var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        _labelHeroTitle.text = HeroCardUtils.GetHeroTitle(_legendId);
        if (parliamentHeroInfo != null) {
            _labelHeroName.text = parliamentHeroInfo.NameWithQualityColor;
            _spriteFrame.color = parliamentHeroInfo.QualityColor;
            Utils.SetPortrait(_textureHero, parliamentHeroInfo.DisplayImagePath);
        }
        BuilderFactory.Instance.HandyBuild(_textureTitle, HeroCardUtils.GetHeroTitleImagePath(_legendId), null);

        UpdateScore();
    }

    /// <summary>
    /// Updates the score.
    /// </summary>
    protected virtual void UpdateScore() {
        // Stays 0 when the player has no card record for this hero, so the label shows 0 against
        // the hero's maximum.
        var tempShowScore = 0L;
        var legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, _legendId);
        if (legendCardData != null) {
            tempShowScore = legendCardData.ShowScore;
        }

        var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
        if (parliamentHeroInfo != null) {
            // Placeholder "0" takes the player's current score and "1" takes the configured
            // maximum.
            _labelHeroScore.text = Utils.XLAT("hero_council_score", "0", tempShowScore, "1", parliamentHeroInfo.MaxShowScore);
        }
    }

    /// <summary>
    /// Updates the user interface.
    /// </summary>
    /// <param name="index">Index.</param>
    private void UpdateUI(int index) {
        _curIndex = index;

        // Both views are hidden first, so exactly one is visible after the switch.
        _heroView.Hide();
        _artifactView.Hide();

        if (index == 0) {
            _heroView.Show(_legendId);
            // Re-running UpdateMainUI restores the default portrait that an artifact click may
            // have replaced.
            UpdateMainUI();
        } else {
            _artifactView.Show(_legendId, OnArtifactClick);

        }
    }

    /// <summary>
    /// Replaces the portrait with the hero's art for the clicked artifact's quality; data that is
    /// not an artifact is ignored.
    /// </summary>
    private void OnArtifactClick(int index, object data) {
        var temp = data as ParliamentHeroArtifactInfo;
        if (temp != null) {
            D.Trace("OnArtifactClick " + temp.internalId);
            var parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
            if (parliamentHeroInfo != null) {
                Utils.SetPortrait(_textureHero, parliamentHeroInfo.GetSpineAnimationImagePathByQuality(temp.quality));
            }
        }
    }
}
