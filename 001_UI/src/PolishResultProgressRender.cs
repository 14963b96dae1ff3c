/*
 * Shows one property's polish result: name, original value over limit as percentages, a change
 * text and up to three overlapping bars. UpdateUI hides every optional part, then takes the first
 * matching case in order: level drop (yellow bar plus a protect note), loss (yellow at current,
 * red at original), gain (yellow at original, green at current) or no change (yellow only). All
 * bar values are ratios of valueLimit.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class PolishResultProgressRenderData
{
    /// <summary>
    /// Values are fractions of 1; valueLimit is the bar denominator, and currentLevel against
    /// changeLevel chooses the level-drop case.
    /// </summary>
    public float originalValue;
    public float currentValue;
    public float valueLimit;
    public int currentLevel;
    public int changeLevel;
    public long benefitID;

    public PropertyDefinition propertyInfo;
}

public class PolishResultProgressRender : TemplateBaseUI
{
    public UILabel _propertyName;
    public UILabel _polishResult;
    public UILabel _polishResultTop;
    public UILabel _progressValue;
    public UISlider _yellowSlider;
    public UISlider _greenSlider;
    public UISlider _redSlider;

    public PolishResultProgressRenderData RenderData { get { return Data as PolishResultProgressRenderData; } }

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        UpdateUI();
    }

    void UpdateUI()
    {
        _yellowSlider.gameObject.SetActive(false);
        _greenSlider.gameObject.SetActive(false);
        _redSlider.gameObject.SetActive(false);
        _polishResultTop.gameObject.SetActive(false);

        _propertyName.text = RenderData.propertyInfo.Name;
        // The label shows the original value, not the current one.
        _progressValue.text = string.Format("{0}%/{1}%", Math.Round(RenderData.originalValue * 100, 2).ToString(), Math.Round(RenderData.valueLimit * 100, 2).ToString());

        Dictionary<string, string> para = new Dictionary<string, string>();

        bool isSimpleMerge = RenderData.changeLevel < RenderData.currentLevel;//降级直接是黄条，用【洗练结果详细】弹窗语言：作用中的非永久属性等级低于本级别自动被替换，属性不会降低。对应用到最终属性上的属性滑动条，展示用【保留属性】。
        
        // Example: currentLevel 5 and changeLevel 3 take this branch whatever the values are.
        if (isSimpleMerge)
        {
            _yellowSlider.gameObject.SetActive(true);
            _polishResultTop.gameObject.SetActive(true);
            _yellowSlider.value = RenderData.currentValue / RenderData.valueLimit;

            float currentValue = 0;
            float changeValue = 0;

            // Maps the benefit to its level-table ID, then reads the first benefit value of each
            // level; a missing level counts as 0.
            long internalID = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetDataByBenefit(RenderData.benefitID);

            var currentInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(internalID, RenderData.currentLevel);
            if (currentInfo != null)
            {
                currentValue = currentInfo.benefits.GetBenefitsPairs(false)[0].value;
            }
            var changeInfo = ConfigManager.inst.DB_EquipmentBaptizeLevel.GetData(internalID, RenderData.changeLevel);
            if (changeInfo != null)
            {
                changeValue = changeInfo.benefits.GetBenefitsPairs(false)[0].value;
            }
            // Example: level values 0.08 and 0.05 give 0.03, shown as "3%" in the protect text.
            float v = Mathf.Abs(currentValue - changeValue);

            para.Add("0", Math.Round(v * 100, 2) + "%");
            _polishResultTop.text = ScriptLocalization.GetWithPara("enchantment_stats_value_protect", para, true);
            _polishResult.text = "--";
            // The note and the result text share one color.
            _polishResultTop.color = _polishResult.color = Utils.GetColorFromHex(0x43e024);
        }
        else if (RenderData.currentValue < RenderData.originalValue) //负增益展示
        {
            _yellowSlider.gameObject.SetActive(true);
            _redSlider.gameObject.SetActive(true);
            _redSlider.value = RenderData.originalValue / RenderData.valueLimit;
            _yellowSlider.value = RenderData.currentValue / RenderData.valueLimit;

            // Example: original 0.25, current 0.2, limit 0.5 give red 0.5, yellow 0.4 and "-5%".
            float v = Mathf.Abs(RenderData.originalValue - RenderData.currentValue);

            _polishResult.text = string.Format("-{0}%", Math.Round(v * 100, 2).ToString());
            _polishResult.color = Utils.GetColorFromHex(0xfb1506);
        }
        else if (RenderData.currentValue > RenderData.originalValue) //正增益展示
        {
            _yellowSlider.gameObject.SetActive(true);
            _greenSlider.gameObject.SetActive(true);
            _yellowSlider.value = RenderData.originalValue / RenderData.valueLimit;
            _greenSlider.value = RenderData.currentValue / RenderData.valueLimit;

            // Example: original 0.1 and current 0.15 give "+5%"; from 0 the diff is simply the
            // current value.
            float diffValue;
            if(RenderData.originalValue == 0)
            {
                diffValue = RenderData.currentValue;
            }
            else
            {
                diffValue = Mathf.Abs(RenderData.currentValue - RenderData.originalValue);
            }
            _polishResult.text = string.Format("+{0}%", Math.Round(diffValue * 100, 2).ToString());
            _polishResult.color = Utils.GetColorFromHex(0x43e024);
        }
        else if(RenderData.currentValue == RenderData.originalValue)
        {
            _yellowSlider.gameObject.SetActive(true);
            _yellowSlider.value = RenderData.originalValue / RenderData.valueLimit;
            _polishResult.text = "--";
            _polishResult.color = Utils.GetColorFromHex(0x43e024);
        }
    }
}
