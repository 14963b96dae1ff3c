using UI;

/// <summary>
/// Base of a building's info dialog: takes the building (the parameter's, else the selected one),
/// finds its config row for its level and draws it; a derived dialog draws its own benefits.
/// </summary>
public class BuildingInfoBaseDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public CityManager.BuildingItem buildingItem;
    }

    protected CityManager.BuildingItem buildingItem;
    protected BuildingInfo buildingInfo;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        Parameter param = orgParam as Parameter;
        buildingItem = param != null && param.buildingItem != null ? param.buildingItem : BuildingController.mSelectedBuildingItem;
        if (buildingItem != null)
        {
            buildingInfo = ConfigManager.inst.DB_Building.GetData(buildingItem.mType, buildingItem.mLevel);
        }
        if (buildingInfo != null)
        {
            UpdateUI();
        }
    }

    protected virtual void UpdateUI()
    {
    }

    protected virtual void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string baseBenefitID, string caclID, UITexture texture = null)
    {
    }
}
