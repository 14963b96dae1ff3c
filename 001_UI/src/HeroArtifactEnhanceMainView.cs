/*
 * Shows an artifact next to its next tier. Depending on the selected tab, it shows either the
 * benefit comparison or the resources needed to enhance. UpdateBenefit and UpdateRequire each
 * toggle benefitObj and requireObj so that only one of them is visible.
 */
using UnityEngine;

public class HeroArtifactEnhanceMainView : MonoBehaviour
{
	public UIButtonBar tab;

	public ItemStaticInfoComponent fromComponent;
	public ItemStaticInfoComponent toComponent;

	public GameObject benefitObj; 
	public EquipmentEnhanceBenefits benefit; 
	public GameObject requireObj;
	public RequireResourceComponent require;
	public UIScrollView requireScrollView;

	public void SetData(HeroArtifactDataVO dataVO)
	{
		fromComponent.SetData(dataVO.HeroArtifactInfo.itemInternalId);

		// The next tier is looked up through nextInternalId, and UpdateBenefit depends on that
		// entry existing as well.
		ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(dataVO.HeroArtifactInfo.nextInternalId);
		toComponent.SetData(nextInfo.itemInternalId);
	}

	public void UpdateBenefit(HeroArtifactDataVO dataVO)
	{
		NGUITools.SetActive(benefitObj, true);
		NGUITools.SetActive(requireObj, false);

		Benefits fromBenefits = dataVO.HeroArtifactInfo.benefits;

		ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(dataVO.HeroArtifactInfo.nextInternalId);
		Benefits toBenefits = nextInfo.benefits;
		benefit.Init(fromBenefits, toBenefits);
	}

	public void UpdateRequire(HeroArtifactDataVO dataVO)
	{
		NGUITools.SetActive(benefitObj, false);
		NGUITools.SetActive(requireObj, true);

		require.SetData(dataVO.LevelUpNeedResource);
		requireScrollView.ResetPosition();
	}
}
