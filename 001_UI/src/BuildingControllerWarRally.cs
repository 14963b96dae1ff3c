/*
 * Shows a floating tactics bubble above a city building and adds two circle-menu buttons to it.
 * InitBuilding creates the bubble hidden and subscribes OnSecondUpdate to the Oscillator's
 * secondEvent. Each tick then re-runs UpdateCollectionUI, which shows the bubble red, shows it
 * green or hides it. Dispose removes both subscriptions that InitBuilding added, so each
 * controller should be disposed once after it is initialised. AddActionButton builds the menu
 * entries; each entry's click checks the stronghold level against the "army_skill_open_level"
 * config and shows a toast instead of opening a dialog when the level is too low.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;


public class BuildingControllerWarRally : BuildingControllerNew
{
    /// <summary>
    /// Prefab loaded from TACTICS_BUBBLE_PATH; it is only used as the source for the instance
    /// below.
    /// </summary>
    private UnityEngine.GameObject m_Template;
    /// <summary>
    /// Bubble instance parented to this building; stays null when the prefab fails to load, so
    /// every later use checks it first.
    /// </summary>
    private UnityEngine.GameObject m_TacticsButton;
    private const string TACTICS_BUBBLE_PATH = "Prefab/City/CollectionTacticsUI";

    /// <summary>
    /// The time argument is ignored; each tick only re-evaluates the bubble state.
    /// </summary>
    void OnSecondUpdate(int time)
    {
        UpdateCollectionUI();
    }

    public override void InitBuilding()
    {
        base.InitBuilding();
        // The `as` cast gives null if the load returns nothing or a non-GameObject, and then no
        // bubble is created at all.
        m_Template = AssetManager.Instance.HandyLoad(TACTICS_BUBBLE_PATH, null) as GameObject;
        if (m_Template)
        {
            m_TacticsButton = UnityEngine.Object.Instantiate<GameObject>(m_Template);
            if (m_TacticsButton)
            {
                RenderUtils.SetSortingLayer(m_TacticsButton, SortingLayerDefination.CityBuildingUI, true);
                // Setting transform.parent keeps the world position, so the local offset and scale
                // are applied afterwards to place the bubble relative to the building.
                m_TacticsButton.transform.parent = transform;
                m_TacticsButton.transform.localPosition = new Vector3(0f, 50f, -10f);
                m_TacticsButton.transform.localScale = Vector3.one;
                // Starts hidden until the first tick decides which state it should show.
                m_TacticsButton.SetActive(false);
            }
        }
        onBuildingSelected += OnBuildingSelected;
        Oscillator.Instance.secondEvent += OnSecondUpdate;
    }

    public override void Dispose()
    {
        base.Dispose();
        onBuildingSelected -= OnBuildingSelected;
        Oscillator.Instance.secondEvent -= OnSecondUpdate;
    }

    /// <summary>
    /// Chooses the bubble state: red when the tactics red point is due, the level is met and
    /// IsPointEnough2Upgrade is true; green when every cost of the next book tier is affordable, no
    /// tactics point is being made and the level is met; hidden otherwise.
    /// </summary>
    private void UpdateCollectionUI()
    {
        DB.TacticsData tacticsData = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
        if (tacticsData == null)
        {
            return;
        }

        var hasRedPoint = TacticsPayload.Instance.ShouldRedPointShow();
        int openLevel = ConfigManager.inst.DB_GameConfig.GetIntValue("army_skill_open_level", 0);
        var match_level = CityManager.inst.mStronghold.mLevel >= openLevel;
        var mIsFull = TacticsPayload.Instance.IsPointEnough2Upgrade;

        // Config rows are keyed by the next book count as a string; with total_book 3 this looks
        // up row "4". A null row means there is no next tier, so only the red rule can apply here.
        ArmySkillPointsInfo asp_info = ConfigManager.inst.DB_ArmySkillPoints.Get((tacticsData.total_book + 1).ToString());
        if(asp_info == null)
        {
            if (m_TacticsButton)
            {
                if (hasRedPoint && match_level && mIsFull)
                {
                    CollectionTacticsUI collectionTacticetUI = m_TacticsButton.GetComponent<CollectionTacticsUI>();
                    collectionTacticetUI.SetBubbleType(CollectionTacticsUI.BubbleType.BubbleType_Red);
                    m_TacticsButton.SetActive(true);
                }
                else
                {
                    m_TacticsButton.SetActive(false);
                }
            }
            return;
        }
        bool haveEnough = false;
        ItemStaticInfo cost_item_data1 = ConfigManager.inst.DB_Items.GetItem(asp_info.item_id_1);
        long val = ItemBag.Instance.GetItemCount(cost_item_data1.internalId);
        int costValue1 = asp_info.item_value_1;
        // The owned item count (a long) is compared against the tier's item cost (an int).
        haveEnough = val >= costValue1;

        bool haveFood = false;
        DB.CityData cityData = DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);
        // City resources are doubles compared against long costs; for example, 999.5 food against
        // a cost of 1000 counts as not enough.
        double val2 = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.FOOD);
        long costValue2 = asp_info.food;
        haveFood = val2 >= costValue2;

        bool haveWood = false;
        double val3 = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
        long costValue3 = asp_info.wood;
        haveWood = val3 >= costValue3;

        bool haveSilver = false;
        double val4 = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.SILVER);
        long costValue4 = asp_info.silver;
        haveSilver = val4 >= costValue4;

        bool haveOre = false;
        double val5 = cityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.ORE);
        long costValue5 = asp_info.ore;
        haveOre = val5 >= costValue5;

        // Red is checked first, so it wins whenever both the red and green conditions hold.
        if (hasRedPoint && match_level && mIsFull)
        {
            if (m_TacticsButton)
            {
                CollectionTacticsUI collectionTacticetUI = m_TacticsButton.GetComponent<CollectionTacticsUI>();
                collectionTacticetUI.SetBubbleType(CollectionTacticsUI.BubbleType.BubbleType_Red);
                m_TacticsButton.SetActive(true);
            }
        }
        else if (haveEnough && haveFood && haveWood && haveSilver && haveOre && !TacticsPayload.Instance.IsTacticsPointMaking() && match_level)
        {
            // The green state also requires that IsTacticsPointMaking is false; otherwise the
            // bubble is hidden even when all costs are affordable.
            if (m_TacticsButton)
            {
                CollectionTacticsUI collectionTacticetUI = m_TacticsButton.GetComponent<CollectionTacticsUI>();
                collectionTacticetUI.SetBubbleType(CollectionTacticsUI.BubbleType.BubbleType_Gree);
                m_TacticsButton.SetActive(true);
            }
        }
        else
        {
            if (m_TacticsButton)
            {
                m_TacticsButton.SetActive(false);
            }
        }
    }

    public override void AddActionButton(ref List<CityCircleBtnPara> ftl)
    {
        // Without a building item nothing is added, not even the base buttons.
        if (this.mBuildingItem == null)
        {
            return;
        }
        base.AddActionButton(ref ftl);
        // Captured by both click lambdas, which compare it with the stronghold level at click time
        // rather than when the menu is built.
        int targetLvl = ConfigManager.inst.DB_GameConfig.GetIntValue("army_skill_open_level", 0);
        // 智慧才干
        CityCircleBtnPara p;
        {
            bool hasSkillRedPoint = false;
            bool showButton = true;
            // With no tactics data the first button is still shown, just without a red point.
            DB.TacticsData tacticsData = DBManager.inst.DB_Tactics.Get(PlayerData.inst.uid);
            if(tacticsData != null)
            {
                ArmySkillPointsInfo asp_info = ConfigManager.inst.DB_ArmySkillPoints.Get((tacticsData.total_book + 1).ToString());
                if (asp_info != null)
                {
                    ItemStaticInfo cost_item_data1 = ConfigManager.inst.DB_Items.GetItem(asp_info.item_id_1);
                    long val = ItemBag.Instance.GetItemCount(cost_item_data1.internalId);
                    int costValue1 = asp_info.item_value_1;
                    // Its red point only checks the item cost of the next tier, not the resource
                    // costs that UpdateCollectionUI also checks.
                    hasSkillRedPoint = val >= costValue1;
                }
                // The first button is left out of the menu whenever book_job_id is non-zero.
                if(tacticsData.book_job_id != 0)
                {
                    showButton = false;
                }
            }
            if(showButton)
            {
                AtlasType atlas = AtlasType.Gui_2;
                string icon = "icon_glory_upgrade";
                string title = "building_kings_secret";
                EventDelegate eventDelegate = new EventDelegate(() => 
                {
                    if (CityManager.inst.mStronghold.mLevel < targetLvl)
                    {
                        Dictionary<string, string> para = new Dictionary<string, string>();
                        // The "0" key fills the first placeholder of the localized unlock text
                        // with the required level; the toast shows for 3 seconds.
                        para.Add("0", targetLvl.ToString());
                        UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.GetWithPara("building_unlock_with_hall_of_war_level", para, true), null, 3f, true);
                        return;
                    }
                    OnKingsSceretClicked();
                }
                );
                p = new CityCircleBtnPara(atlas, icon, title, eventDelegate,
                    true, null, null, null, hasSkillRedPoint, null);
                ftl.Add(p);
            }
        }

        // 战术按钮
        CityCircleBtnPara q;
        {
            AtlasType atlas = AtlasType.Scene_UI;
            string icon = "icon_army_skill";
            string title = "building_war_library";
            EventDelegate eventDelegate = new EventDelegate(() =>
            {
                if (CityManager.inst.mStronghold.mLevel < targetLvl)
                {
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para.Add("0", targetLvl.ToString());
                    UI.UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.GetWithPara("building_unlock_with_hall_of_war_level", para, true), null, 3f, true);
                    return;
                }

                OnTacticsMainClicked();
            }
            );
            // The tactics button is always added; its red point shows if either payload check is
            // true.
            bool showRedPoint = TacticsPayload.Instance.ShouldRedPointShow() || TacticsPayload.Instance.HasTacticsBook2Get();
            q = new CityCircleBtnPara(atlas, icon, title, eventDelegate,
                true, null, null, null, showRedPoint, null);
            ftl.Add(q);
        }
    }

    internal void OnKingsSceretClicked()
    {
        // Sends the tactics book data request with a null payload; the make-book dialog opens from
        // the response callback.
        MessageHub.inst.GetPortByAction("Tactics:getTacticsBookData").SendRequest((Hashtable)null, (bool ret, object obj) => 
        {
            UI.UIManager.inst.OpenDlg("TacticsMakeBookDlg", new TacticsMakeBookDlg.Parameter(), true, true, true);
        },true);
    }

    public void OnTacticsMainClicked()
    {
        UI.UIManager.inst.OpenDlg("Tactics/TacticsMainDlg", null, true, true, true);
    }

    public override bool IsIdleState()
    {
        // This building never reports itself as idle.
        return false;
    }

    private void OnBuildingSelected()
    {
    }

    /// <summary>
    /// Opens the dragon knight profile dialog; nothing in this class subscribes it to a click.
    /// </summary>
    public void OnBubbleClicked()
    {
        UI.UIManager.inst.OpenDlg("DragonKnight/DragonKnightProfileDlg", null, true, true, true);
    }
}
