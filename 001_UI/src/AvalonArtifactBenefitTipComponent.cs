/*
 * Fills one benefit row: the benefit name and icon, an optional unlock line that is green or grey
 * by the manager's unlock check, and either a current-to-next value pair with an arrow or a single
 * value.
 */
using UnityEngine;

public class AvalonArtifactBenefitTipComponent : MonoBehaviour {
	public UITexture icon;
	public UILabel descriptionLabel;
	public UILabel valueLabel;

	public UILabel tipLabel;

	public UISprite spriteArrow;
	public UILabel nextValueLabel;

	public void SetData(IHandbookInfo avalonInfo , int index , Benefits.BenefitValuePair pair , Benefits.BenefitValuePair nextPair = null){
		descriptionLabel.text = pair.propertyDefinition.Name;
		// Only rows with a tip label show lock state; other rows keep their description color.
		if (tipLabel != null){
			bool isUnlocked = AvalonArtifactManager.Instance.IsBenefitUnlocked(avalonInfo.InternalID , index);
			if (isUnlocked){
				tipLabel.text = Utils.XLAT("dragon_emblem_activated_subtitle");
				tipLabel.color = ColorConstant.Green;
				descriptionLabel.color = ColorConstant.Green;
			}else{
				tipLabel.text = AvalonArtifactManager.Instance.GetBenefitUnlockLevelTip(avalonInfo.InternalID , index);
				tipLabel.color = ColorConstant.Grey;
				descriptionLabel.color = ColorConstant.Grey;
			}
		}
		// With a next value, the current value goes to valueLabel and the next to nextValueLabel,
		// the latter converted with true as its second argument. Without one, the single value
		// goes to nextValueLabel and valueLabel is blanked, so the right-hand label is filled in
		// both cases.
		if (nextPair != null){
			valueLabel.text = pair.propertyDefinition.ConvertToDisplayString(pair.value);
			nextValueLabel.text = nextPair.propertyDefinition.ConvertToDisplayString(nextPair.value , true);
			spriteArrow.gameObject.SetActive(true);
		}else{
			if (valueLabel != null){
				valueLabel.text = string.Empty;
			}
			nextValueLabel.text = pair.propertyDefinition.ConvertToDisplayString(pair.value);
			if (spriteArrow != null){
				spriteArrow.gameObject.SetActive(false);
			}
		}

		BuilderFactory.Instance.HandyBuild (icon, pair.propertyDefinition.ImagePath);
	}
}
