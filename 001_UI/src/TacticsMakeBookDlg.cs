/*
 * Shows the cost of producing the player's next tactics book and sends the request to produce it,
 * either normally or instantly for gold. The cost comes from the DB_ArmySkillPoints entry keyed by
 * total_book + 1, after benefit adjustments. OnOpen records the first war_rally building id and
 * the target level. OnShow subscribes to data, job and benefit events and calls Init. Init
 * computes the gold costs, calls SetDetails (whose ResetData destroys the old rows), then adds
 * requirement rows that stack downward from a shared Y cursor. Server replies only set flags, and
 * Update acts on them on a later frame; OnHide removes the subscriptions.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CityConsruction;
/// <summary>
/// Init rebuilds all of its state on each show, benefit change, city map change and job removal, so
/// the private fields below reflect only the latest pass.
/// </summary>
public class TacticsMakeBookDlg : UI.Dialog
{
    /// <summary>
    /// Shows boostSeconds from SetDetails as a time string.
    /// </summary>
    public UILabel mConstructionTimeBoost;

    /// <summary>
    /// Shows the instant-build gold cost, tinted by whether the player's currency covers it.
    /// </summary>
    public UILabel mInstantBuildValue;

    /// <summary>
    /// Chooses which template row AddRequirement clones and how its text is built; NONE has no case
    /// there, so callers pass only the other eight values.
    /// </summary>
    public enum Requirement
    {
        NONE,
        FOOD,
        WOOD,
        SILVER,
        ORE,
        BUILDING,
        ITEM,
        QUEUE,
        LIMIT
    }

    public enum Rewards
    {
        NONE,
        HERO_XP,
        POWER,
        DEFAULT
    }

    /// <summary>
    /// Template rows, each cloned under its own parent by AddRequirement; mQueueFullReqBtn's
    /// position also sets the top of the row stack in ResetData.
    /// </summary>
    public GameObject mQueueFullReqBtn,
                      mBuildingReqBtn,
                      mWoodReqBtn,
                      mFoodReqBtn,
                      mSilverReqBtn,
                      mOreReqBtn,
                      mItemReqBtn,
                      mBuildLimitReqBtn;
    public UIButton mBuildBtn, mInstBuidBtn, mActionBtn;
    public UILabel mBuildLabel, mInstBuildLabel, mInstBuildFreeLabel, mInstBuildFreeValueLabel;
    public UIButton mInstBuildFreeBt, mInfoBt;
    public UILabel mTotalTacticsPointLabel;
    public GameObject mFinalNode;
    public GameObject mQueueSpeedupPopup;
    public UIScrollView sv;
    public Color color = Color.white;
    public UILabel currentOwn;
    public UILabel totalOwn;
    private GameObject _targetPlot;
    private System.Action _onFinished;
    /// <summary>
    /// Every row clone that AddRequirement creates, kept so ResetData can destroy them before the
    /// next pass.
    /// </summary>
    private List<GameObject> _requirements = new List<GameObject>();
    /// <summary>
    /// Both are cleared at the start of each Init pass and handed to BuildingResPopUp in
    /// OnBenefitChange; m_lackRes maps an icon path to the missing amount, and since Dictionary.Add
    /// throws on a duplicate key, each icon path can be recorded once per pass.
    /// </summary>
    private Dictionary<string, long> m_lackitem = new Dictionary<string, long>(1);
    private Dictionary<string, long> m_lackRes = new Dictionary<string, long>(4);
    /// <summary>
    /// Cost inputs for ItemBag.CalculateCost ("time", "resources", "items", "jobType"). Init
    /// removes "time" before the second cost, and the table is also passed to the resource popup.
    /// </summary>
    private Hashtable requireHT = new Hashtable();
    /// <summary>
    /// Gold spent by InstantSpendGold; SetDetails copies it from Init's cost, and a choice in the
    /// shortage popup of OnInstBuildPressed can overwrite it.
    /// </summary>
    private int _instBuildAmount;
    private bool bQueueIsFull;
    /// <summary>
    /// Set by Init when any item or resource row is short; it sends OnBuildPressed to the shortage
    /// popup instead of building directly.
    /// </summary>
    private bool bshowPopup;
    /// <summary>
    /// _requirementsY is the running Y cursor that AdjustHeight moves down as rows are stacked.
    /// </summary>
    private float _requirementsY, _rewardsY;
    private CityManager.BuildingItem _buildingItem;
    /// <summary>
    /// Benefit-adjusted refining time in seconds, used for the buy-queue popup in
    /// OnSpeedUpBtnPressed.
    /// </summary>
    private double speedTime;
    [Tooltip("The build zoom distance")]
    private int gold;
    /// <summary>
    /// Fills the header labels and button visibility, then clears all requirement rows, so rows
    /// must be added after this call; of its parameters, the body reads only onFinished,
    /// instBuildAmount and boostSeconds.
    /// </summary>
    public void SetDetails(CityManager.BuildingItem buildingItem,
        string iconStr,
        long buildingLevel,
        double normalSeconds,
        double boostSeconds,
        int instBuildAmount,
        string buildingName,
        GameObject targetPlot,
        int iLevel,
        string buildingClass,
        System.Action onFinished)
    {
        _onFinished = onFinished;
        _instBuildAmount = instBuildAmount;
        bQueueIsFull = false;

        mConstructionTimeBoost.text = Utils.ConvertSecsToString(boostSeconds);
        // Exactly one of the two instant buttons is active: a positive amount shows the paid
        // button, and zero or less shows the free one.
        NGUITools.SetActive(mInstBuidBtn.gameObject, instBuildAmount > 0);
        NGUITools.SetActive(mInstBuildFreeBt.gameObject, instBuildAmount <= 0);
        // For example, with 500 currency and an amount of 800 the value is drawn in Color.red, and
        // with 800 or more it uses the inspector color.
        if (GameEngine.Instance.PlayerData.hostPlayer.Currency >= instBuildAmount)
        {
            mInstantBuildValue.color = color;
        }
        else
        {
            mInstantBuildValue.color = Color.red;
        }
        mInstantBuildValue.text = Utils.FormatThousands(instBuildAmount.ToString());
        mInstBuildFreeValueLabel.text = Utils.XLAT("id_uppercase_free");

        // Refreshes the point label from TacticsPayload with the current total and the maximum
        // obtainable.
        mTotalTacticsPointLabel.text = Utils.XLAT("war_kings_secret_have_own", "0", TacticsPayload.Instance.GetTotalTacticsPoint(), "1", TacticsPayload.Instance.GetMaxTacticsPointCanGet());

        // Runs last, so rows from the previous pass are destroyed and the Y cursor returns to the
        // top before Init adds new rows.
        ResetData();
    }

    public void SetQueueFull()
    {
        bQueueIsFull = true;
    }

    /// <summary>
    /// return the created requirement obj
    /// </summary>
    /// <returns></returns>
    public GameObject AddRequirement(Requirement requirement, string icon, string name, double amount, double need, EventDelegate ed = null, double originNeed = 0)
    {
        GameObject requirementObj = null;

        switch (requirement)
        {
            case Requirement.FOOD:
                requirementObj = NGUITools.AddChild(mFoodReqBtn.transform.parent.gameObject, mFoodReqBtn);
                break;

            case Requirement.WOOD:
                requirementObj = NGUITools.AddChild(mWoodReqBtn.transform.parent.gameObject, mWoodReqBtn);
                break;

            case Requirement.SILVER:
                requirementObj = NGUITools.AddChild(mSilverReqBtn.transform.parent.gameObject, mSilverReqBtn);
                break;

            case Requirement.ORE:
                requirementObj = NGUITools.AddChild(mOreReqBtn.transform.parent.gameObject, mOreReqBtn);
                break;

            case Requirement.QUEUE:
                requirementObj = NGUITools.AddChild(mQueueFullReqBtn.transform.parent.gameObject, mQueueFullReqBtn);
                break;

            case Requirement.LIMIT:
                requirementObj = NGUITools.AddChild(mBuildLimitReqBtn.transform.parent.gameObject, mBuildLimitReqBtn);
                break;

            case Requirement.BUILDING:
                requirementObj = NGUITools.AddChild(mBuildingReqBtn.transform.parent.gameObject, mBuildingReqBtn);
                break;

            case Requirement.ITEM:
                requirementObj = NGUITools.AddChild(mItemReqBtn.transform.parent.gameObject, mItemReqBtn);
                break;
        }
        // Templates may sit inactive in the scene, so the clone is switched on explicitly.
        requirementObj.SetActive(true);

        // Placing the row here advances _requirementsY, so rows appear top to bottom in call
        // order.
        AdjustHeight(ref requirementObj);

        var requireBtn = requirementObj.GetComponent<ConstructionRequirementBtn>();

        var btn = requireBtn.mGetMoreBtn.GetComponent<UIButton>();
        // The clone carries the template's click list, so it is cleared first; with ed null the
        // get-more button has no handler.
        btn.onClick.Clear();
        if (ed != null)
        {
            btn.onClick.Add(ed);
        }

        switch (requirement)
        {
            case Requirement.FOOD:
            case Requirement.WOOD:
            case Requirement.SILVER:
            case Requirement.ORE:
                // Resource rows take their "have/need" text from DecurateString, which marks
                // shortages and benefit-changed costs with color tags.
                requireBtn.SetDetails(icon,
                                     DecurateString(amount, need, originNeed),
                                    null,
                                    amount >= need,
                                    true
                                );
                break;

            case Requirement.QUEUE:
                // Queue and limit rows are met while amount is below need: 1/2 counts as met,
                // while 2/2 shows the full-queue text.
                requireBtn.SetDetails(icon,
                                     Utils.ConvertNumberToNormalString((long)amount) + "/" + Utils.ConvertNumberToNormalString((long)need),
                                    amount < need ? "QUEUE" : I2.Loc.ScriptLocalization.Get("id_uppercase_queue_full"),
                                    amount < need,
                                    true
                                );
                // The button label depends on current construction jobs and free speed-up time, as
                // worked out by GetQueueRequireLabelString.
                requireBtn.SetLabel(GetQueueRequireLabelString());
                break;

            case Requirement.LIMIT:
                // Same layout as the queue row but with fixed English text and false as the last
                // SetDetails argument.
                requireBtn.SetDetails(icon,
                                     Utils.ConvertNumberToNormalString((long)amount) + "/" + Utils.ConvertNumberToNormalString((long)need),
                                    amount < need ? "LIMIT" : "LIMIT FULL",
                                    amount < need,
                                    false
                                );
                break;

            case Requirement.BUILDING:
                // Shows the required level, for example need 15 gives "LV.15", with name as the
                // building's display name.
                requireBtn.SetDetails(icon,
                                     "LV." + need.ToString(),
                                     name,
                                     amount >= need,
                                     true);
                requireBtn.SetLabel(I2.Loc.ScriptLocalization.Get("construction_requirements_go_to"));
                break;

            case Requirement.ITEM:
                // Here name carries the id string; DatabaseTools.UpdateData fills idInternal from
                // it, which is tried first as a shop entry and otherwise as an item id.
                long idInternal = 0;
                DB.DatabaseTools.UpdateData(name, ref idInternal);
                var shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(idInternal);
                ItemStaticInfo item;
                if (shopInfo != null)
                {
                    item = ConfigManager.inst.DB_Items.GetItem(shopInfo.Item_InternalId);
                }
                else
                {
                    item = ConfigManager.inst.DB_Items.GetItem(idInternal);
                }

                // Amounts print through double.ToString, so a count of 3 against a need of 5 shows
                // "3/5".
                requireBtn.SetDetails(icon,
                                      amount.ToString() + "/" + need.ToString(),
                                      Utils.XLAT(item.Loc_Name_Id),
                                      amount >= need,
                                      true);
                requireBtn.SetShopInfo(shopInfo);
                requireBtn.SetItemInfo(item);
                requireBtn.SetRequirement(amount, need);
                // The "get more" label appears only when the player holds fewer than needed.
                if (amount < need)
                {
                    requireBtn.SetLabel(I2.Loc.ScriptLocalization.Get("construction_requirements_get_more"));
                }
                // Tags the row with the item's iapID through RequireComponent.AddTagLabel.
                UICompnent.RequireComponent.AddTagLabel(requireBtn.gameObject, item.iapID);
                
                break;

            default:
                break;
        }

        _requirements.Add(requirementObj);
        return requirementObj;
    }

    /// <summary>
    /// Builds "amount/need" with NGUI color tags. The amount is wrapped in the first tag and closed
    /// with [-] when short. The need gets the green-coded tag when it is below originNedd and the
    /// first tag when it is above. For amount 800, need 900 and original 1000 the result is
    /// "[e71200]800[-]/[00ff00]900". Both numbers are cut to long first, so 799.6 prints as 799,
    /// and when originNedd is left at 0 any positive need takes the first tag.
    /// </summary>
    private string DecurateString(double amount, double need, double originNedd = 0)
    {
        var color1 = "[e71200]";
        var color2 = "[-]";
        var color3 = "[00ff00]";
        var patten = "{0}{1}{2}/{3}{4}";
        var finalStr1 = amount < need ? color1 : string.Empty;
        var strAmount = Utils.ConvertNumberToNormalString((long)amount);
        var finalStr2 = amount < need ? color2 : string.Empty;
        var color = String.Empty;
        if (need < originNedd)
        {
            color = color3;
        }
        else if (need > originNedd)
        {
            color = color1;
        }
        var strNeed = Utils.ConvertNumberToNormalString((long)need);
        return string.Format(patten, finalStr1, strAmount, finalStr2, color, strNeed);
    }

    /// <summary>
    /// Moves the cursor down half the row height, centres the row there, then moves another half,
    /// so rows touch without gaps. For a cursor at 100 and a row height of 80, the row centre is 60
    /// and the cursor ends at 20; integer halving of an odd height such as 75 moves it 37 twice.
    /// </summary>
    private void AdjustHeight(ref GameObject prefab)
    {
        _requirementsY -= prefab.GetComponent<UIWidget>().height / 2;
        Utils.SetLPY(prefab, _requirementsY);
        _requirementsY -= prefab.GetComponent<UIWidget>().height / 2;
    }

    /// <summary>
    /// Clears the unbuyable-item marker, destroys every row clone (Unity destroys them at the end
    /// of the frame) and puts the cursor at the top edge of the queue template, so the first row's
    /// top lines up with it.
    /// </summary>
    public void ResetData()
    {
        itemLackCannotBuy = null;
        for (int i = _requirements.Count - 1; i >= 0; --i)
        {
            UnityEngine.Object.Destroy(_requirements[i]);
        }
        _requirements.Clear();
        _requirementsY = mQueueFullReqBtn.transform.localPosition.y + mQueueFullReqBtn.GetComponent<UIWidget>().height / 2;
    }

    /// <summary>
    /// Both close paths clear the rows before leaving the dialog.
    /// </summary>
    public void OnCloseBtnPressed()
    {
        ResetData();
        UI.UIManager.inst.CloseDlg();
    }
    public void OnBackBtnPressed()
    {
        ResetData();
        UI.UIManager.inst.BackToPreDlg();
    }

    /// <summary>
    /// Each get-more resource button publishes the HUD resource-click event for its resource type
    /// and leaves the response to whatever listens.
    /// </summary>
    public void OnGetMoreFoodBtnPressed()
    {
        GameEngine.Instance.events.Publish_onCityHUDResourceClicked(CityManager.ResourceTypes.FOOD);
    }

    public void OnGetMoreWoodBtnPressed()
    {
        GameEngine.Instance.events.Publish_onCityHUDResourceClicked(CityManager.ResourceTypes.WOOD);
    }

    public void OnGetMoreSilverBtnPressed()
    {
        GameEngine.Instance.events.Publish_onCityHUDResourceClicked(CityManager.ResourceTypes.SILVER);
    }

    public void OnGetMoreOreBtnPressed()
    {
        GameEngine.Instance.events.Publish_onCityHUDResourceClicked(CityManager.ResourceTypes.ORE);
    }



    /// <summary>
    /// Looks up the next book's config entry again and opens the IAP group of its first required
    /// item; when no next entry exists, nothing happens.
    /// </summary>
    public void GetMoreOfItemPressed()
    {
        var dbData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        var nextVal = (dbData.total_book + 1).ToString();
        var buildingStaticInfo = ConfigManager.inst.DB_ArmySkillPoints.Get(nextVal);
        if (buildingStaticInfo != null)
        {
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(buildingStaticInfo.item_id_1);
            AvalonArtifactManager.ShowIAPByGroupID(itemInfo.iapID);
        }
    }

    /// <summary>
    /// Rebuilds the dialog after a successful purchase; on failure it leaves the dialog as it is.
    /// </summary>
    private void OnBuyCallBack(bool success, object data)
    {
        if (success)
        {
            Init();
        }
    }

    /// <summary>
    /// Shows the store-limit toast for 3 seconds.
    /// </summary>
    public void OnInfoButtonClick()
    {
        UI.UIManager.inst.toast.Show(Utils.XLAT("toast_war_kings_secret_store_limlit"), null, 3, true);
    }

    /// <summary>
    /// With at least one building under construction, it works on the building from
    /// FindFreeBuildQueueFluxBuilding. It subtracts free speed-up time from the job's time left:
    /// 600 s left and 300 s free leaves 300 s to pay for, while 200 s left gives -100 and the timer
    /// bar's free action runs instead. Without the extra-build-queue job it opens the
    /// get-more-queue flow; otherwise it opens a gold confirmation wired to ConFirmCallBack. With
    /// no building in progress it opens the buy-queue popup.
    /// </summary>
    public void OnSpeedUpBtnPressed()
    {
        if (CityManager.inst.GetBuildingsInFlux() >= 1)
        {
            var buildItem = CityManager.inst.FindFreeBuildQueueFluxBuilding();
            
            GoldConsumePopup.Parameter param = new GoldConsumePopup.Parameter();
            Hashtable param2 = new Hashtable();
            // With no unfinished job for the building, the press does nothing.
            JobHandle job = JobManager.Instance.GetUnfinishedJob(buildItem.mBuildingJobID);
            if (job == null)
            {
                return;
            }
            long jobLeftTime = job.LeftTime();
            int nFreetime = CityManager.inst.GetFreeSpeedUpTime();
            long finalTime = jobLeftTime - nFreetime;
            if (finalTime <= 0)
            {
                var buildingController = CitadelSystem.inst.GetBuildControllerFromBuildingItem(buildItem);
                CityTimerbar ctb = buildingController.transform.GetComponentInChildren<CityTimerbar>();
                
                if (null != ctb)
                    Utils.ExecuteInSecs(0.01f, () => ctb.OnFreeBtnPressed());
                              
                return;
            }
            JobHandle oneMoreBQ = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_ONE_MORE_BUILD_QUEUE);
            if (oneMoreBQ == null)
            {
                BuildQueueManager.Instance.GetMoreQueueTime(null);
                return;
            }
            // The popup's cost is computed from the "time" and "job" keys, while ConFirmCallBack
            // recomputes it with "time" and "jobType".
            param2.Add("time", finalTime);
            param2.Add("job", buildItem.mBuildingJobID);
            int result = ItemBag.CalculateCost(param2);
            param.confirmButtonClickEvent = new System.Action(ConFirmCallBack);
            param.lefttime = jobLeftTime;
            param.goldNum = result;
            param.jobId = buildItem.mBuildingJobID;
            param.freetime = nFreetime;
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("num", result.ToString());
            param.description = I2.Loc.ScriptLocalization.GetWithPara("confirm_gold_spend_cooldown_instant_desc", para);
            UI.UIManager.inst.OpenPopup("GoldConsumePopup", param);
        }
        else
        {
            ShopStaticInfo shopStaticInfo = ConfigManager.inst.DB_Shop.GetShopData("shopitem_build_queue_middle");
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(shopStaticInfo.Item_InternalId);
            BuildQueueManager.Instance.GetMoreQueueTime(new BuildQueuePopup.Parameter()
            { 
                showLimit = true,
                needTimeString = Utils.FormatTime((int)speedTime, false, false, true),
                remainTimeString = Utils.FormatTime(BuildQueueManager.Instance.GetRemainQueueTime(), false, false, true),
                buyCount = Mathf.Max(1, Mathf.CeilToInt(((int)speedTime - BuildQueueManager.Instance.GetRemainQueueTime()) / itemInfo.Value))
            });
        }
    }

    /// <summary>
    /// Recomputes the cost when the player confirms, because the job's time has run on since the
    /// popup opened. It then sends City:speedUpByGold with an empty reply handler, so any refresh
    /// comes from the subscribed job events. If the job has already ended, it presses the timer
    /// bar's free button instead.
    /// </summary>
    private void ConFirmCallBack()
    {
        
        CityManager.BuildingItem buildItem = CityManager.inst.FindFreeBuildQueueFluxBuilding();
        if (buildItem != null)
        {
            var buildingController = CitadelSystem.inst.GetBuildControllerFromBuildingItem(buildItem);
            JobHandle job = JobManager.Instance.GetUnfinishedJob(buildItem.mBuildingJobID);
            if (job != null)
            {
                Hashtable param2 = new Hashtable();
                long nTimeValue = job.LeftTime();

                int nFreeTime = CityManager.inst.GetFreeSpeedUpTime();

                nTimeValue = nTimeValue - nFreeTime;
                param2.Add("time", nTimeValue);
                param2.Add("jobType", job.GetJobEvent());
                int result = ItemBag.CalculateCost(param2);
                Hashtable param = new Hashtable();
                var serverJobId = job.ServerJobID;
                // A server job id of zero or less falls back to the building's own job id.
                if (serverJobId <= 0)
                {
                    serverJobId = buildItem.mBuildingJobID;
                }
                param.Add("job_id", serverJobId);
                param.Add("gold", result);
                RequestManager.inst.SendRequest("City:speedUpByGold", param, (bool ret, object data) => 
                {
                }, true);
            }
            else
            {
                CityTimerbar ctb = buildingController.transform.GetComponentInChildren<CityTimerbar>();
                if (null != ctb)
                    ctb.OnFreeBtnPressed();
            }
        }
    }

    /// <summary>
    /// Follows the same decision path as OnSpeedUpBtnPressed to label the queue row. It returns
    /// "free" when free time covers the job, "employ" without the extra-queue job, "speedup" with
    /// it, and "get more" when nothing is under construction.
    /// </summary>
    private string GetQueueRequireLabelString()
    {
        if (CityManager.inst.GetBuildingsInFlux() >= 1)
        {
            CityManager.BuildingItem buildItem = CityManager.inst.FindFreeBuildQueueFluxBuilding();
            JobHandle job = JobManager.Instance.GetJob(buildItem.mBuildingJobID);
            long jobLeftTime = job.LeftTime();
            int nFreetime = CityManager.inst.GetFreeSpeedUpTime();
            if ((jobLeftTime - nFreetime) > 0)
            {
                JobHandle oneMoreBQ = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_ONE_MORE_BUILD_QUEUE);
                if (oneMoreBQ == null)
                {
                    return Utils.XLAT("id_employ");
                }
                return I2.Loc.ScriptLocalization.Get("id_uppercase_speedup");
            }
            else
            {
                return Utils.XLAT("id_uppercase_free");
            }
        }
        return Utils.XLAT("id_uppercase_get_more");
    }

    /// <summary>
    /// Hides the queue speed-up popup first, then presses speed-up on the timer bar of the building
    /// whose construction ends soonest.
    /// </summary>
    public void OnQueueSpeedUpConfirmed()
    {
        OnQueueSpeedUpClosed();
        CityManager.BuildingItem buildItem = CityManager.inst.FindShortestFluxBuilding();
        if (buildItem != null)
        {
            var buildingController = CitadelSystem.inst.GetBuildControllerFromBuildingItem(buildItem);
            CityTimerbar ctb = buildingController.transform.GetComponentInChildren<CityTimerbar>();
            if (null != ctb)
                ctb.OnSpeedUpBtnPressed();
        }

    }

    public void OnQueueSpeedUpClosed()
    {
        mQueueSpeedupPopup.SetActive(false);
    }
   
    /// <summary>
    /// Recomputes the benefit-adjusted cost and refuses with a toast while the required building is
    /// below its level. If an item is missing that has no shop entry, or any row was short, it
    /// lists the item and all four resources for the shortage popup; the gold the player picks
    /// there is passed to NormalBuild. Otherwise it builds at once with no gold.
    /// </summary>
    public void OnBuildPressed()
    {
        var dbData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        var nextVal = (dbData.total_book + 1).ToString();
        var buildingStaticInfo = ConfigManager.inst.DB_ArmySkillPoints.Get(nextVal);
        if (buildingStaticInfo == null)
        {
            return;
        }
        var buildingStaticInfoTemp = buildingStaticInfo.Clone();
        buildingStaticInfoTemp.food = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfoTemp.food, "calc_army_skill_point_food_cost");
        buildingStaticInfoTemp.wood = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfoTemp.wood, "calc_army_skill_point_wood_cost");
        buildingStaticInfoTemp.ore = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfoTemp.ore, "calc_army_skill_point_ore_cost");
        buildingStaticInfoTemp.silver = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfoTemp.silver, "calc_army_skill_point_silver_cost");

        string type = null;
        // When req_id_1 is not a building id, type stays null and GetHighestBuildingLevelFor is
        // asked about null.
        if (ConfigManager.inst.DB_Building.GetData(buildingStaticInfoTemp.req_id_1) != null)
        {
            type = ConfigManager.inst.DB_Building.GetData(buildingStaticInfoTemp.req_id_1).Type;
        }

        int currentLevel = CityManager.inst.GetHighestBuildingLevelFor(type);
        int reqLevel = buildingStaticInfoTemp.req_value_1;
        if (currentLevel < reqLevel)
        {
            UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.GetWithMultyContents("war_kings_secret_upgrade_war_hall", true, reqLevel.ToString()));
            return;
        }

        if (itemLackCannotBuy != null || bshowPopup)
        {
            var lackItemList = new List<ResourceVO>();
            var itemData = new ResourceVO(ResourceType.Item, buildingStaticInfoTemp.item_id_1, buildingStaticInfoTemp.item_value_1);
            lackItemList.Add(itemData);
            var lackResFoodData = new ResourceVO(ResourceType.Food, -1, buildingStaticInfoTemp.food);
            lackItemList.Add(lackResFoodData);
            var lackResWoodData = new ResourceVO(ResourceType.Wood, -1, buildingStaticInfoTemp.wood);
            lackItemList.Add(lackResWoodData);
            var lackResSilverData = new ResourceVO(ResourceType.Silver, -1, buildingStaticInfoTemp.silver);
            lackItemList.Add(lackResSilverData);
            var lackResOreData = new ResourceVO(ResourceType.Ore, -1, buildingStaticInfoTemp.ore);
            lackItemList.Add(lackResOreData);
            List<ResourceVO> lackList = null;
            var state = RequireResourceManager.Instance.GetResourceState(lackItemList, ref lackList);
            RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, I2.Loc.ScriptLocalization.Get("construction_build_notenoughresource"), I2.Loc.ScriptLocalization.Get("war_kings_secret_not_enough_material"), lackList, I2.Loc.ScriptLocalization.Get("war_kings_secret_get_one_button"), ((double chosenValue) =>
            {
                NormalBuild((long)chosenValue);
            }));
        }
        else
        {
            NormalBuild();
        }
    }

    /// <summary>
    /// Refuses with the not-enough-gold tip when the chosen gold exceeds currency; otherwise sends
    /// a normal research request that spends that gold.
    /// </summary>
    private void NormalBuild(long gold = 0)
    {
        if (gold > PlayerData.inst.hostPlayer.Currency)
        {
            OperationTrace.TraceClickGetMoreButton(this.name);
            Utils.ShowNotEnoughGoldTip();
            return;
        }
        ResearchBook(false, gold);
    }

    /// <summary>
    /// Uses the same next-book lookup and building-level gate as OnBuildPressed, but uses
    /// unadjusted costs. A missing item with no shop entry opens the shortage popup for that item
    /// alone, and the chosen gold becomes _instBuildAmount. Otherwise a gold confirmation shows the
    /// instBuildAmount field, which SetDetails copied into _instBuildAmount during Init.
    /// </summary>
    public void OnInstBuildPressed()
    {
        var dbData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        var nextVal = (dbData.total_book + 1).ToString();
        var buildingStaticInfo = ConfigManager.inst.DB_ArmySkillPoints.Get(nextVal);
        if (buildingStaticInfo == null)
        {
            return;
        }

        string type = null;
        if (ConfigManager.inst.DB_Building.GetData(buildingStaticInfo.req_id_1) != null)
        {
            type = ConfigManager.inst.DB_Building.GetData(buildingStaticInfo.req_id_1).Type;
        }

        int currentLevel = CityManager.inst.GetHighestBuildingLevelFor(type);
        int reqLevel = buildingStaticInfo.req_value_1;
        if (currentLevel < reqLevel)
        {
            UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.GetWithMultyContents("war_kings_secret_upgrade_war_hall", true, reqLevel.ToString()));
            return;
        }

        if (itemLackCannotBuy != null)
        {
            var lackItemList = new List<ResourceVO>();
            var itemData = new ResourceVO(ResourceType.Item, buildingStaticInfo.item_id_1, buildingStaticInfo.item_value_1);
            lackItemList.Add(itemData);
            List<ResourceVO> lackList = null;
            var state = RequireResourceManager.Instance.GetResourceState(lackItemList, ref lackList);
            RequireResourceManager.Instance.OpenNotEnoughResourcePopUp(state, I2.Loc.ScriptLocalization.Get("construction_build_notenoughresource"), I2.Loc.ScriptLocalization.Get("war_kings_secret_not_enough_material"), lackList, I2.Loc.ScriptLocalization.Get("war_kings_secret_get_one_button"), ((double chosenValue) =>
            {
                _instBuildAmount = (int)chosenValue;
                InstantSpendGold();
            }));
        }
        else
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("num", instBuildAmount.ToString());
            string desc = I2.Loc.ScriptLocalization.GetWithPara("confirm_gold_spend_upgrade_instant_desc", para);
            UI.UIManager.inst.OpenPopup("GoldConsumePopup", new GoldConsumePopup.Parameter() {
                confirmButtonClickEvent = () => 
                {
                    InstantSpendGold();
                },
                description = desc,
                goldNum = instBuildAmount
            });
        }
    }

    /// <summary>
    /// Sends the instant request only when currency covers _instBuildAmount; otherwise it publishes
    /// the gold HUD click so the player is sent to get more gold.
    /// </summary>
    public void InstantSpendGold()
    {
        if (GameEngine.Instance.PlayerData.hostPlayer.Currency >= _instBuildAmount)
        {
            ResearchBook(true, _instBuildAmount);
        }
        else
        {
            GameEngine.Instance.events.Publish_onCityHUDResourceClicked(CityManager.ResourceTypes.GOLD);
        }
    }

    /// <summary>
    /// Set from the request callback and read and cleared in Update, so the UI work for a reply
    /// happens on a later frame.
    /// </summary>
    bool _instantResearchReturned, _normalResearchReturned;
    /// <summary>
    /// Sends instant, gold and the war_rally building id stored by OnOpen. Only a successful reply
    /// raises a flag; a failed one changes nothing here.
    /// </summary>
    void ResearchBook(bool instant, long gold = 0)
    {
        Hashtable hashtable = new Hashtable();
        hashtable["instant"] = instant;
        hashtable["gold"] = gold;
        hashtable["building_id"] = _buildingid;
        RequestManager.inst.SendRequest("Tactics:researchBook", hashtable, (bool result, object data) =>
        {
            if (result)
            {
                if (instant)
                {
                    _instantResearchReturned = true;
                }
                else
                {
                    _normalResearchReturned = true;
                }
            }
        }, true);
    }

    /// <summary>
    /// An instant result shows a toast and rebuilds the dialog so the next book's cost appears. A
    /// normal result shows a toast, plays the build sound and closes the dialog.
    /// </summary>
    void Update()
    {
        if (_instantResearchReturned)
        {
            _instantResearchReturned = false;
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_kings_secret_get_one"));
            Init();
        }

        if (_normalResearchReturned)
        {
            _normalResearchReturned = false;
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_kings_secret_start_learning"));
            AudioManager.Instance.PlaySound("sfx_building_begin", false);
            OnCloseBtnPressed();
        }
    }


    

    /// <summary>
    /// Reloads the next book's config, applies benefit multipliers to the four resource costs and
    /// the refining time, and computes the two gold costs. It then calls SetDetails, adds rows for
    /// the building, the item and each positive resource, and enables the buttons.
    /// </summary>
    private void Init()
    {
        NGUITools.SetActive(mFinalNode, false);
        GreyUtility.Grey(mInfoBt.gameObject, true);
        mTotalTacticsPointLabel.text = Utils.XLAT("war_kings_secret_have_own", "0", TacticsPayload.Instance.GetTotalTacticsPoint(), "1", TacticsPayload.Instance.GetMaxTacticsPointCanGet());
        var dbData = DB.DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        // The next book's key is the total produced plus one, so a total_book of 4 reads entry
        // "5".
        var nextVal = (dbData.total_book + 1).ToString();
        var buildingStaticInfo = ConfigManager.inst.DB_ArmySkillPoints.Get(nextVal);
        ArmySkillPointsInfo buildingStaticInfoTemp = null;
        if (buildingStaticInfo != null)
        {
            // Adjusted costs go into the value returned by Clone, while buildingStaticInfo keeps
            // the unadjusted figures that are later passed as originNeed for the cost coloring.
            buildingStaticInfoTemp = buildingStaticInfo.Clone();
            buildingStaticInfoTemp.food = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfo.food, "calc_army_skill_point_food_cost");
            buildingStaticInfoTemp.wood = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfo.wood, "calc_army_skill_point_wood_cost");
            buildingStaticInfoTemp.ore = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfo.ore, "calc_army_skill_point_ore_cost");
            buildingStaticInfoTemp.silver = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(buildingStaticInfo.silver, "calc_army_skill_point_silver_cost");
        }
        // No entry exists for the next book, so the build controls and list are hidden and the
        // final node is shown.
        if (buildingStaticInfoTemp == null)
        {
            NGUITools.SetActive(mBuildBtn.gameObject, false);
            NGUITools.SetActive(mInstBuidBtn.gameObject, false);
            NGUITools.SetActive(sv.gameObject, false);
            NGUITools.SetActive(mActionBtn.gameObject, false);
            NGUITools.SetActive(mFinalNode, true);
            return;
        }

        currentOwn.text = I2.Loc.ScriptLocalization.GetWithMultyContents("war_kings_secret_now_own", true, dbData.current_book.ToString());
        totalOwn.text = I2.Loc.ScriptLocalization.GetWithMultyContents("war_kings_secret_have_own", true, dbData.total_book.ToString());
        sv.ResetPosition();
        string iconStr = null;

        m_lackRes.Clear();
        m_lackitem.Clear();
        requireHT.Clear();

        Hashtable resourceHT = new Hashtable();
        resourceHT[ItemBag.ItemType.food] = buildingStaticInfoTemp.food;
        resourceHT[ItemBag.ItemType.wood] = buildingStaticInfoTemp.wood;
        resourceHT[ItemBag.ItemType.silver] = buildingStaticInfoTemp.silver;
        resourceHT[ItemBag.ItemType.ore] = buildingStaticInfoTemp.ore;

        Hashtable itemHT = new Hashtable();
        itemHT[buildingStaticInfoTemp.item_id_1] = buildingStaticInfoTemp.item_value_1;

        double secTemp = buildingStaticInfoTemp.refining_time;
        // The refining time is cut to int before adjustment, so 90.7 s is passed as 90.
        speedTime = ConfigManager.inst.DB_BenefitCalc.GetFinalData((int)secTemp, "calc_army_skill_point_refining_time");

        double sec = speedTime;

        // Clamps a negative adjusted time to zero before it enters the cost.
        if (sec <= 0)
            sec = 0;

        requireHT["time"] = sec;
        requireHT["resources"] = resourceHT;
        requireHT["items"] = itemHT;
        // Add is used here and cannot collide, because requireHT was cleared above.
        requireHT.Add("jobType", JobEvent.JOB_BUILDING_CONSTRUCTION);
        // The instant cost covers time, resources and items; with "time" removed, the next call
        // prices resources and items alone.
        instBuildAmount = ItemBag.CalculateCost(requireHT);
        requireHT.Remove("time");
        gold = ItemBag.CalculateCost(requireHT);
        // Rows are added only after this call, because SetDetails ends with ResetData, which would
        // destroy them.
        SetDetails(BuildingController.mSelectedBuildingItem, iconStr, _level, secTemp, speedTime, instBuildAmount, string.Empty, null, 0, _buildingid, null);
        var totalQueue = BuildQueueManager.Instance.AllowedBuildQueue(0);
        var resNeedEnough = true;
        var itemNeedEnough = true;
        bshowPopup = false;
        GameObject finalComponent = null;
        bool placeholdr = false;
        // BuildItemRequirement returns false only for a building below its level, so item
        // shortages keep the build buttons enabled and only set bshowPopup.
        if (!BuildItemRequirement(buildingStaticInfoTemp.req_id_1.ToString(), buildingStaticInfoTemp.req_value_1, ref placeholdr))
        {
            itemNeedEnough = false;
            resNeedEnough = false;
        }
        if (!BuildItemRequirement(buildingStaticInfoTemp.item_id_1.ToString(), buildingStaticInfoTemp.item_value_1, ref placeholdr))
        {
            itemNeedEnough = false;
            resNeedEnough = false;
        }

        var cityDb = DB.DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);

        // A resource row is added only when its adjusted cost is positive, and a shortfall is
        // stored through Convert.ToInt32. That rounds to nearest even, so a need of 1000 against
        // 250.5 held records 750, and a difference beyond int range makes it throw.
        if (buildingStaticInfoTemp.food > 0)
        {
            string iconString = "Texture/BuildingConstruction/food_icon";
            double curFood = cityDb.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.FOOD);
            finalComponent = AddRequirement(Requirement.FOOD,
                iconString,
                null,
                curFood,
                buildingStaticInfoTemp.food,
                new EventDelegate(OnGetMoreFoodBtnPressed),
                buildingStaticInfo.food
            );
            if (curFood < buildingStaticInfoTemp.food)
            {
                bshowPopup = true;
                m_lackRes.Add(iconString, Convert.ToInt32(buildingStaticInfoTemp.food - curFood));
            }
        }

        if (buildingStaticInfoTemp.wood > 0)
        {
            string iconString = "Texture/BuildingConstruction/wood_icon";
            double curWood = cityDb.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.WOOD);
            finalComponent = AddRequirement(Requirement.WOOD,
                iconString,
                null,
                curWood,
                buildingStaticInfoTemp.wood,
                new EventDelegate(OnGetMoreWoodBtnPressed),
                buildingStaticInfo.wood
            );
            if (curWood < buildingStaticInfoTemp.wood)
            {
                bshowPopup = true;
                m_lackRes.Add(iconString, Convert.ToInt32(buildingStaticInfoTemp.wood - curWood));
            }
        }

        if (buildingStaticInfoTemp.silver > 0)
        {
            string iconString = "Texture/BuildingConstruction/silver_icon";
            double curSliver = cityDb.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.SILVER);
            finalComponent = AddRequirement(Requirement.SILVER,
                iconString,
                null,
                curSliver,
                buildingStaticInfoTemp.silver,
                new EventDelegate(OnGetMoreSilverBtnPressed),
                buildingStaticInfo.silver
            );
            if (curSliver < buildingStaticInfoTemp.silver)
            {
                bshowPopup = true;
                m_lackRes.Add(iconString, Convert.ToInt32(buildingStaticInfoTemp.silver - curSliver));
            }
        }

        if (buildingStaticInfoTemp.ore > 0)
        {
            string iconString = "Texture/BuildingConstruction/ore_icon";
            double curOre = cityDb.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.ORE);
            finalComponent = AddRequirement(Requirement.ORE,
                iconString,
                null,
                curOre,
                buildingStaticInfoTemp.ore,
                new EventDelegate(OnGetMoreOreBtnPressed),
                buildingStaticInfo.ore
            );
            if (curOre < buildingStaticInfoTemp.ore)
            {
                bshowPopup = true;
                m_lackRes.Add(iconString, Convert.ToInt32(buildingStaticInfoTemp.ore - curOre));
            }
        }

        // The buttons are disabled only by a building-level shortfall; resource and item shortages
        // reach the popup flow when pressed.
        mBuildBtn.isEnabled = resNeedEnough;
        mInstBuildFreeBt.isEnabled = itemNeedEnough;
        mInstBuidBtn.isEnabled = itemNeedEnough;
    }

    /// <summary>
    /// Set by BuildItemRequirement only for a short item found directly by item id rather than
    /// through a shop entry, and cleared by ResetData.
    /// </summary>
    ItemStaticInfo itemLackCannotBuy;
    int itemLackNeedValue;
    int instBuildAmount;
    /// <summary>
    /// When set, OnBenefitChange closes it and opens a fresh BuildingResPopUp from the rebuilt
    /// data.
    /// </summary>
    UI.Popup resPopUp;

    /// <summary>
    /// Adds one row for idStr, resolving it first as a shop entry, then as an item id, and
    /// otherwise as a building. A reqValue of zero or less adds nothing and returns true. Item
    /// shortages are recorded in m_lackRes and bshowPopup, while only a building level below
    /// reqValue makes the result false.
    /// </summary>
    private bool BuildItemRequirement(string idStr, int reqValue, ref bool bResourceEmpty)
    {
        bool nResult = true;

        if (reqValue > 0)
        {
            long idInternal = -1;
            // On a failed parse TryParse leaves idInternal at 0, and that value is then looked up
            // as a shop entry and as an item.
            var isParseValid = long.TryParse(idStr, out idInternal);
            if (ConfigManager.inst.DB_Shop.GetShopDataByInternalId(idInternal) != null)
            {
                ShopStaticInfo shopInfo = ConfigManager.inst.DB_Shop.GetShopDataByInternalId(idInternal);
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(shopInfo.Item_InternalId);
                // The count comes from the shop entry's underlying item, which is also the item
                // whose name the row shows.
                long nCurrentItemCount = ItemBag.Instance.GetItemCount(shopInfo.Item_InternalId);
                string iconString = string.Format("Texture/ItemIcons/{0}", shopInfo.Image);
                int curValue = reqValue;

                GameObject finalComponent = AddRequirement(Requirement.ITEM,
                    iconString,
                    idStr,
                    nCurrentItemCount,
                    curValue,
                    new EventDelegate(GetMoreOfItemPressed)
                );
                if (nCurrentItemCount < curValue)
                {
                    bshowPopup = true;
                    m_lackRes.Add(iconString, curValue - nCurrentItemCount);
                }
            }
            else if (ConfigManager.inst.DB_Items.GetItem(idInternal) != null)
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(idInternal);
                long nCurrentItemCount = ItemBag.Instance.GetItemCount(itemInfo.internalId);
                string iconString = string.Format("Texture/ItemIcons/{0}", itemInfo.Image);
                int curValue = reqValue;

                GameObject finalComponent = AddRequirement(Requirement.ITEM,
                    iconString,
                    idStr,
                    nCurrentItemCount,
                    curValue,
                    new EventDelegate(GetMoreOfItemPressed)
                );
                if (nCurrentItemCount < curValue)
                {
                    // Only this branch marks the item as unbuyable, which later routes both build
                    // buttons to the shortage popup.
                    itemLackCannotBuy = itemInfo;
                    itemLackNeedValue = reqValue;
                    bshowPopup = true;
                    m_lackRes.Add(iconString, curValue - nCurrentItemCount);
                }
            }
            else
            {
                string building_type = string.Empty;
                long bId = 0;
                // bId is filled from idStr by DatabaseTools.UpdateData; building_type stays empty
                // when no building matches.
                DB.DatabaseTools.UpdateData(idStr, ref bId);
                if (idStr != string.Empty && null != ConfigManager.inst.DB_Building.GetData(bId))
                    building_type = ConfigManager.inst.DB_Building.GetData(bId).Type;

                // Config key is "<type>_<level>", so type T at reqValue 5 reads "T_5"; its image
                // path and display name fill the row.
                BuildingInfo reqBuildingInfo = ConfigManager.inst.DB_Building.GetData(building_type + "_" + reqValue.ToString());

                int curValue = CityManager.inst.GetHighestBuildingLevelFor(building_type);

                int curLevel = curValue;

                int reqLevel = reqValue;

                GameObject finalComponent = null;

                string iconString = "Prefab/UI/BuildingPrefab/ui_" + reqBuildingInfo.Building_ImagePath + "_l1";
                // A level of -1 makes the click focus a plot in zone "1" for a rural building or
                // "2" otherwise, so the building can be placed. Any other level focuses the
                // existing building with the id_upgrade title. Both paths close this dialog first.
                if (curValue != -1)
                {
                    finalComponent = AddRequirement(Requirement.BUILDING, iconString,
                    Utils.XLAT(reqBuildingInfo.Building_LOC_ID), curLevel, reqLevel, new EventDelegate(() =>
                    {
                        UI.UIManager.inst.cityCamera.UseBoundary = true;
                        OnCloseBtnPressed();
                        // The LOC id with "_name" removed serves as the building type for the
                        // focus command, which is wrapped in a LinkerPara and sent through
                        // LinkerHub.
                        string strpara = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(new LPFocusBuilding
                        {
                            buildingType = reqBuildingInfo.Building_LOC_ID.Replace("_name", string.Empty),
                            titleId = "id_upgrade"
                        });
                        string lpcmd = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(new LinkerPara
                        {
                            classname = "LPFocusBuilding",
                            content = strpara
                        });
                        LinkerHub.Instance.Distribute(lpcmd);
                    }));
                }
                else
                {
                    finalComponent = AddRequirement(Requirement.BUILDING, iconString,
                    Utils.XLAT(reqBuildingInfo.Building_LOC_ID), curLevel, reqLevel, new EventDelegate(() =>
                    {
                        UI.UIManager.inst.cityCamera.UseBoundary = true;
                        OnCloseBtnPressed();
                        string strpara = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(new LPFocusPlot
                        {
                            zone = "rural" == reqBuildingInfo.City_Zone ? "1" : "2",
                            buildingType = reqBuildingInfo.Type,
                        });
                        string lpcmd = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(new LinkerPara
                        {
                            classname = "LPFocusPlot",
                            content = strpara
                        });
                        LinkerHub.Instance.Distribute(lpcmd);
                    }));
                }

                // A level of -1 always counts as short here, since reqValue is positive on this
                // path.
                if (curValue < reqValue)
                {
                    nResult = false;
                }
            };
        }
        return nResult;
    }

    private void OnJobCreate(long jobID)
    {
        JobHandle job = JobManager.Instance.GetJob(jobID);
        if (job.GetJobEvent() == JobEvent.JOB_TACTICS)
        {
        }
    }
    private string _buildingid;
    private long _level;

    /// <summary>
    /// Open parameters; OnOpen reads tarLevel and targetPlot.
    /// </summary>
    public class Parameter : UI.Dialog.DialogParameter
    {
        public string buildingid;
        public long tarLevel;
        public UnityEngine.GameObject targetPlot;
    }

    /// <summary>
    /// Clears both reply flags so a reply left from an earlier opening does not fire. It takes the
    /// building id from the first war_rally building, so at least one must exist, and a parameter
    /// of another type makes param null.
    /// </summary>
    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        var param = orgParam as Parameter;

        _instantResearchReturned = false;
        _normalResearchReturned = false;
        var _builds = CityManager.inst.GetBuildingsByType("war_rally");
        _buildingid = _builds[0].mID.ToString();
        _level = param.tarLevel;
        _targetPlot = param.targetPlot;
    }

    /// <summary>
    /// Subscribes on show and unsubscribes in OnHide, so Init runs for data changes only while the
    /// dialog is visible; it then builds the contents once.
    /// </summary>
    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        DB.DBManager.inst.DB_CityMap.onDataChanged += OnCityDataChange;
        CityManager.inst.onResourcesUpdated += OnResourcesUpdated;
        JobManager.Instance.OnJobCreated += OnJobCreate;
        JobManager.Instance.OnJobRemove += OnJobRemove;
        DB.DBManager.inst.DB_Local_Benefit.onDataChanged += OnBenefitChange;
        Init();
    }
    /// <summary>
    /// Rebuilds with the new benefit values; if a resource popup is held, it closes it and reopens
    /// it with the refreshed shortfalls, requirement table and gold, and NormalBuild as its
    /// purchase callback.
    /// </summary>
    private void OnBenefitChange(string key)
    {
        Init();
        if (resPopUp != null)
        {
            resPopUp.Close();
            resPopUp = UI.UIManager.inst.OpenPopup("BuildingResPopUp", new BuildingResPopUp.Parameter()
            {
                lackItem = m_lackitem,
                lackRes = m_lackRes,
                action = mBuildLabel.text,
                requireRes = requireHT,
                gold = gold,
                buyResourCallBack = NormalBuild,
                title = I2.Loc.ScriptLocalization.Get("construction_build_notenoughresource"),
                content = I2.Loc.ScriptLocalization.Get("construction_build_notenoughresource_description")
            });
        }
    }
    private void OnResourcesUpdated(long food, long wood, long silver, long ore, long gold)
    {
    }

    private void OnCityDataChange(DB.CityMapData obj)
    {
        Init();
    }

    /// <summary>
    /// Init runs at the end of the frame instead of inside the job-removal callback.
    /// </summary>
    private void OnJobRemove(long jobID)
    {
        Utils.ExecuteAtTheEndOfFrame(Init);
    }

    /// <summary>
    /// Removes exactly the five handlers that OnShow added, so none outlive the visible dialog.
    /// </summary>
    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        DB.DBManager.inst.DB_CityMap.onDataChanged -= OnCityDataChange;
        CityManager.inst.onResourcesUpdated -= OnResourcesUpdated;
        JobManager.Instance.OnJobCreated -= OnJobCreate;
        JobManager.Instance.OnJobRemove -= OnJobRemove;
        DB.DBManager.inst.DB_Local_Benefit.onDataChanged -= OnBenefitChange;
    }
}
