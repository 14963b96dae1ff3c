/*
 * Fills one benefit row: sets the whole panel's alpha to the given value, shows the property's
 * name and formatted value, and loads its icon into the texture.
 */
using UnityEngine;

/// <summary>
/// Unit for each benefit 
/// </summary>
public class DungeonBenefitItem : MonoBehaviour 
{
	[SerializeField] private UIPanel _panelRoot;
	[SerializeField] private UITexture _textureIcon;
	[SerializeField] private UILabel _labelBenefitName;
	[SerializeField] private UILabel _labelBenefitValue;
	
	public void SetData(Benefits.BenefitValuePair benefitValuePair, float alpha)
	{
		// Alpha applies to the entire panel, so the icon and both labels dim together.
		_panelRoot.alpha = alpha;
		_labelBenefitName.text = benefitValuePair.propertyDefinition.Name;
		_labelBenefitValue.text = benefitValuePair.propertyDefinition.ConvertToDisplayString(benefitValuePair.value, true, true);

		BuilderFactory.Instance.Build(_textureIcon, benefitValuePair.propertyDefinition.ImagePath, null, true, false, true, string.Empty);
	}
}
