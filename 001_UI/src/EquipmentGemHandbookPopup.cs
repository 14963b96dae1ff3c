/*
 * Shows either the lord gem handbook or the dragon knight rune handbook, chosen by the slot type
 * in the parameter. Each show hides both contents, then sets the title and shows the matching one;
 * hiding the popup hides both again.
 */
using UnityEngine;
using UI;

public class EquipmentGemHandbookPopup : Popup
{
	public UILabel title;
	public GemHandbookContent gemhandbookContent;
	public RuneHandbookContent runeHandbookContent;

	GemConstant.SlotType slotType;

	public class Parameter : Popup.PopupParameter
	{
		public GemConstant.SlotType slotType;
	}

	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		Parameter param = orgParam as Parameter;
		// A missing parameter is logged, but UpdateUI still runs with the slot type stored
		// earlier.
		if (null == param)
		{
			D.error("Parameter of EquipmentGemHandbookPopup can not be null !");
		}
		else
		{
			slotType = param.slotType;
		}
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		HideAllContent();
	}

	void UpdateUI()
	{
		HideAllContent();
		// Any other slot type leaves both contents hidden and the title unchanged.
		switch (slotType)
		{
			case GemConstant.SlotType.lord:
			{
				title.text = Utils.XLAT("forge_armory_gemstone_display_title");
				gemhandbookContent.Show(slotType);
			}
			break;
			case GemConstant.SlotType.dragon_knight:
			{
				title.text = Utils.XLAT("forge_armory_dk_runestone_display_title");
				runeHandbookContent.Show(slotType);
			}
			break;
		}
	}

	void HideAllContent()
	{					
		if (null != gemhandbookContent)
		{
			gemhandbookContent.Hide();
		}
		if (null != runeHandbookContent)
		{
			runeHandbookContent.Hide();
		}
	}

	public void OnCloseBtnClicked()
	{
        UIManager.inst.ClosePopup(ID);
	}
}
