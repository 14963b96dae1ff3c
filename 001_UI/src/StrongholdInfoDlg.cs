/*
 * Builds and runs a stronghold information dialog with several pages. On open, Show rebuilds the
 * stronghold level table and the urban and rural building lists from cloned prefab rows, then
 * fills the city, combat and four resource summary panels from the city record, the config tables
 * and CityManager. Button handlers then switch which page GameObject is active and fill the combat
 * page or the shared resource sub-page when it is asked for, and the four resource handlers share
 * PropergateBuildingList to rebuild their rows. Cloned rows are tracked in items and
 * mBuildingItems and destroyed before each rebuild, so repeated opens do not stack rows.
 */
using UnityEngine;
using UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class StrongholdInfoDlg : UI.Dialog
{
	/// <summary>
	/// Row record read from the untyped ArrayLists that CityManager fills; the foreach loops over
	/// those lists cast each element to this type, so any other element type in them would throw
	/// InvalidCastException.
	/// </summary>
	public class BuildingLevelInfo
	{
		public string mName = string.Empty;
		/// <summary>
		/// Field initializers run before the constructor body, so these defaults are always
		/// replaced by the constructor arguments.
		/// </summary>
		public int mProductionRate = -1;
		public long mLevel = 0;
		
		public BuildingLevelInfo(string name, int productionRate, long level)
		{
			mName = name;
			mProductionRate = productionRate;
			mLevel = level;
		}
	}
	
	/// <summary>
	/// Label group for the combat page, filled by OnCombatPanelPressed. Show also reads
	/// mTotalTroops.text back, so until the combat page has been opened it copies whatever text the
	/// label already holds.
	/// </summary>
	[System.Serializable]
	public class CombatBonuses
	{
		public UILabel mTotalTroops;
		public UILabel mTroopMarches;
		public UILabel mTroopsPerMarch;
		public UILabel mMaxResourceLoad;
		public UILabel mUpKeep;
		public UILabel mTraps;
		public UILabel mWallTrapCapacity;
		public UILabel mReinforcement;
		public UILabel mHospitalized;
	}
	
	/// <summary>
	/// Hospital section of the combat page; OnCombatPanelPressed destroys every GameObject in
	/// mTroopInfo, clears the list and repositions the table before writing the wounded count.
	/// </summary>
	[System.Serializable]
	public class MyHospital
	{
		public UILabel mWounded;
		public UITable mHospitalTable;
		public GameObject mTroopItemPrefab;

		[HideInInspector]
		public ArrayList mTroopInfo = new ArrayList();
	}
	
	[System.Serializable]
	public class DetailsCityPanel
	{
		public UILabel mCityName;
		public UILabel mKingdom;
		public UILabel mLocation;
	}
	
	[System.Serializable]
	public class DetailsCombatPanel
	{
		public UILabel mTotalTroops;
		public UILabel mTotalMarches;
		public UILabel mTroopsPerMarch;
		public UILabel mMaxResourceLoad;
	}

	[System.Serializable]
	public class DetailsResourcePanel
	{
		public UILabel mOverallIncome;
		public UILabel mUpKeep;
		public UILabel mYouOwn;
		public UILabel mCityCapacity;
	}

	/// <summary>
	/// One label set shared by the food, wood, silver and ore handlers, each of which rewrites the
	/// labels it uses; mBuildingItems owns the rows cloned by PropergateBuildingList.
	/// </summary>
	[System.Serializable]
	public class ResourcesSubPage
	{
		public UISprite  mResourceIcon;
		public UILabel   mTitle;
		public UILabel   mSubTitle;
		public UILabel   mOverallIncome;
		public UILabel   mYouOwn;
		public UILabel   mCityCapacity;
		public UILabel   mUpKeep;
		public UILabel   mVIPResouceBonus;
		public UILabel   mHeroResourceBonus;
		public UILabel   mItemResourceBonus;
		public UILabel   mResearchBonus;
		public UILabel   mTotalBonus;
		public UILabel   mOwnedTitle;
		public GameObject mResourceBuildingPrefab;
		public UIWidget   mResourceBuildingContainer;

		[HideInInspector]
		public List<GameObject> mBuildingItems = new List<GameObject>();
	}

	public CombatBonuses mCombatBonuses = new CombatBonuses();
	public MyHospital mMyHospital = new MyHospital();
	public DetailsCityPanel mDetailsCityPanel = new DetailsCityPanel();
	public DetailsCombatPanel mDetailsCombatPanel = new DetailsCombatPanel();

	public DetailsResourcePanel mFoodResourcePanel = new DetailsResourcePanel();
	public DetailsResourcePanel mSilverResourcePanel = new DetailsResourcePanel();
	public DetailsResourcePanel mWoodResourcePanel = new DetailsResourcePanel();
	public DetailsResourcePanel mOreResourcePanel = new DetailsResourcePanel();
	public ResourcesSubPage mResourcesSubPage = new ResourcesSubPage();


	public UILabel mRunesLabel = null;
	public UILabel mSilverLabel = null;
	public GameObject mCombatPage = null;	
	public GameObject mDetailsPage = null;
	public GameObject mOverviewPage = null;
	public GameObject mResourcesPage = null;

	public GameObject mBuildingsPage = null;
	public GameObject mBuildingStatsItemPrefab = null;
	public GameObject mBuildingItemHeaderPrefab = null;
	public GameObject mBuildingItemPrefab = null;
	public GameObject mCityPanel = null;
	public GameObject mCombatPanel = null;
	public GameObject mFoodPanel = null;
	public GameObject mWoodPanel = null;
	public GameObject mSilverPanel = null;
	public GameObject mOrePanel = null;
	public UILabel mStrongholdLevel = null;
	public UILabel mOverviewStrongholdLevel = null;
	public UITexture mIcon = null;

	public GameObject mRenameCityPopup = null;
	
	/// <summary>
	/// Every GameObject cloned in Show, including level rows, urban and rural rows and the rural
	/// header clone, is kept here so the next Show can destroy them all before rebuilding.
	/// </summary>
	private List<GameObject> items = new List<GameObject>();
	
	/// <summary>
	/// Resets to the details page and rebuilds every dynamic part of the dialog from current data;
	/// OnOpen calls it after the base open.
	/// </summary>
	public void Show()
	{
		mBuildingsPage.SetActive(false);
		mOverviewPage.SetActive(false);
		mDetailsPage.SetActive(true);
		
		// Rows are laid out downward from the template's own local Y, one template height apart; a
		// template at y 0 with height 40 puts levels 1, 2 and 3 at 0, -40 and -80.
		float yVal = mBuildingStatsItemPrefab.transform.localPosition.y;
		float yOffset = mBuildingStatsItemPrefab.GetComponent<UIWidget>().height;
		foreach (GameObject item in items)
		{
			Destroy(item);
		}
		items.Clear();
		
		// One row per stronghold level, looked up by keys stronghold_1 to stronghold_N;
		// Benefit_Value_1 is shown as troops and Benefit_Value_2 as marches, both cut to int. A
		// max level below 1 yields no rows.
		int maxLevel = ConfigManager.inst.DB_Building.GetMaxLevelByType("stronghold");
		for (int i = 1; i <= maxLevel; ++i)
		{
			string type = "stronghold_" + i.ToString();
			BuildingInfo buildingInfo = ConfigManager.inst.DB_Building.GetData(type);
			
			GameObject item = Utils.DuplicateGOB(mBuildingStatsItemPrefab);
			item.SetActive(true);
			
			Utils.SetLPY(item, yVal);
			yVal -= yOffset;

			int numTroops = (int)buildingInfo.Benefit_Value_1;
			int numMarches =(int) buildingInfo.Benefit_Value_2;
			
			item.GetComponent<BuildInfoResourceStatItem>().SetDetails( i.ToString(), numTroops, numMarches);
			items.Add(item);
		}
		
		
		ArrayList cityLevelInfo = new ArrayList();
		ArrayList ruralLevelInfo = new ArrayList();
		// The rural list is the first argument and the city list the second.
		CityManager.inst.GetBuildingLevelData(ruralLevelInfo, cityLevelInfo);
		
		
		// The header template itself is labelled in place as the urban heading; only the rural
		// heading further down is a clone.
		mBuildingItemHeaderPrefab.GetComponent<LabelBinder>().SetLabels(Utils.XLAT("id_strongholdinfo_uppercase_urban_buildings"));
		
		// Both building lists start from the building row template's Y and share its height as the
		// step.
		yVal = mBuildingItemPrefab.transform.localPosition.y;
		yOffset = mBuildingItemPrefab.GetComponent<UIWidget>().height;
		
		foreach (BuildingLevelInfo Info in cityLevelInfo)
		{
			GameObject item1 = Utils.DuplicateGOB(mBuildingItemPrefab);
			Utils.SetLPY(item1, yVal);
			yVal -= yOffset;
			item1.SetActive(true);
			
			StrongholdBuildingInfoItem dlg = item1.GetComponent<StrongholdBuildingInfoItem>();
			dlg.SetDetails(Utils.XLAT(Info.mName), Info.mLevel);
			
			items.Add(item1);
		}
		
		// A fixed gap of 100 separates the urban list from the rural heading, and the heading's
		// own height, not the row height, is stepped past before the rural rows begin.
		yVal -= 100.0f;
		GameObject headerItem = Utils.DuplicateGOB(mBuildingItemHeaderPrefab);
		LabelBinder header = headerItem.GetComponent<LabelBinder>();
		header.SetLabels(Utils.XLAT("id_strongholdinfo_uppercase_rural_buildings"));
		Utils.SetLPY(headerItem, yVal);
		yVal -= headerItem.GetComponent<UIWidget>().height;
		items.Add(headerItem);
		
		
		foreach (BuildingLevelInfo Info in ruralLevelInfo)
		{
			GameObject item1 = Utils.DuplicateGOB(mBuildingItemPrefab);
			Utils.SetLPY(item1, yVal);
			yVal -= yOffset;
			item1.SetActive(true);
			
			StrongholdBuildingInfoItem dlg = item1.GetComponent<StrongholdBuildingInfoItem>();
			dlg.SetDetails(Utils.XLAT(Info.mName), Info.mLevel);
			
			items.Add(item1);
		}
		
		
		// setup city panel
		string cityLoc = "[aaaaaa]K:[cc0000] " + CityManager.inst.Location.K.ToString();
		// The square-bracket codes are NGUI colour tags, grey for each axis letter and red for its
		// value, so a city at kingdom 12, x 300, y 450 reads K: 12 X: 300 Y: 450 in two colours.
		cityLoc += " [aaaaaa]X:[cc0000] " + CityManager.inst.Location.X.ToString();
		cityLoc += " [aaaaaa]Y:[cc0000] " + CityManager.inst.Location.Y.ToString();
		
		// Fetched once here and reused for the troop, upkeep and resource values below.
		DB.CityData cityData = DB.DBManager.inst.DB_City.Get(PlayerData.inst.cityId);
		StrongholdMainPanelItem mainPanel = mCityPanel.GetComponent<StrongholdMainPanelItem>();
		// The kingdom definition is keyed by the kingdom number as a string, and its Name is
		// passed through XLAT again before display.
		mainPanel.SetDetails(Utils.XLAT("City Name") + ": [aaaaaa]" + CityManager.inst.GetName(),
		                     Utils.XLAT("Kingdom") + ": [aaaaaa]" + Utils.XLAT(ConfigManager.inst.DB_KingdomDefinitions[CityManager.inst.Location.K.ToString()].Name), 
		                     Utils.XLAT("Location") + ": [aaaaaa]" + cityLoc);


		// setup combat
		List<long> troops = DB.DBManager.inst.DB_March.GetTargetListByType(DB.MarchData.MarchType.reinforce);
		// Reinforcements are the sum of the reinforce-march target values, each narrowed to int;
		// OnCombatPanelPressed repeats the same sum.
		int reinforcements = 0;
		foreach (long troop in troops)
			reinforcements += (int)troop;

		// Total Troops adds reinforcements while You Own leaves them out: 1,000 troops, 200 traps
		// and 300 reinforcing gives 1,500 and 1,200.
		long sortieTroops = cityData.cityTroops.totalTroopsCount + cityData.cityTroops.totalTrapsCount + reinforcements;
		long reinforceTroops = cityData.cityTroops.totalTroopsCount + cityData.cityTroops.totalTrapsCount;
		// Upkeep comes from the city record's totalUpkeepsInSecond and is shown in red.
		mCombatPanel.GetComponent<StrongholdMainPanelItem>().SetDetails("Total Troops: [aaaaaa]" + Utils.ConvertNumberToNormalString(sortieTroops), "Upkeep: [cc0000]" + Utils.ConvertNumberToNormalString(cityData.resources.totalUpkeepsInSecond), "You Own: [aaaaaa]" + Utils.ConvertNumberToNormalString(reinforceTroops));

		// setup food
		mFoodPanel.GetComponent<StrongholdMainPanelItem>().SetDetails("Overall Income: [aaaaaa]" + Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.FOOD).ToString()), "Upkeep: [cc0000]" + Utils.FormatThousands(cityData.resources.totalUpkeepsInSecond.ToString()), "You Own: [aaaaaa]" + Utils.FormatThousands(cityData.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.FOOD).ToString()));
		// setup wood
		mWoodPanel.GetComponent<StrongholdMainPanelItem>().SetDetails("Overall Income: [aaaaaa]" + Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.WOOD).ToString()), "Upkeep: [cc0000]???", "You Own: [aaaaaa]" + Utils.FormatThousands(cityData.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.WOOD).ToString()));
		// setup silver
		mSilverPanel.GetComponent<StrongholdMainPanelItem>().SetDetails("Overall Income: [aaaaaa]" + Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.SILVER).ToString()), "Upkeep: [cc0000]???", "You Own: [aaaaaa]" + Utils.FormatThousands(cityData.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.SILVER).ToString()));
		// setup ore
		mOrePanel.GetComponent<StrongholdMainPanelItem>().SetDetails("Overall Income: [aaaaaa]" + Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.ORE).ToString()), "Upkeep: [cc0000]???", "You Own: [aaaaaa]" + Utils.FormatThousands(cityData.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.ORE).ToString()));

		// set combat details
		mDetailsCombatPanel.mTotalTroops.text = "Total Troops: " + mCombatBonuses.mTotalTroops.text;

		// The same highest stronghold level feeds both level labels and the icon; the /30 suffix
		// is fixed text in grey.
		int highestStrongholdLevel = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
		mStrongholdLevel.text = string.Format("LV. {0}[aaaaaa]/30", highestStrongholdLevel);
		mOverviewStrongholdLevel.text = string.Format("LV. {0}[aaaaaa]/30", highestStrongholdLevel);

		// The level is mapped to an icon level, which names the texture stronghold_l plus that
		// number under Texture/Buildings.
		int iconLevel = CityManager.inst.GetIconLevelFromBuildingLevel(highestStrongholdLevel, null);
		string meshName = "stronghold_l" + iconLevel.ToString();
		
		BuilderFactory.Instance.HandyBuild(mIcon, "Texture/Buildings/" + meshName, null, true, false, string.Empty);

		int tmpWidth = 0;
		int tmpHeight = 0;
		// The texture widget is then sized to the width and height CityBuildingDims gives for that
		// mesh name.
		CityBuildingDims.Get(meshName, out tmpWidth, out tmpHeight);
		mIcon.width = tmpWidth;
		mIcon.height = tmpHeight;
		
		// Show and OnCloseBtnPressed stay paired: each += adds one more delegate and each -=
		// removes one, and OnCityRenamed runs once per delegate still attached.
		GameEngine.Instance.events.OnCityRenamed += OnCityRenamed;
	}

	/// <summary>
	/// Tab 0 shows the overview page and tab 1 the details page, hiding the resources and combat
	/// pages; any other index changes nothing, and the buildings page is not touched.
	/// </summary>
	void OnTabSelected(int selectedTab)
	{
		switch (selectedTab)
		{
		case 0:
			mOverviewPage.SetActive(true);
			mDetailsPage.SetActive(false);
			mResourcesPage.SetActive(false);
			mCombatPage.SetActive(false);
			break;
		case 1:
			mDetailsPage.SetActive(true);
			mOverviewPage.SetActive(false);
			mCombatPage.SetActive(false);
			mResourcesPage.SetActive(false);
			break;
		}
	}

	public void OnChangeCityNameBtnPressed()
	{
	}

	/// <summary>
	/// Swaps the details page for the combat page and fills it from the current highest stronghold
	/// and wall levels, the city record and reinforce marches.
	/// </summary>
	public void OnCombatPanelPressed()
	{
		mDetailsPage.SetActive(false);
		mCombatPage.SetActive(true);

		DB.CityData cityData = DB.DBManager.inst.DB_City.Get(PlayerData.inst.cityId);

		int level = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
		// Here Benefit_Value_2 is shown as the march count and Benefit_Value_1 as troops per march
		// for the current stronghold level.
		BuildingInfo buildingInfo = ConfigManager.inst.DB_Building.GetData("stronghold", level);
		mCombatBonuses.mTotalTroops.text = Utils.FormatThousands(DB.DBManager.inst.DB_City.Get(PlayerData.inst.cityId).cityTroops.totalTroopsCount.ToString());
		mCombatBonuses.mTroopMarches.text = buildingInfo.Benefit_Value_2.ToString();
		mCombatBonuses.mTroopsPerMarch.text = buildingInfo.Benefit_Value_1.ToString();

		level = CityManager.inst.GetHighestBuildingLevelFor("walls");
		// The walls' Benefit_Value_1 at the current wall level is shown as the wall trap capacity.
		double resourceCapacity = ConfigManager.inst.DB_Building.GetData("walls", level).Benefit_Value_1;
		long traps = DB.DBManager.inst.DB_City.Get(PlayerData.inst.cityId).cityTroops.totalTrapsCount;
		mCombatBonuses.mTraps.text = Utils.FormatThousands(traps.ToString());
		mCombatBonuses.mWallTrapCapacity.text = Utils.FormatThousands(resourceCapacity.ToString());


		mCombatBonuses.mUpKeep.text = Utils.FormatThousands(cityData.resources.totalUpkeepsInSecond.ToString());

		List<long> troops = DB.DBManager.inst.DB_March.GetTargetListByType(DB.MarchData.MarchType.reinforce);
		int reinforcements = 0;
		foreach (long troop in troops)
			reinforcements += (int)troop;

		mCombatBonuses.mReinforcement.text = Utils.ConvertNumberToNormalString(reinforcements);

		// clear hospital and set current values
		foreach (GameObject troop in mMyHospital.mTroopInfo)
			GameObject.Destroy(troop);
		// The table is repositioned after its rows are destroyed so its layout is recomputed for
		// the emptied list.
		mMyHospital.mTroopInfo.Clear();
		mMyHospital.mHospitalTable.Reposition();
		
		// Both the combat bonus line and the hospital section show the same hospital troop total.
		mCombatBonuses.mHospitalized.text = Utils.FormatThousands(cityData.hospitalTroops.totalTroopsCount.ToString());
		mMyHospital.mWounded.text = Utils.FormatThousands(cityData.hospitalTroops.totalTroopsCount.ToString());
	}

	/// <summary>
	/// Replaces the resource sub-page's rows with one per building of the given type, laid out
	/// downward from the template's Y like Show's lists. Each row gets the name as returned,
	/// without XLAT, plus its production rate and level.
	/// </summary>
	public void PropergateBuildingList(string buildingType)
	{
		// Rows from the previously chosen resource are destroyed first so switching resources does
		// not leave the old buildings behind.
		foreach (GameObject go in mResourcesSubPage.mBuildingItems)
			Destroy(go);
		mResourcesSubPage.mBuildingItems.Clear();

		ArrayList buildingLevelInfo = new ArrayList();
		CityManager.inst.GetBuildingLevelDataOfType(buildingType, buildingLevelInfo);

		float yVal = mResourcesSubPage.mResourceBuildingPrefab.transform.localPosition.y;
		float yOffset = mResourcesSubPage.mResourceBuildingPrefab.GetComponent<UIWidget>().height;
		foreach (BuildingLevelInfo Info in buildingLevelInfo)
		{
			GameObject go = Utils.DuplicateGOB(mResourcesSubPage.mResourceBuildingPrefab);
			go.SetActive(true);
			Utils.SetLPY(go, yVal);
			yVal -= yOffset;

			BuildInfoResourceStatItem dlg = go.GetComponent<BuildInfoResourceStatItem>();
			dlg.SetDetails(Info.mName, Info.mProductionRate, Info.mLevel);

			mResourcesSubPage.mBuildingItems.Add(go);
		}
	}

	/// <summary>
	/// Swaps the details page for the buildings page.
	/// </summary>
	public void OnOverviewBtnPressed()
	{
		mBuildingsPage.SetActive(true);
		mDetailsPage.SetActive(false);
	}

	/// <summary>
	/// Swaps the details page for the overview page.
	/// </summary>
	public void OnStatsBtnPressed()
	{
		mOverviewPage.SetActive(true);
		mDetailsPage.SetActive(false);
	}
	
	public void OnCityPanelPressed()
	{
	}
	
	/// <summary>
	/// The four resource handlers share this order: switch pages, relabel the shared sub-page, fill
	/// income and capacity from CityManager, then rebuild rows for that resource's building type.
	/// </summary>
	public void OnFoodPanelPressed()
	{
		mResourcesPage.SetActive(true);
		mDetailsPage.SetActive(false);
		mResourcesSubPage.mTitle.text = Utils.XLAT ("id_strongholdinfo_food_bonuses");
		mResourcesSubPage.mSubTitle.text = Utils.XLAT ("id_strongholdinfo_all_current_food_bonuses");
		mResourcesSubPage.mOwnedTitle.text = Utils.XLAT ("id_strongholdinfo_farms_owned");
		mResourcesSubPage.mResourceIcon.spriteName = ConfigManager.inst.DB_Lookup.GetImage("food");
		// Only food takes upkeep from the city record, shown negative in red; the NGUI tag [-]
		// closes the colour.
		mResourcesSubPage.mUpKeep.text = string.Format("[D00000]-{0}[-]", Utils.FormatThousands(DB.DBManager.inst.DB_City.Get(PlayerData.inst.cityId).resources.totalUpkeepsInSecond.ToString()));
		mResourcesSubPage.mOverallIncome.text = Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.FOOD).ToString());
		mResourcesSubPage.mCityCapacity.text = Utils.FormatThousands(CityManager.inst.GetTotalCapacityForResourceOfType(CityManager.ResourceTypes.FOOD).ToString());
		mResourcesSubPage.mVIPResouceBonus.text = "???";
		mResourcesSubPage.mHeroResourceBonus.text = "???";
		mResourcesSubPage.mItemResourceBonus.text = "???";
		mResourcesSubPage.mResearchBonus.text = "???";
		mResourcesSubPage.mTotalBonus.text = "???";
		
		PropergateBuildingList("farm");
	}
	/// <summary>
	/// Same flow as food, with upkeep fixed at 0 and rows for lumber_mill buildings.
	/// </summary>
	public void OnWoodPanelPressed()
	{
		mResourcesPage.SetActive(true);
		mDetailsPage.SetActive(false);
		mResourcesSubPage.mTitle.text = Utils.XLAT ("id_strongholdinfo_wood_bonuses");
		mResourcesSubPage.mSubTitle.text = Utils.XLAT ("id_strongholdinfo_all_current_wood_bonuses");
		mResourcesSubPage.mOwnedTitle.text = Utils.XLAT ("id_strongholdinfo_lumber_mills_owned");
		mResourcesSubPage.mResourceIcon.spriteName = ConfigManager.inst.DB_Lookup.GetImage("wood");
		mResourcesSubPage.mOverallIncome.text = Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.WOOD).ToString());
		mResourcesSubPage.mCityCapacity.text = Utils.FormatThousands(CityManager.inst.GetTotalCapacityForResourceOfType(CityManager.ResourceTypes.WOOD).ToString());
		mResourcesSubPage.mUpKeep.text = "0";
		mResourcesSubPage.mVIPResouceBonus.text = "???";
		mResourcesSubPage.mHeroResourceBonus.text = "???";
		mResourcesSubPage.mItemResourceBonus.text = "???";
		mResourcesSubPage.mResearchBonus.text = "???";
		mResourcesSubPage.mTotalBonus.text = "???";
		
		PropergateBuildingList("lumber_mill");
	}
	/// <summary>
	/// Same flow as food, with upkeep fixed at 0 and rows for house buildings.
	/// </summary>
	public void OnSilverPanelPressed()
	{
		mResourcesPage.SetActive(true);
		mDetailsPage.SetActive(false);
		mResourcesSubPage.mTitle.text = Utils.XLAT ("id_strongholdinfo_silver_bonuses");
		mResourcesSubPage.mSubTitle.text = Utils.XLAT ("id_strongholdinfo_all_current_silver_bonuses");
		mResourcesSubPage.mOwnedTitle.text = Utils.XLAT ("id_strongholdinfo_houses_owned");
		mResourcesSubPage.mResourceIcon.spriteName = ConfigManager.inst.DB_Lookup.GetImage("silver");
		mResourcesSubPage.mOverallIncome.text = Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.SILVER).ToString());
		mResourcesSubPage.mCityCapacity.text = Utils.FormatThousands(CityManager.inst.GetTotalCapacityForResourceOfType(CityManager.ResourceTypes.SILVER).ToString());
		mResourcesSubPage.mUpKeep.text = "0";
		mResourcesSubPage.mVIPResouceBonus.text = "???";
		mResourcesSubPage.mHeroResourceBonus.text = "???";
		mResourcesSubPage.mItemResourceBonus.text = "???";
		mResourcesSubPage.mResearchBonus.text = "???";
		mResourcesSubPage.mTotalBonus.text = "???";
		
		PropergateBuildingList("house");
	}
	/// <summary>
	/// Same flow as food, with upkeep fixed at 0 and rows for mine buildings.
	/// </summary>
	public void OnOrePanelPressed()
	{
		mResourcesPage.SetActive(true);
		mDetailsPage.SetActive(false);
		mResourcesSubPage.mTitle.text = Utils.XLAT("id_strongholdinfo_ore_bonuses");
		mResourcesSubPage.mSubTitle.text = Utils.XLAT("id_strongholdinfo_all_current_ore_bonuses");
		mResourcesSubPage.mOwnedTitle.text = Utils.XLAT ("id_strongholdinfo_mines_owned");
		mResourcesSubPage.mResourceIcon.spriteName = ConfigManager.inst.DB_Lookup.GetImage("ore");
		mResourcesSubPage.mOverallIncome.text = Utils.FormatThousands(CityManager.inst.GetTotalIncomeForResourceOfType(CityManager.ResourceTypes.ORE).ToString());
		mResourcesSubPage.mCityCapacity.text = Utils.FormatThousands(CityManager.inst.GetTotalCapacityForResourceOfType(CityManager.ResourceTypes.ORE).ToString());
		mResourcesSubPage.mUpKeep.text = "0";
		mResourcesSubPage.mVIPResouceBonus.text = "???";
		mResourcesSubPage.mHeroResourceBonus.text = "???";
		mResourcesSubPage.mItemResourceBonus.text = "???";
		mResourcesSubPage.mResearchBonus.text = "???";
		mResourcesSubPage.mTotalBonus.text = "???";
		
		PropergateBuildingList("mine");
	}
	/// <summary>
	/// Returns from any sub-page to the details page by deactivating every other page, whichever
	/// one was open.
	/// </summary>
	public void OnClosePanelBtnPressed()
	{
		mDetailsPage.SetActive(true);
		mResourcesPage.SetActive(false);
		mCombatPage.SetActive(false);
		mOverviewPage.SetActive(false);
		mBuildingsPage.SetActive(false);
	}

	public void OnCloseBtnPressed()
	{
		// Unsubscribing before the close keeps the closed dialog from receiving further rename
		// events.
		GameEngine.Instance.events.OnCityRenamed -= OnCityRenamed;
		UIManager.inst.CloseDlg(null);
	}

	public void OnRenameCityBtnPressed()
	{
		//open change city name popup
		mRenameCityPopup.SetActive(true);
		// SetDetails is called after the popup is activated.
		mRenameCityPopup.GetComponent<RenameCity>().SetDetails();
	}

	public void OnCityRenamed(string newName)
	{	
		// Uses the same City Name format as Show, but writes to mDetailsCityPanel.mCityName rather
		// than going through the city panel's StrongholdMainPanelItem.
		mDetailsCityPanel.mCityName.text = Utils.XLAT("City Name") + ": [aaaaaa]" + newName;
	}
	
	/// <summary>
	/// The base open runs first, then Show rebuilds the dialog content.
	/// </summary>
	public override void OnOpen(UI.UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Show();
	}
}
