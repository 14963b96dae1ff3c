/*
 * Draws one baptize property: the slider shows value divided by limit, and the label shows both as
 * percentages rounded to two decimals. For example, value 0.125 and limit 0.5 give a slider of
 * 0.25 and the text "12.5%/50%".
 */
using UnityEngine;
using System;

public class EquipmentLordBaptizeItem : MonoBehaviour
{
    public UISlider progressSlider;
    public UILabel propertyName;
    public UILabel propertyProgress;

    public void SetData(EquipmentPolishPropertyRenderData data)
    {
        progressSlider.value = data.benefitValue / data.benefitLimit;
        propertyName.text = data.benefitInfo.Name;
        propertyProgress.text = string.Format("{0}%/{1}%", Math.Round(data.benefitValue * 100, 2).ToString(), Math.Round(data.benefitLimit * 100, 2).ToString());
    }
}
