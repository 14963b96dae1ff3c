/*
 * Popup that confirms a polish result: it shows the equipment from the Hero bag config, the signed
 * power change, one row per changed property, and an extra tip for the advanced polish type.
 * Everything is read from the Parameter passed to OnOpen, and the property rows are built from a
 * hidden template. On close, the generated rows are cleared before the caller's closeHandler runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DB;
using UI;
using I2.Loc;

public class EquipmentPolishComfirmPopup : Popup
{
	public UITexture _equipmentImage;
	public UITexture _equipmentFrame;
	public UISprite _powerImage;
	public UILabel _equipmentName;
	public UILabel _power;
	public UIGrid _grid;
	public UILabel _advTip;

	public GameObject _template;

	private TemplateAutoGenerator _generator;

	private EquipmentPolishComfirmPopup.Parameter _parameter;

	public class Parameter : Popup.PopupParameter
	{
		public long equipmentID;
		public long power;
		public List<PolishResultProgressRenderData> propertyDatas;
		public EquipmentPolishMainDlg.PolishType polishType;
        /// <summary>
        /// Optional; invoked after the popup has closed and its rows have been cleared.
        /// </summary>
        public Action closeHandler;
    }

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// Later reads of _parameter require the opener to pass this Parameter type; with any other
		// type the cast gives null.
		_parameter = orgParam as Parameter;
		// The template only serves as the source for generated rows, so it is hidden itself.
		_template.SetActive (false);
		UpdateUI ();
	}

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        Dispose();
        if (_parameter.closeHandler!=null)
        {
            _parameter.closeHandler();
        }
    }

    private void Dispose()
	{
		if(_generator != null)
		{
			_generator.Clear ();
		}
	}
    
	private void UpdateUI()
	{
		UpdateEquipmentInfo ();
		UpdatePropertyInfo ();
		
		if (_parameter.polishType == EquipmentPolishMainDlg.PolishType.Advanced) {
			_advTip.gameObject.SetActive (true);
			_advTip.text = Utils.XLAT ("enchantment_advanced_prop");
		} else {
			_advTip.gameObject.SetActive (false);
		}
	}

	private void UpdateEquipmentInfo()
	{
		var equipmentInfo = ConfigManager.inst.GetEquipmentMain (BagType.Hero).GetData(_parameter.equipmentID);
		if(equipmentInfo != null)
		{
			_equipmentName.text = equipmentInfo.LocName;
			Utils.SetItemNormalName(_equipmentName,equipmentInfo.quality);
			BuilderFactory.Instance.HandyBuild (_equipmentImage, equipmentInfo.ImagePath, null);
			BuilderFactory.Instance.HandyBuild (_equipmentFrame, equipmentInfo.QualityImagePath, null);
		}		
		
		var dic = new Dictionary<string,string>();
		// Positive power uses the green increase text. Zero or negative uses the red decrease text
		// with the absolute value, so -120 is shown as a decrease of 120 and 0 as a decrease of 0.
		if (_parameter.power > 0) 
		{
			_power.color = Utils.GetColorFromHex (0x43e024);
			dic.Add ("0",_parameter.power.ToString());
			_power.text = ScriptLocalization.GetWithPara ("enchantment_stats_value_increase",dic);
		} else 
		{
			_power.color = Utils.GetColorFromHex (0xfb1506);
			dic.Add ("0",Math.Abs(_parameter.power).ToString());
			_power.text = ScriptLocalization.GetWithPara ("enchantment_stats_value_decrease",dic);
		}
		
		_powerImage.spriteName = "icon_power";
	}

	private void UpdatePropertyInfo()
	{
		_generator = new TemplateAutoGenerator (null,_grid,_template,null);
		_generator.Set (_parameter.propertyDatas);
	}

    /// <summary>
    /// Confirming has no action of its own; it closes the popup the same way as the close button.
    /// </summary>
    public void OnOkayBtnClicked()
    {
        OnCloseBtnClicked();
    }

    public void OnCloseBtnClicked()
    {
        UIManager.inst.ClosePopup (ID, null);
    }
}
