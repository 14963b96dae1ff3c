// 精灵王英雄  武器显示内部子slot

using System;

using UnityEngine;

/// <summary>
/// 精灵王英雄  武器显示内部子slot.
/// </summary>
public class HeroInventoryArtifactSubSlot : TemplateBaseUI {

    [SerializeField]
    private UITexture _textureIcon;

    [SerializeField]
    private UITexture _textureFrameIcon;

    [SerializeField]
    private UITexture _textureSubIcon;

    [SerializeField]
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelDescription;

    [SerializeField]
    private GameObject _objPicked;

    private ParliamentHeroArtifactInfo _heroArtifactInfo;

    /// <summary>
    /// Set by SetLateClick and consumed once in LateUpdate.
    /// </summary>
    private bool _lateClickFlag;

    public Action<int, object > OnArtifactClick;

    public override void SetData(int index, object data) {
        base.SetData(index, data);

        _heroArtifactInfo = data as ParliamentHeroArtifactInfo;
        // Resets the highlight, so a reused slot never shows a stale pick after it receives new
        // data.
        SetPickStatus(false);
        UpdateUI();
    }

    public override void ClearData() {
        base.ClearData();
    }

    /// <summary>
    /// The callback runs before the pick is set, because the parent row's handler clears every
    /// pick; reversing the order would un-highlight this slot.
    /// </summary>
    public override void OnClick() {
        if (OnArtifactClick != null) {
            OnArtifactClick(this.Index, _heroArtifactInfo);
        }
        SetPickStatus(true);
    }

    public void SetPickStatus(bool picked) {
        _objPicked.SetActive(picked);
    }

    /// <summary>
    /// 在下一帧模拟一次点击
    /// </summary>
    public void SetLateClick() {
        // Defers the click to LateUpdate instead of clicking now, so the click happens after
        // HeroInventoryArtifactView has finished building and wiring all of its rows.
        _lateClickFlag = true;
    }

    private void LateUpdate() {
        if (_lateClickFlag) {
            // The flag is cleared before OnClick, so one request produces exactly one click.
            _lateClickFlag = false;
            OnClick();
        }
    }

    /// <summary>
    /// Updates the user interface.
    /// </summary>
    private void UpdateUI() {
        if (_heroArtifactInfo != null) {
            // If the item config is missing, the icon, frame, name and description keep their
            // previous values, while the subscript image is still built.
            ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_heroArtifactInfo.itemInternalId);
            if (itemStaticInfo != null) {
                BuilderFactory.Instance.HandyBuild(_textureIcon, itemStaticInfo.ImagePath, null);
                BuilderFactory.Instance.HandyBuild(_textureFrameIcon, itemStaticInfo.QualityImagePath, null);
                this._labelName.text = itemStaticInfo.LocName;
                this._labelName.color = EquipmentManager.Instance.GetColorWithQuality(itemStaticInfo.Quality);
                this._labelDescription.text = itemStaticInfo.LocDescription;
            }           
            BuilderFactory.Instance.HandyBuild(_textureSubIcon, _heroArtifactInfo.SubscriptImage, null);
        }
    }
}
