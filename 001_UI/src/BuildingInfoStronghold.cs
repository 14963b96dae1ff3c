/*
 * Stronghold detail dialog: OnShow looks up the building's config row from its type and level,
 * then Show focuses the camera on the selected building, rebuilds a stacked list of urban and
 * rural building levels, fills the benefit row and the level label, and subscribes to city
 * renames. Update runs every frame and swaps the cancel-upgrade and move buttons depending on
 * whether the selected building has an unfinished job. Each button that closes this dialog removes
 * the rename handler first, so the event stops reaching a closed dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UI;
using DB;
using System.Runtime.InteropServices;

public class BuildingInfoStronghold : Dialog
{
    /// <summary>
    /// Serializable so its labels can be assigned in the Unity inspector as a nested group; only
    /// mCityName is written by this class.
    /// </summary>
    [Serializable]
    public class DetailsCityPanel
    {
        public UILabel mCityName;
        public UILabel mKingdom;
        public UILabel mLocation;
    }

    /// <summary>
    /// Handed to OnShow, which reads buildingItem's type and level right away, so buildingItem must
    /// be set.
    /// </summary>
    public class Parameter : Dialog.DialogParameter
    {
        public CityManager.BuildingItem buildingItem;
    }

    public DetailsCityPanel mDetailsCityPanel = new DetailsCityPanel();
    public UIWidget mBuildingIcon;
    /// <summary>
    /// Distance passed to the citadel camera focus call at the start of Show.
    /// </summary>
    public float zoomFocusDis;

    /// <summary>
    /// Config row for the shown stronghold level, set in OnShow and read later by Show, the
    /// more-info popup and the cancel prompt.
    /// </summary>
    protected BuildingInfo buildingInfo;
    protected CityManager.BuildingItem buildingItem;

    public GameObject mBuildingItemHeaderPrefab;
    public GameObject mBuildingItemPrefab;
    public GameObject mCityPanel;
    public GameObject mCancelUpgrade;
    public GameObject mBuildingMove;
    public UIGrid mButtomGroup;

    /// <summary>
    /// A positive job id that still has an unfinished job means an upgrade is running, so the
    /// cancel button replaces the move button; otherwise the move button shows. Repositioning the
    /// grid every frame lets the visible button take the freed slot.
    /// </summary>
    public void Update()
    {
        if (BuildingController.mSelectedBuildingItem == null)
        {
            return;
        }

        long jobID = BuildingController.mSelectedBuildingItem.mBuildingJobID;
        if (jobID > 0 && JobManager.Instance.GetUnfinishedJob(jobID))
        {
            mCancelUpgrade.SetActive(true);
            mBuildingMove.SetActive(false);
        }
        else
        {
            mCancelUpgrade.SetActive(false);
            mBuildingMove.SetActive(true);
        }

        mButtomGroup.repositionNow = true;
    }

    /// <summary>
    /// Clones made by Show, destroyed and cleared at the start of the next Show so that repeated
    /// calls do not stack rows.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();

    public UILabel mStrongholdLevel;
    public UILabel benefitNameLabel;
    public UILabel benefitValueLabel;

    public void Show()
    {
        CitadelSystem.inst.FocusConstructionBuilding(BuildingController.mSelectedBuildingController.gameObject, mBuildingIcon, zoomFocusDis);

        foreach (var item in items)
        {
            GameObject.Destroy(item);
        }
        items.Clear();

        // CityManager fills both lists, and the loops below cast every entry to BuildingLevelInfo.
        ArrayList ruralBuildings = new ArrayList();
        ArrayList urbanBuildings = new ArrayList();

        CityManager.inst.GetBuildingLevelData(ruralBuildings, urbanBuildings);
        // The header prefab is relabelled in place for the urban section rather than cloned.
        mBuildingItemHeaderPrefab.GetComponent<LabelBinder>().SetLabels(Utils.XLAT("stronghold_buildinfo_uppercase_bonuses_urban_building"));
        // Rows stack downward from the prefab's own y: each clone is placed at posY, then posY
        // drops by one row height. With a start y of 0 and a height of 40, rows land at 0, -40 and
        // -80.
        float posY = mBuildingItemPrefab.transform.localPosition.y;
        float height = mBuildingItemPrefab.GetComponent<UIWidget>().height;
        foreach (StrongholdInfoDlg.BuildingLevelInfo pair in urbanBuildings)
        {
            GameObject mBuildingItem = Utils.DuplicateGOB(mBuildingItemPrefab);
            Utils.SetLPY(mBuildingItem, posY);
            posY -= height;
            mBuildingItem.SetActive(true);
            StrongholdBuildingInfoItem strongholdBuildingInfoItem = mBuildingItem.GetComponent<StrongholdBuildingInfoItem>();
            strongholdBuildingInfoItem.SetDetails(Utils.XLAT(pair.mName), pair.mLevel);
            items.Add(mBuildingItem);
        }

        // The rural header is cloned and placed right after the last urban row, and it moves posY
        // down by its own height rather than by a row height.
        GameObject mBuildingItemHeader = Utils.DuplicateGOB(mBuildingItemHeaderPrefab);
        mBuildingItemHeader.GetComponent<LabelBinder>().SetLabels(Utils.XLAT("stronghold_buildinfo_uppercase_bonuses_rural_building"));
        Utils.SetLPY(mBuildingItemHeader, posY);
        posY -= mBuildingItemHeader.GetComponent<UIWidget>().height;
        items.Add(mBuildingItemHeader);

        foreach (StrongholdInfoDlg.BuildingLevelInfo pair in ruralBuildings)
        {
            GameObject mBuildingItem = Utils.DuplicateGOB(mBuildingItemPrefab);
            Utils.SetLPY(mBuildingItem, posY);
            posY -= height;
            mBuildingItem.SetActive(true);
            StrongholdBuildingInfoItem strongholdBuildingInfoItem = mBuildingItem.GetComponent<StrongholdBuildingInfoItem>();
            strongholdBuildingInfoItem.SetDetails(Utils.XLAT(pair.mName), pair.mLevel);
            items.Add(mBuildingItem);
        }

        string str;
        str = "[85847e]K:[f4b52d] " + CityManager.inst.Location.K.ToString();
        str += " [85847e]X:[f4b52d] " + CityManager.inst.Location.X.ToString();
        str += " [85847e]Y:[f4b52d] " + CityManager.inst.Location.Y.ToString() ;

        CityData city = DBManager.inst.DB_City.Get(PlayerData.inst.cityId);

        // UpdateData fills sum1 from Benefit_ID_1, and DrawBenefit then uses it as the key into
        // the property table.
        long sum1 = 0;
        DatabaseTools.UpdateData(buildingInfo.Benefit_ID_1, ref sum1);

        DrawBenefit(buildingInfo.Benefit_Value_1, benefitNameLabel, benefitValueLabel,
                    sum1, "prop_march_capacity_base_value", "calc_march_capacity");

        List<long> marchType = DBManager.inst.DB_March.GetTargetListByType(MarchData.MarchType.reinforce);

        long totalTimes = 0;
        foreach (var item in marchType)
        {
            totalTimes += item;
        }

        long totalFront = city.totalTroops.totalTroopsCount + city.totalTroops.totalTrapsCount + totalTimes;
        long totalUsing =
            city.totalTroops.totalTroopsCount + city.totalTroops.totalTrapsCount;

        // Shows the highest stronghold level in the city, not buildingItem's level, with the
        // configured maximum greyed after the slash, e.g. "LV. 12/25".
        int level = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        int maxLevel = ConfigManager.inst.DB_Building.GetMaxLevelByType("stronghold");
        mStrongholdLevel.text = string.Format("LV. {0}[aaaaaa]/{1}", level, maxLevel);

        // Unsubscribed by the back, move and cancel-upgrade buttons before they close the dialog,
        // and removed first here so a repeat Show does not add it twice.
        GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
        GameEngine.Instance.events.OnCityRenamed += OnCityRenamed;
    }

    public void OnBackBtnPressed()
    {
        GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
        UIManager.inst.CloseDlg();
    }

    public void OnRenameCityBtnPressed()
    {
        // Renaming happens in a separate dialog, and the new name comes back through OnCityRenamed
        // while this dialog stays subscribed.
        UIManager.inst.OpenDlg("CityInfoRename", null, true, true, true);
    }

    public void OnMoreInfoBtnPressed()
    {
        BuildingInfoMoreInfoBasePopup.Parameter p = new BuildingInfoMoreInfoBasePopup.Parameter();
        p.info = buildingInfo;
        UIManager.inst.OpenPopup("BuildingInfo/BuildingInfoMoreInfoBasePopup", p);
    }

    public void OnMovingBuildingBtnPressed()
    {
        // Init and then ShowMovableCircle put the building into move mode before this dialog
        // closes.
        BuildingMoveManager.Instance.Init();
        BuildingMoveManager.Instance.ShowMovableCircle();
        GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
        UIManager.inst.CloseDlg();
    }

#region CancelUpgrade
    /// <summary>
    /// Only the confirmation is shown here; the cancel is sent from OnCancelConstructionYes when
    /// the player picks yes.
    /// </summary>
    public void OnCancelUpgradeBtnPressed()
    {
        Dictionary<string, string> p = new Dictionary<string, string>();
        // building_name fills the placeholder in the localized description.
        p.Add("building_name", Utils.XLAT(buildingInfo.Building_LOC_ID));
        MessageBoxWithIconAnd2Buttons popup = PopupManager.Instance.Open<MessageBoxWithIconAnd2Buttons>("MessageBoxWithIconAnd2Buttons");
        popup.Initialize(Utils.XLAT("construction_uppercase_cancel_upgrade"), I2.Loc.ScriptLocalization.GetWithPara("construction_cancel_upgrade_description",  p), Utils.XLAT("construction_cancel_upgrade_warning"),
            Utils.XLAT("id_uppercase_yes"), Utils.XLAT("id_uppercase_no"), OnCancelConstructionYes);
    }

    private void OnCancelConstructionYes()
    {
        // Cancels the item selected in BuildingController, not buildingItem, and the dialog closes
        // only inside the callback passed to CancelBuild.
        CityManager.inst.CancelBuild(BuildingController.mSelectedBuildingItem.mID, () =>
        {
            GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
            UIManager.inst.CloseDlg();
        });
    }
#endregion

    public void OnCityRenamed(string newName)
    {
        // The [aaaaaa] colour tag greys the new name after the localized prefix.
        mDetailsCityPanel.mCityName.text = Utils.XLAT("City Name") + ": [aaaaaa]" + newName;
    }

    /// <summary>
    /// Shows the property's name, then its value as the base value followed by the absolute
    /// difference between the buff-adjusted final value and that base, both formatted by the
    /// property definition. For example, a base of 1000 and a final of 1250 show 1000 followed by a
    /// formatted 250.
    /// </summary>
    void DrawBenefit(double benifitValue, UILabel nameLabel, UILabel valueLabel, long benefitInternalID, string benefitID, string caclID, UITexture texture = null)
    {
        PropertyDefinition pro = ConfigManager.inst.DB_Properties[benefitInternalID];
        nameLabel.text = pro.Name;
        if (texture != null)
        {
            // The icon is loaded only when a texture is given, and Show passes none.
            BuilderFactory.Instance.HandyBuild(texture, pro.ImagePath, null, true, false, string.Empty);
        }

        double valueBase = benifitValue;
        float buffvalue = DBManager.inst.DB_Local_Benefit.Get(benefitID).total;
        float valueResult = ConfigManager.inst.DB_BenefitCalc.GetFinalData(buffvalue, caclID);
        string symbol = string.Empty;

        if (pro.Format == PropertyDefinition.FormatType.Percent)
        {
            valueLabel.text = pro.ConvertToDisplayString(valueBase, false, true) + symbol + pro.ConvertToDisplayString(System.Math.Abs(valueResult - valueBase), true, true);
        }
        else
        {
            valueLabel.text = pro.ConvertToDisplayString(valueBase, false, true) + symbol + pro.ConvertToDisplayString(System.Math.Abs(valueResult - valueBase), true, true);
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // orgParam must be a Parameter, because any other type leaves p null before it is read.
        Parameter p = orgParam as Parameter;
        buildingItem = p.buildingItem;
        // Config ids join type and level with an underscore, so a stronghold at level 5 gives
        // stronghold_5.
        string buildingId = buildingItem.mType + "_" + buildingItem.mLevel.ToString();
        buildingInfo = ConfigManager.inst.DB_Building.GetData(buildingId);
        Show();
    }
}
