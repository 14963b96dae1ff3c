using UnityEngine;

/// <summary>
/// One benefit line of a gem: the benefit's name and its value.
/// </summary>
public class EquipmentGemDetailItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel valueLabel;

    public void SetData(string name, string value)
    {
        nameLabel.text = name;
        valueLabel.text = value;
    }
}
