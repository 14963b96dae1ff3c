/*
 * Shows one way to obtain polish materials. The image always comes from SourceInfo.ImagePath,
 * while name and how-to-get text depend on sourceType: "iap_package" localizes sourceDes and takes
 * the name from the package group config for sourceID, and "activity" maps sourceID to a localized
 * activity name and passes it as the parameter of sourceDes. Any other type leaves both labels
 * unchanged. A click forwards index and data to GoToHandler.
 */
using UI;
using UnityEngine;

public class EquipmentSourceItemRenderData
{
    public EquipmentBaptizeSourceInfo SourceInfo;
}

public class EquipmentSourceItemRender : TemplateBaseUI
{
    public UITexture _iapImage;

    public UILabel _iapName;

    public UILabel _getWay;

    public System.Action<int, object> GoToHandler;

    public EquipmentSourceItemRenderData RenderData { get { return Data as EquipmentSourceItemRenderData; } }

    public override void SetData(int index, object data)
    {
        base.SetData(index, data);

        UpdateUI();
    }

    private void UpdateUI()
    {
        //iap_package,activity
        BuilderFactory.Instance.HandyBuild(_iapImage, RenderData.SourceInfo.ImagePath);

        switch (RenderData.SourceInfo.sourceType)
        {
            case "iap_package":
                _getWay.text = Utils.XLAT(RenderData.SourceInfo.sourceDes);

                IAPPackageGroupInfo iapPackageGroupInfo = ConfigManager.inst.DB_IAPPackageGroup.Get(RenderData.SourceInfo.sourceID);
                // The name is set only when the package group exists.
                if (iapPackageGroupInfo != null)
                {
                    _iapName.text = iapPackageGroupInfo.LocName;
                }

                break;
            case "activity":
                // The same name fills the name label and the description parameter.
                string iapName = GetActivityName(RenderData.SourceInfo.sourceID);

                _iapName.text = iapName;
                _getWay.text = Utils.XLATParam(RenderData.SourceInfo.sourceDes, iapName);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns known activity keys into localized names; unknown keys fall through to an empty string
    /// and so an empty name label.
    /// </summary>
    private string GetActivityName(string activityType)
    {
        switch (activityType)
        {
            case "fortune_herald":
                return Utils.XLAT("event_herald_fortune");

            case "fate_seal":
                return Utils.XLAT("tavern_destiny_seal_title");

            case "diy":
                return Utils.XLAT("");

            case "pay_rebate_14_stage":
                return Utils.XLAT("event_return_progress_title");

            default:
                break;
        }

        return string.Empty;
    }

    public void OnGoToClicked()
    {
        // With no handler the click does nothing.
        if (null != GoToHandler)
            GoToHandler(Index, RenderData);
    }
}
