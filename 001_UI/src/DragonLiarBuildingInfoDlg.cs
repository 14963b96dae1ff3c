/*
 * Fills a building info dialog with up to two benefit rows on top of the base dialog's content.
 * UpdateUI resolves each non-empty benefit ID to an internal ID and hands it to DrawBenefit, which
 * looks up the property definition, loads its icon into the row's texture and writes the value
 * label. OnClose releases both row textures before the base close runs.
 */
using System;
using UnityEngine;

public class DragonLiarBuildingInfoDlg : BuildingInfoBaseDlg
{
    public UITexture texture1;
    public UILabel nameLabel1;
    public UILabel valueLabel1;
    public UITexture texture2;
    public UILabel nameLabel2;
    public UILabel valueLabel2;

    protected override void UpdateUI()
    {
        base.UpdateUI();
        // A row is drawn only when its benefit ID string is non-empty; otherwise its labels and
        // texture are left as they were.
        if (buildingInfo.Benefit_ID_1.Length > 0)
        {
            // internalId starts at 0 and is passed by ref for UpdateData to fill in.
            int internalId = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, ref internalId);
            DrawBenefit(buildingInfo.Benefit_Value_1, nameLabel1, valueLabel1, internalId, "prop_dragon_light_reduce_percent", "calc_dragon_light_cost",texture1);
        }
        if (buildingInfo.Benefit_ID_2.Length > 0)
        {
            int internalId = 0;
            DB.DatabaseTools.UpdateData(buildingInfo.Benefit_ID_2, ref internalId);
            DrawBenefit(buildingInfo.Benefit_Value_2, nameLabel2, valueLabel2, internalId, "prop_dragon_dark_reduce_percent", "calc_dragon_dark_cost",texture2);
        }
    }

    protected override void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string baseBenefitID, string caclID, UITexture texture = null) {
        PropertyDefinition property = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = property.Name;
        if (texture != null)
        {
            BuilderFactory.Instance.HandyBuild(texture, property.ImagePath, null, true, false, string.Empty);
        }
        float percent = (float)benifitValue;
        float total = 0f;
        total = DB.DBManager.inst.DB_Local_Benefit.Get(baseBenefitID).total;
        float left = total;
        // A value of zero or below gets "-".
        string PreDefine = percent > 0 ? "+" : "-";
        // The label shows the benefit value, the sign, then the absolute difference from the local
        // total. For example, value 0.1 and total 0.3 give 0.1, "+", then 0.2.
        if (property.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = property.ConvertToDisplayString(percent, false, true) + PreDefine + property.ConvertToDisplayStringWithoutPreString(System.Math.Abs(left - percent), true, true, percent > 0);
        }
        else
        {
            valueLabel.text = property.ConvertToDisplayString(percent, false, true) + PreDefine + property.ConvertToDisplayString(System.Math.Abs(left - percent), true, true);
        }
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        // Both textures are released even if a row was never drawn.
        BuilderFactory.Instance.Release(texture1);
        BuilderFactory.Instance.Release(texture2);
        base.OnClose(orgParam);
    }
}
