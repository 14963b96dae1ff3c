/*
 * Popup that passes the fields of its OpenParameter straight to the main view on open. OnClose
 * only runs the base close.
 */
using UnityEngine;

using UI;

public class HeroArtifactChangePopup : Popup
{
	public HeroArtifactChangeMainView mainView;

	public class OpenParameter : Popup.PopupParameter
	{
		public DB.LegendCardData legendCardData;
		public ParliamentHeroArtifactInfo preArtifactInfo;
		public ParliamentHeroArtifactInfo heroArtifactInfo;
		public EquipmentLordDataVO.HandleState handleState;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		// orgParam is expected to be an OpenParameter carrying the card, both artifact entries and
		// the handle state.
		OpenParameter param = orgParam as OpenParameter;

		mainView.SetData(param.legendCardData, param.preArtifactInfo, param.heroArtifactInfo, param.handleState);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}
}
