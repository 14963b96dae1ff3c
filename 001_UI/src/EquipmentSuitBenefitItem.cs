using UnityEngine;

/// <summary>
/// One benefit line of a suit or smith blessing: the benefit with its value and, for a suit
/// effect, the worn pieces it needs; lit when it is in effect.
/// </summary>
public class EquipmentSuitBenefitItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel valueLabel;
    public Color activeColor = Color.green;
    public Color inactiveColor = Color.gray;

    /// <summary>
    /// isSmith: a smith blessing's benefit, always in effect. Otherwise the suit effect is in
    /// effect with currentCount worn pieces of the suit at or above numberRequired.
    /// </summary>
    public void SetData(Benefits.BenefitValuePair pair, bool isSmith, int numberRequired, int currentCount)
    {
        PropertyDefinition property = pair.propertyDefinition;
        bool active = isSmith || currentCount >= numberRequired;
        string name = property != null ? property.Name : pair.internalID.ToString();
        nameLabel.text = isSmith ? name : "(" + numberRequired + ") " + name;
        valueLabel.text = property != null ? property.ConvertToDisplayString(pair.value, true, true) : pair.value.ToString();
        nameLabel.color = active ? activeColor : inactiveColor;
        valueLabel.color = active ? activeColor : inactiveColor;
    }
}
