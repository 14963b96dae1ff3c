/*
 * OnShow uses the stack's first gem for the icon, frame, name and purity. It sets the slider from
 * 0 to the stack's summed count and starts it at the given count. Slider changes update
 * _currentValue and the purity label. Confirm passes the stack and the count back, then closes.
 * OnHide detaches the slider handler.
 */
using UnityEngine;
using UI;

/// <summary>
/// Slider popup for how many of one gem stack to smelt: from 0 to the stack's total, starting at
/// what is already chosen; confirm hands the stack and the count back through onItemUse.
/// </summary>
public class DragonEmblemSmeltPickPopup : Popup
{
    public UITexture iconTexture;
    public UITexture frameTexture;
    public UILabel nameLabel;
    public UILabel purityLabel;
    public MultiinputSlider slider;

    private Parameter _param;
    private long _currentValue;

    public class Parameter : Popup.PopupParameter
    {
        public OverlapGemData overlapGemData;
        public long count;
        public System.Action<object, int> onItemUse;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        _param = orgParam as Parameter;

        // The first gem stands for the whole stack: its config row supplies the icon, quality
        // frame and item name.
        DB.GemData gemData = _param.overlapGemData.gemDataList[0];
        ConfigEquipmentGemInfo configGem = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(configGem.itemID);
        BuilderFactory.Instance.HandyBuild(iconTexture, configGem.IconPath, null, true, true, string.Empty);
        BuilderFactory.Instance.HandyBuild(frameTexture, Utils.GetQualityImagePath((int)configGem.quality), null, true, true, string.Empty);
        nameLabel.text = itemInfo != null ? itemInfo.LocName : string.Empty;

        long total = 0;
        // The maximum is the sum of countList; for example, counts [3, 2] allow up to 5.
        for (int i = 0; i < _param.overlapGemData.countList.Count; i++)
        {
            total += _param.overlapGemData.countList[i];
        }
        // This is set before the slider, so confirming without moving the slider returns the count
        // passed in.
        _currentValue = _param.count;
        slider.SetValueRange(0, total);
        slider.CurrentValue = _param.count;
        slider.OnValueChanged = OnSliderValueChanged;
        UpdatePurity();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Detaching the handler keeps slider changes made while the popup is hidden from touching
        // this popup's state.
        slider.OnValueChanged = null;
    }

    public void OnSliderValueChanged(long value)
    {
        _currentValue = value;
        UpdatePurity();
    }

    /// <summary>The purity the chosen count yields: each gem its own purity plus the row's expContain.</summary>
    private void UpdatePurity()
    {
        DB.GemData gemData = _param.overlapGemData.gemDataList[0];
        ConfigEquipmentGemInfo configGem = ConfigManager.inst.DB_EquipmentGem.GetData(gemData.ConfigId);
        // Example: a gem with Exp 10 and expContain 20, with 3 chosen, shows (10 + 20) × 3 = 90.
        purityLabel.text = ((gemData.Exp + configGem.expContain) * _currentValue).ToString();
    }

    public void OnConfirmPressed()
    {
        if (_param.onItemUse != null)
            _param.onItemUse(_param.overlapGemData, (int)_currentValue);
        UIManager.inst.ClosePopup(ID);
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
