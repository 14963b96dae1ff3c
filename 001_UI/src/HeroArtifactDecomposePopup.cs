/*
 * Confirmation popup for decomposing an artifact. It listens for the decompose response only
 * between OnOpen and OnClose, and the button sends the request. The response closes the popup and
 * plays the collection of the items and resources queued by the main view.
 */
using UnityEngine;

using UI;

public class HeroArtifactDecomposePopup : Popup
{
	public HeroArtifactDecomposeMainView mainView;

	private HeroArtifactDataVO _dataVO;

	public class OpenParameter : Popup.PopupParameter
	{
		public HeroArtifactDataVO dataVO;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);

		HeroArtifactManager.Instance.OnResponseDecomposeArtifact += OnResponseDecomposeArtifact;

		OpenParameter param = orgParam as OpenParameter;

		_dataVO = param.dataVO;
		NGUITools.SetActive(gameObject, true);
		mainView.SetData(_dataVO);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		HeroArtifactManager.Instance.OnResponseDecomposeArtifact -= OnResponseDecomposeArtifact;

		base.OnClose(orgParam);
	}

	public void OnClickDecomposeBtn()
	{
		HeroArtifactManager.Instance.SendRequesDecomposeArtifact(_dataVO.HeroArtifactInfo);
	}

	private void OnResponseDecomposeArtifact(ParliamentHeroArtifactInfo heroArtifactInfo)
	{
		// The popup is closed before the queued collection plays.
		OnClickCloseBtn();

		RewardsCollectionAnimator.Instance.CollectItems(false);
		RewardsCollectionAnimator.Instance.CollectResource(false);
	}
}
