/*
 * Shows a popup with a banner and text chosen by the PopupShowType in its Parameter. TRIGGER_GUIDE
 * shows the first-intro text and starts the defence-troop tutorial when the popup closes. WELCOME
 * shows the new-season return text. OnOpen must receive a Parameter, because UpdateUI and OnClose
 * both read its type.
 */
using System;

using UnityEngine;

/// <summary>
/// 布防
/// </summary>
public class ArrangeDefendTroopsPopup : UI.Popup
{
	public enum PopupShowType
	{
		TRIGGER_GUIDE = 0,
		WELCOME = 1,
	}

	public class Parameter : PopupParameter
	{
		public PopupShowType type;
		public Action SetTroopsHandler;
	}

	public UITexture _bg;
	public UILabel _title;
	public UILabel _msg;
	public UILabel _buttonLabel;

	//const
	private const string BG_PATH = "Texture/GUI_Textures/magic_tower_plot_banner";

	private Parameter _parameter;

	//UI
	public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		UpdateUI();
	}

	public override void OnClose(UI.UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);

		// This check runs after the base close, so the tutorial starts whichever button closed the
		// popup.
		if (_parameter.type == PopupShowType.TRIGGER_GUIDE)
		{
			NewTutorial.Instance.TriggerArrageTroopsTutorialInMagicLadder();
		}
	}

	public void UpdateUI()
	{
		BuilderFactory.Instance.HandyBuild(_bg, BG_PATH, null, true);

		if (_parameter.type == PopupShowType.TRIGGER_GUIDE)
		{
			_title.text = Utils.XLAT("title_magic_tower_first_intro");
			_msg.text = Utils.XLAT("event_magic_tower_intro");
			_buttonLabel.text = Utils.XLAT("event_magic_tower_assign_def_troops");
		}
		else if (_parameter.type == PopupShowType.WELCOME)
		{
			_title.text = Utils.XLAT("title_magic_tower_new_seaon_return");
			_msg.text = Utils.XLAT("event_magic_tower_new_seaon_return");
			_buttonLabel.text = Utils.XLAT("id_okay");
		}
	}
	
	/// <summary>
	/// Both buttons only close the popup; the tutorial follow-up happens in OnClose.
	/// </summary>
	public void OnArrageBtnClicked()
	{
		OnCloseBtnClicke();
	}

	public void OnCloseBtnClicke()
	{
		UI.UIManager.inst.ClosePopup(ID);
	}
}
