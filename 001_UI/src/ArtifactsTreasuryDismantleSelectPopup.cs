/*
 * Popup where the player chooses how many copies of one artifact to dismantle. The slider runs
 * from 0 to the Parameter's MaxCount and starts at its Count. On each slider change the sand and
 * water labels are recomputed for the chosen count. Confirm looks up the open dismantle dialog,
 * sends it the item ID and the final count through OnItemSelected, then closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class ArtifactsTreasuryDismantleSelectPopup : Popup
{
    [SerializeField] private UITexture _texIcon;
    [SerializeField] private UITexture _texFrame;
    [SerializeField] private UILabel _labelName;
    [SerializeField] private UILabel _labelDesc;
    [SerializeField] private UILabel _labelSand;
    [SerializeField] private UILabel _labelWater;
    [SerializeField] private MultiinputSlider _slider;

    private Parameter _param;
    private long _currentValue;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // orgParam must be a Parameter; the item ID and the counts set by the dialog's
        // OnPickComponentSelected come from it.
        _param = orgParam as Parameter;
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_param.ItemID);
        BuilderFactory.Instance.HandyBuild(_texIcon, info.ImagePath, null);
        BuilderFactory.Instance.HandyBuild(_texFrame, info.QualityImagePath, null);
        _labelName.text = info.LocName;
        _labelDesc.text = info.LocDescription;
        _slider.SetValueRange(0, _param.MaxCount);
        _slider.CurrentValue = _param.Count;
        // The handler is attached after the starting value is set. _currentValue and the labels are
        // filled from the starting value here, then on every slider change.
        _slider.OnValueChanged = OnSliderValueChanged;
        OnSliderValueChanged(_slider.CurrentValue);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    /// <summary>
    /// Count is the amount already selected in the dialog and MaxCount is the number of unequipped
    /// copies.
    /// </summary>
    public class Parameter : Popup.PopupParameter
    {
        public long ItemID;
        public long Count;
        public long MaxCount;
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnButtonConfirm()
    {
        ArtifactsTreasuryDismantleDialog dlg = UIManager.inst.GetDlg<ArtifactsTreasuryDismantleDialog>("AvalonArtifact/ArtifactsTreasuryDismantleDialog");
        // Sends the last value stored by OnSliderValueChanged; 0 removes the item from the
        // dialog's selection.
        dlg.OnItemSelected(_param.ItemID, _currentValue);
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// Stores the value for OnButtonConfirm and shows this artifact's yield: with val 4 and a sand
    /// amount of 5 the sand label reads 20. Other materials are ignored.
    /// </summary>
    private void OnSliderValueChanged(long val)
    {
        _currentValue = val;

        long sand = 0;
        long water = 0;

        AvalonArtifactInfo info = ConfigManager.inst.DB_AvalonArtifact.GetInfoByItemID(_param.ItemID);
        ItemStaticInfo sandInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_sand");
        ItemStaticInfo waterInfo = ConfigManager.inst.DB_Items.GetItem("item_holy_water");
        List<Materials.MaterialElement> consumeMaterials = info.ConsumeMaterials.GetMaterials();
        for (int i = 0; i < consumeMaterials.Count; ++i)
        {
            Materials.MaterialElement element = consumeMaterials[i];
            if (element.internalID == sandInfo.internalId)
            {
                sand += _currentValue * element.amount;
            }
            else if (element.internalID == waterInfo.internalId)
            {
                water += _currentValue * element.amount;
            }
        }

        _labelSand.text = sand.ToString();
        _labelWater.text = water.ToString();
    }
}
