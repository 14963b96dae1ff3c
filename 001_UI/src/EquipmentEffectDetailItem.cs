using UnityEngine;

/// <summary>
/// One line of a benefit list: the benefit's text in the given colour.
/// </summary>
public class EquipmentEffectDetailItem : MonoBehaviour
{
    public UILabel _label;

    public void SetData(string text, Color color)
    {
        _label.text = text;
        _label.color = color;
    }
}
