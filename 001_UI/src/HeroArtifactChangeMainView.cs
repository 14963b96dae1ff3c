/*
 * Shows the outcome of equipping, removing or replacing a hero artifact. It displays a message,
 * the hero card, and either one artifact icon or the previous and new artifacts side by side.
 */
using UnityEngine;

public class HeroArtifactChangeMainView : MonoBehaviour
{
	public UILabel contentLabel;
	public ParliamentHeroCard cardInfo;
	public GameObject oneObj;
	public ItemStaticInfoComponent oneComponent;
	public GameObject twoObj;
	public ItemStaticInfoComponent twoPreComponent;
	public ItemStaticInfoComponent twoComponent;

	public void SetData(DB.LegendCardData legendCardData, ParliamentHeroArtifactInfo preArtifactInfo, ParliamentHeroArtifactInfo heroArtifactInfo, EquipmentLordDataVO.HandleState handleState)
	{
		// Equip and remove show heroArtifactInfo alone, while replace uses the second panel and
		// also needs preArtifactInfo. Any other state leaves the message and panels as they were.
		switch (handleState)
		{
			case EquipmentLordDataVO.HandleState.equip:
				contentLabel.text = Utils.XLAT("hero_weapon_operation_success_equip");
				NGUITools.SetActive(oneObj, true);
				NGUITools.SetActive(twoObj, false);
				oneComponent.SetData(heroArtifactInfo.itemInternalId, 0);
				break;
			case EquipmentLordDataVO.HandleState.remove:
				contentLabel.text = Utils.XLAT("hero_weapon_operation_success_unequip");
				NGUITools.SetActive(oneObj, true);
				NGUITools.SetActive(twoObj, false);
				oneComponent.SetData(heroArtifactInfo.itemInternalId, 0);
				break;
			case EquipmentLordDataVO.HandleState.replace:
				contentLabel.text = Utils.XLAT("hero_weapon_operation_success_change");
				NGUITools.SetActive(oneObj, false);
				NGUITools.SetActive(twoObj, twoObj);
				twoPreComponent.SetData(preArtifactInfo.itemInternalId, 0);
				twoComponent.SetData(heroArtifactInfo.itemInternalId, 0);
				break;
		}

		// The hero card is refreshed whatever the state.
		cardInfo.SetData(legendCardData);
	}
}
