using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The statues of the city's buildings: the statue handbook (learn, craft), the statue set in each
/// building that takes one (a building row's statue_type; the city row's "building_statues"), the
/// embed/remove, enhance and smelt requests, the red points and the stronghold's first-time bubbles.
/// </summary>
public class BuildingStatueManager : HandbookManager
{
    static BuildingStatueManager _instance;

    public static BuildingStatueManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new BuildingStatueManager();
            return _instance;
        }
    }

    public BuildingStatueManager() : base(AvalonType.BuildingStatue)
    {
    }

    public const string LEARN_STATUE_ID = @"building_statue_learned@id=";
    public const string STATUE_ESSENCE_ITEM_ID = "item_building_statue_essence";
    private const string BUBBLE_SHOWN_KEY = "building_statue_bubble_";

    /// <summary>(itemID, buildingID, 1 embed / -1 remove)</summary>
    public Action<long, long, long> OnResponseEmbedOrRemove;
    public Action OnReponseSmelt;
    /// <summary>(item id of the next level, building id or 0 for a loose statue)</summary>
    public Action<long, long> OnResponseEnhance;

    /// <summary>The building whose statues are shown.</summary>
    public BuildingInfo currentBuildingInfo;
    /// <summary>The building whose statue an upgrade or "embed now" acts on; null for a loose statue.</summary>
    public CityManager.BuildingItem currentBuildingItem;

    #region HandbookManager

    protected override List<IHandbookInfo> GetAllInfo()
    {
        return ConfigManager.inst.DB_BuildingStatue.GetAllInfo();
    }

    public override IHandbookInfo GetInfo(long internalID)
    {
        return ConfigManager.inst.DB_BuildingStatue.GetInfo(internalID);
    }

    protected override string GetLearnString()
    {
        return LEARN_STATUE_ID;
    }

    protected override string GetRequestStr(RequestType requestType)
    {
        switch (requestType)
        {
            case RequestType.Learn:
                return NetApi.RequestType.city + ":" + "buildingStatueLearned";
            case RequestType.Craft:
                return NetApi.RequestType.city + ":" + "buildingStatueMade";
            case RequestType.Upgrade:
                return NetApi.RequestType.city + ":" + "buildingStatueEnhanced";
            case RequestType.EquipOrRemove:
                return NetApi.RequestType.city + ":" + "buildingStatueEmbedded";
            case RequestType.Decompose:
                return NetApi.RequestType.city + ":" + "buildingStatueDecomposed";
        }
        return string.Empty;
    }

    public override string GetSlotName(long type)
    {
        return Utils.XLAT("building_statue_slot_" + type.ToString());
    }

    /// <summary>Sets the statue in the current building (the success popup's "embed" button).</summary>
    public override void RequestEmbed(IHandbookInfo handbookInfo)
    {
        if (currentBuildingItem != null)
        {
            RequestEmbedOrRemove(handbookInfo.ItemID, currentBuildingItem.mID, 1);
        }
    }

    /// <summary>Enhances the statue set in the current building, or a loose one when there is none.</summary>
    public override void RequestUpgrade(IHandbookInfo handbookInfo)
    {
        long buildingID = currentBuildingItem != null ? currentBuildingItem.mID : 0;
        Hashtable postData = new Hashtable();
        postData[NetApi.INetworkKey.item_id] = handbookInfo.ItemID;
        postData["building_id"] = buildingID;
        IHandbookInfo nextInfo = handbookInfo.NextLevelInfo;
        RequestManager.inst.SendRequest(GetRequestStr(RequestType.Upgrade), postData, (ret, obj) =>
        {
            if (ret && OnResponseEnhance != null && nextInfo != null)
            {
                OnResponseEnhance(nextInfo.ItemID, buildingID);
            }
        }, true);
    }

    /// <summary>
    /// Whether the player already owns statues of the slot type better than this one, at least one
    /// for each building that takes that type.
    /// </summary>
    public override bool HaveEnoughBetterProduct(IHandbookInfo dataArtifactInfo)
    {
        long betterCount = 0;
        List<IHandbookInfo> allInfo = GetAllInfo();
        for (int i = 0; i < allInfo.Count; i++)
        {
            IHandbookInfo info = allInfo[i];
            if (info.Type == dataArtifactInfo.Type && info.BenefitScore > dataArtifactInfo.BenefitScore)
            {
                betterCount += ItemBag.Instance.GetItemCount(info.ItemID);
            }
        }
        return betterCount >= GetBuildingStatueList().FindAll(x => x.statueType == dataArtifactInfo.Type).Count;
    }

    /// <summary>A learned statue is crafted with statue essence.</summary>
    public override bool CanCraft(IHandbookInfo handbookInfo)
    {
        return base.CanCraft(handbookInfo) && GetStatueEssence() >= handbookInfo.EssenceContains;
    }

    /// <summary>A statue goes to its next level with statue essence.</summary>
    public override bool CanUpgrade(IHandbookInfo handbookInfo)
    {
        return base.CanUpgrade(handbookInfo) && GetStatueEssence() >= handbookInfo.EssenceToNext;
    }

    #endregion

    #region requests

    /// <summary>embedOrRemove: 1 sets the item in the building, -1 takes the building's statue out.</summary>
    public void RequestEmbedOrRemove(long itemID, long buildingID, long embedOrRemove)
    {
        Hashtable postData = new Hashtable();
        postData[NetApi.INetworkKey.item_id] = itemID;
        postData["building_id"] = buildingID;
        postData["type"] = embedOrRemove;
        RequestManager.inst.SendRequest(GetRequestStr(RequestType.EquipOrRemove), postData, (ret, obj) =>
        {
            if (ret && OnResponseEmbedOrRemove != null)
            {
                OnResponseEmbedOrRemove(itemID, buildingID, embedOrRemove);
            }
        }, true);
    }

    /// <summary>Smelts loose statues into essence: {item_id: count}.</summary>
    public void RequestSmelt(Hashtable itemCountTable)
    {
        Hashtable postData = new Hashtable();
        postData[NetApi.INetworkKey.item_hash] = itemCountTable;
        RequestManager.inst.SendRequest(GetRequestStr(RequestType.Decompose), postData, (ret, obj) =>
        {
            if (ret && OnReponseSmelt != null)
            {
                OnReponseSmelt();
            }
        }, true);
    }

    #endregion

    #region buildings

    /// <summary>
    /// One entry per building type that takes a statue (its level 1 row), with the player's building
    /// of that type (null when not built) and the statue set in it.
    /// </summary>
    public List<BuildingStatueDataVO> GetBuildingStatueList()
    {
        List<BuildingStatueDataVO> list = new List<BuildingStatueDataVO>();
        List<BuildingInfo> rows = ConfigManager.inst.DB_Building.InfoList;
        for (int i = 0; i < rows.Count; i++)
        {
            BuildingInfo row = rows[i];
            if (row.Level != 1 || row.StatueType <= 0)
                continue;
            BuildingStatueDataVO dataVO = new BuildingStatueDataVO();
            dataVO.buildingInfo = row;
            dataVO.statueType = row.StatueType;
            CityManager.BuildingItem item = CityManager.inst.GetBuildingFromType(row.Type);
            if (item != null && item.mLevel > 0)
            {
                dataVO.buildingItem = item;
                dataVO.statueInfo = GetStatueInfoByBuildingID(item.mID);
            }
            list.Add(dataVO);
        }
        return list;
    }

    /// <summary>Tab 0 holds slot type 4, tabs 1 to 3 types 1 to 3.</summary>
    public long GetSlotTypeByIndex(long index)
    {
        return index == 0 ? 4 : index;
    }

    Dictionary<long, long> GetEmbedDic()
    {
        return PlayerData.inst.playerCityData != null ? PlayerData.inst.playerCityData.BuildingStatueDic : new Dictionary<long, long>();
    }

    public BuildingStatueInfo GetStatueInfoByBuildingID(long buildingID)
    {
        long itemID;
        if (GetEmbedDic().TryGetValue(buildingID, out itemID))
        {
            return ConfigManager.inst.DB_BuildingStatue.GetInfoByItemID(itemID);
        }
        return null;
    }

    long GetEmbeddedCount(long itemID)
    {
        long count = 0;
        foreach (KeyValuePair<long, long> pair in GetEmbedDic())
        {
            if (pair.Value == itemID)
                count++;
        }
        return count;
    }

    /// <summary>Whether some building holds a statue of this entry.</summary>
    public bool IsInlay(long internalId)
    {
        IHandbookInfo info = GetInfo(internalId);
        return info != null && GetEmbeddedCount(info.ItemID) > 0;
    }

    /// <summary>The bag counts the statues set in buildings too; these are the loose ones.</summary>
    public long GetAvailableCount(long itemID)
    {
        return ItemBag.Instance.GetItemCount(itemID) - GetEmbeddedCount(itemID);
    }

    public long GetAvailableStatueCountByStatueType(long statueType)
    {
        long count = 0;
        List<IHandbookInfo> allInfo = GetAllInfo();
        for (int i = 0; i < allInfo.Count; i++)
        {
            if (allInfo[i].Type == statueType)
                count += Math.Max(0, GetAvailableCount(allInfo[i].ItemID));
        }
        return count;
    }

    /// <summary>The statues of the slot type that the player owns.</summary>
    public List<BuildingStatueInfo> GetAllStatueInfoListBySlotType(long slotType)
    {
        List<BuildingStatueInfo> list = new List<BuildingStatueInfo>();
        List<IHandbookInfo> allInfo = GetAllInfo();
        for (int i = 0; i < allInfo.Count; i++)
        {
            if (allInfo[i].Type == slotType && ItemBag.Instance.GetItemCount(allInfo[i].ItemID) > 0)
                list.Add((BuildingStatueInfo)allInfo[i]);
        }
        return list;
    }

    /// <summary>
    /// The statue cards of a slot type: the one set in the selected building (Pos 1, count 1), then
    /// the loose ones (Pos 0, count = owned minus those set in the tab's buildings); set first, then
    /// by item priority.
    /// </summary>
    public List<AvalonArtifactComponentData> GetStatueDataList(long slotType, List<BuildingStatueDataVO> curTabBuildingStatueList, BuildingStatueDataVO curDataVO)
    {
        List<AvalonArtifactComponentData> list = new List<AvalonArtifactComponentData>();
        if (curDataVO != null && curDataVO.statueInfo != null)
        {
            list.Add(new AvalonArtifactComponentData(this, curDataVO.statueInfo.InternalID, 1, 1));
        }
        List<IHandbookInfo> allInfo = GetAllInfo();
        for (int i = 0; i < allInfo.Count; i++)
        {
            IHandbookInfo info = allInfo[i];
            if (info.Type != slotType)
                continue;
            long embedded = curTabBuildingStatueList.FindAll(x => x.statueInfo != null && x.statueInfo.itemID == info.ItemID).Count;
            long available = ItemBag.Instance.GetItemCount(info.ItemID) - embedded;
            if (available > 0)
            {
                list.Add(new AvalonArtifactComponentData(this, info.InternalID, 0, available));
            }
        }
        list.Sort((a, b) =>
        {
            if ((a.Pos > 0) != (b.Pos > 0))
                return a.Pos > 0 ? -1 : 1;
            return a.ItemInfo.Priority - b.ItemInfo.Priority;
        });
        return list;
    }

    /// <summary>
    /// A built building calls for attention when its slot is empty and a statue of its type is at
    /// hand, or when its statue can be upgraded or a better one is at hand.
    /// </summary>
    public bool HaveRedPoint(BuildingStatueDataVO dataVO)
    {
        switch (dataVO.CurBuildingStatueType)
        {
            case BuildingStatueDataVO.BuildingStatueType.BuildNotInlay:
                return dataVO.HaveCanInlaidStatue();
            case BuildingStatueDataVO.BuildingStatueType.BuildInlay:
                return dataVO.HaveBenefitScoreBetter() || CanUpgrade(dataVO.statueInfo);
        }
        return false;
    }

    #endregion

    #region glory benefits

    public long GetBenefitUnlockLevel(long internalId, int index)
    {
        BuildingStatueInfo info = ConfigManager.inst.DB_BuildingStatue.GetInfo(internalId);
        return info != null ? info.GetBenefitReqLevel(index) : 0;
    }

    /// <summary>Whether the glory level of the player's building of that type opens the statue's benefit.</summary>
    public bool IsBenefitUnlocked(long internalId, string buildingType, int index)
    {
        CityManager.BuildingItem building = CityManager.inst.GetBuildingFromType(buildingType);
        return building != null && building.mGloryLevel >= GetBenefitUnlockLevel(internalId, index);
    }

    #endregion

    #region stronghold bubble

    /// <summary>The statues open at the stronghold level of game config "building_statue_stronghold_level_min".</summary>
    public bool CheckStatueUnlock()
    {
        int level = PlayerData.inst.CityData.GetHighestBuildingLevelFor(GameConst.STRONG_HOLD_ID_STRING);
        return level >= ConfigManager.inst.DB_GameConfig.GetIntValue("building_statue_stronghold_level_min");
    }

    /// <summary>
    /// The first prompt of the stronghold's statue bubble that applies and was not shown before: a
    /// design can be activated, one can be crafted, a built building's empty slot can take a statue.
    /// </summary>
    public StatueBubbleType StatueBubble()
    {
        if (!IsBubbleShown(StatueBubbleType.FirstStatueHandbookCanActivate) && HaveCanLearnHandBook())
            return StatueBubbleType.FirstStatueHandbookCanActivate;
        if (!IsBubbleShown(StatueBubbleType.FirstStatueHandbookCanCraft) && HaveCanCraftHandBook())
            return StatueBubbleType.FirstStatueHandbookCanCraft;
        if (!IsBubbleShown(StatueBubbleType.FirstStatueSlotCanInlaim)
            && GetBuildingStatueList().Exists(x => x.CurBuildingStatueType == BuildingStatueDataVO.BuildingStatueType.BuildNotInlay && x.HaveCanInlaidStatue()))
            return StatueBubbleType.FirstStatueSlotCanInlaim;
        return StatueBubbleType.None;
    }

    bool IsBubbleShown(StatueBubbleType type)
    {
        return PlayerPrefsEx.GetIntByUid(BUBBLE_SHOWN_KEY + (int)type) > 0;
    }

    /// <summary>Records that the bubble was shown, so it is not offered again.</summary>
    public void SetFirstStatueBubbleType(StatueBubbleType type)
    {
        PlayerPrefsEx.SetIntByUid(BUBBLE_SHOWN_KEY + (int)type, 1);
        PlayerPrefsEx.Save();
    }

    #endregion

    long GetStatueEssence()
    {
        return ItemBag.Instance.GetItemCount(STATUE_ESSENCE_ITEM_ID);
    }
}
