/*
 * Popup for enhancing a hero artifact to its next tier. It subscribes to the enhance response and
 * the tab bar on open and unsubscribes on close. The enhance button checks the needed resources:
 * if all are present it sends the request, and otherwise it opens a not-enough-resources popup and
 * closes itself. A response closes this popup and opens the success popup for the next tier.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using UI;

public class HeroArtifactEnhancePopup : Popup
{
	public HeroArtifactEnhanceMainView mainView;

	private HeroArtifactDataVO _dataVO;

	public class OpenParameter : Popup.PopupParameter
	{
		public HeroArtifactDataVO dataVO;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		_dataVO = (orgParam as OpenParameter).dataVO;

		HeroArtifactManager.Instance.OnResponseEnhanceArtifact += OnResponseEnhanceArtifact;
		mainView.tab.OnSelectedHandler += OnSelectedHandler;

		NGUITools.SetActive(gameObject, true);
		mainView.SetData(_dataVO);
		// The index is set after the handler is attached, so a selection event raised here fills
		// the requirement panel.
		mainView.tab.SelectedIndex = 0;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		HeroArtifactManager.Instance.OnResponseEnhanceArtifact -= OnResponseEnhanceArtifact;
		mainView.tab.OnSelectedHandler -= OnSelectedHandler;

		base.OnClose(orgParam);
	}

	private void OnSelectedHandler(int index)
	{
		// Tab 0 holds the requirement list and tab 1 the benefit comparison.
		switch (index)
		{
			case 0:
				mainView.UpdateRequire(_dataVO);
				break;
			case 1:
				mainView.UpdateBenefit(_dataVO);
				break;
		}
	}

	public void OnClickEnhanceBtn()
	{
		List<ResourceVO> requirements = _dataVO.LevelUpNeedResource;

		List<ResourceVO> overList = null;
		NeedResourceState state = RequireResourceManager.Instance.GetResourceState(requirements, ref overList);

		string title = null;
		string content = null;
		string btnLabel = null;
		System.Action<double> btnAction = null;

		// AllCanGold gives the not-enough popup a button that runs OnClickResourceEnhance. The two
		// IAP states pass no button label or action.
		switch (state)
		{
			case NeedResourceState.AllCanGold:
				title = Utils.XLAT("id_uppercase_not_enough_resources");
				content = Utils.XLAT("forge_purchase_follow_materials");
				btnLabel = Utils.XLAT("hero_weapon_upgrade_button");
				btnAction = OnClickResourceEnhance;
				break;
			case NeedResourceState.ExistIAPNotGold:
				title = Utils.XLAT("id_uppercase_not_enough_resources");
				content = Utils.XLAT("equipment_storage_get_more_package");
				break;
			case NeedResourceState.ExistNotIAPNotGold:
				title = Utils.XLAT("id_uppercase_not_enough_resources");
				content = Utils.XLAT("equipment_storage_no_package");
				break;
			case NeedResourceState.AllEnough:
				// With enough resources the request is sent directly, and this popup stays open
				// until the response arrives.
				OnClickResourceEnhance(0);
				return;
		}

		RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, title, content, overList, btnLabel, btnAction);
		OnClickCloseBtn();
	}

	/// <summary>
	/// The same enhance request is sent whether this is reached directly or from the not-enough
	/// popup, and the gold amount is not passed on.
	/// </summary>
	private void OnClickResourceEnhance(double goldCost)
	{
		HeroArtifactManager.Instance.SendRequesEnhanceArtifact(_dataVO.GetEquipedLegendCard(),_dataVO.HeroArtifactInfo);
	}

	private void OnResponseEnhanceArtifact(DB.LegendCardData legendCardData, ParliamentHeroArtifactInfo heroArtifactInfo)
	{
		OnClickCloseBtn();

		// The success popup gets the tier that the response artifact's nextInternalId points to.
		ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(heroArtifactInfo.nextInternalId);

		UIManager.inst.OpenPopup("HeroArtifact/HeroArtifactSuccessPopup", new HeroArtifactSuccessPopup.OpenParameter() { successType = HeroArtifactSuccessType.LevelUpSuccess, heroArtifactInfo = nextInfo});
	}
}
