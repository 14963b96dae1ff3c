using UnityEngine;

/// <summary>
/// One benefit line: the benefit's name and value, and its next-level value when there is one.
/// </summary>
public class EquipmentBenefitComponent : ComponentRenderBase
{
    public UILabel nameLabel;
    public UILabel valueLabel;
    public UILabel nextValueLabel;

    public override void Init()
    {
        EquipmentBenefitComponentData componentData = data as EquipmentBenefitComponentData;
        PropertyDefinition property = componentData.benefit.propertyDefinition;
        nameLabel.text = property.Name;
        valueLabel.text = property.ConvertToDisplayString(componentData.benefit.value, true, true);
        if (nextValueLabel != null)
        {
            NGUITools.SetActive(nextValueLabel.gameObject, componentData.hasNext);
            nextValueLabel.text = componentData.hasNext ? property.ConvertToDisplayString(componentData.nextValue, true, true) : string.Empty;
        }
    }
}
