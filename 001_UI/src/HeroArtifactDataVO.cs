/*
 * Wraps one hero artifact for the UI in one of two modes. A config-built instance comes from a
 * catalogue entry and, on every read, asks the item and legend-card databases which level of that
 * artifact the player owns and whether it is equipped. An item-built instance is fixed to one
 * owned item, its bag index and an equipped flag given by the caller. The remaining properties
 * derive display state from HeroArtifactInfo: the equip/remove/replace action, whether it is at
 * max level, red-point hints and the material lists for making or upgrading. Equality uses the
 * resolved config id together with the index.
 */
using System.Collections.Generic;
using DB;

public class HeroArtifactDataVO
{
    private ParliamentHeroArtifactInfo _heroArtifactInfo;
    private ConsumableItemData _itemData;
    /// <summary>
    /// True selects the lookup-on-read paths in HeroArtifactInfo, GetItemData and IsEquiped. False
    /// means the fields set by the item constructor are returned as stored.
    /// </summary>
    private bool _constructorByConfig = false;
    private bool _isEquiped = false;

    /// <summary>
    /// Stays -1 for config-built instances. Equality compares it, so a config-built and an
    /// item-built instance of the same artifact are never equal.
    /// </summary>
    public int index = -1;


    public HeroArtifactDataVO(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        _constructorByConfig = true;
        _heroArtifactInfo = heroArtifactInfo;
    }
    public HeroArtifactDataVO(int index, ConsumableItemData itemData, bool isEquiped)
    {
        _constructorByConfig = false;
        this.index = index;
        _itemData = itemData;
        _heroArtifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(itemData.internalId);
        _isEquiped = isEquiped;
    }

    public ParliamentHeroArtifactInfo HeroArtifactInfo
    {
        get
        {
            // In config mode this follows the owned item when one exists, so the info shown can be
            // a different level from the catalogue entry held in the field.
            if (_constructorByConfig)
            {
                ConsumableItemData itemData = GetItemData();
                // 背包
                if (itemData != null)
                {
                    return ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(itemData.internalId);
                }
                return _heroArtifactInfo;
            }
            return _heroArtifactInfo;
        }
    }
    public ConsumableItemData GetItemData()
    {
        if (_constructorByConfig)
        {
            ConsumableItemData itemData = null;
            // Scans the level list returned for this artifact. It keeps the last owned item,
            // unless an owned item that is bound to a legend card comes first. Example: levels 1
            // and 3 owned, neither equipped → level 3; level 1 equipped → level 1. Returns null
            // when nothing is owned.
            List<ParliamentHeroArtifactInfo> infoList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetNextArtifactInfoList(_heroArtifactInfo.internalId);
            for (int i = 0, max = infoList.Count; i < max; i++)
            {
                ParliamentHeroArtifactInfo bagInfo = infoList[i];
                ConsumableItemData bagItemData = DBManager.inst.DB_Item.Get(bagInfo.itemInternalId);
                if (bagItemData != null)
                {
                    LegendCardData card = DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(bagInfo.itemInternalId);
                    itemData = bagItemData;
                    if (card != null)
                    {
                        // 有装备
                        break;
                    }
                }
            }
            return itemData;
        }
        return _itemData;
    }

    public bool IsEquiped
    {
        get
        {
            if (_constructorByConfig)
            {
                // Same scan as GetItemData, but it returns true as soon as any owned level is
                // bound to a legend card.
                List<ParliamentHeroArtifactInfo> infoList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetNextArtifactInfoList(_heroArtifactInfo.internalId);
                for (int i = 0, max = infoList.Count; i < max; i++)
                {
                    ParliamentHeroArtifactInfo bagInfo = infoList[i];
                    ConsumableItemData bagItemData = DBManager.inst.DB_Item.Get(bagInfo.itemInternalId);
                    if (bagItemData != null)
                    {
                        LegendCardData card = DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(bagInfo.itemInternalId);
                        if (card != null)
                        {
                            // 有装备
                            return true;
                        }
                    }
                }
                return false;
            }
            return _isEquiped;
        }
    }
    public LegendCardData GetEquipedLegendCard()
    {
        return DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(HeroArtifactInfo.itemInternalId);
    }

    private bool IsPostionHaveHeroAndEquiped
    {
        get
        {
            // The artifact type is cast to int and used as the legend-card position.
            LegendCardData card = DBManager.inst.DB_LegendCard.GetLegendCardDataByPosition((int)HeroArtifactInfo.type);
            if (card != null)
            {
                return card.HaveEquipedArtifact;
            }
            return false;
        }
    }

    public EquipmentLordDataVO.HandleState CanHandleState
    {
        get
        {
            // Checked first: an artifact already equipped offers remove, even when its position
            // also holds another artifact.
            if (IsEquiped)
            {
                return EquipmentLordDataVO.HandleState.remove;
            }
            if (IsPostionHaveHeroAndEquiped)
            {
                return EquipmentLordDataVO.HandleState.replace;
            }
            return EquipmentLordDataVO.HandleState.equip;
        }
    }

    public bool IsEnhancedToMax
    {
        get
        {
            ParliamentHeroArtifactInfo nextArtifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(HeroArtifactInfo.nextInternalId);
            // Max level means the config has no entry for nextInternalId.
            return null == nextArtifactInfo;
        }
    }
    public bool RedPoint
    {
        get
        {
            // A config-built artifact that is not owned shows a red point when it can be made.
            // Every other case falls through to CanEnhance.
            if (_constructorByConfig && (GetItemData() == null))
            {
                return HeroArtifactManager.Instance.NeedResourceEnough(HeroArtifactInfo);
            }
            return CanEnhance;
        }
    }

    public bool CanEnhance
    {
        get
        {
            // 升级判断
            ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(HeroArtifactInfo.nextInternalId);
            if (nextInfo != null)
            {
                return HeroArtifactManager.Instance.LevelUpNeedResourceEnough(HeroArtifactInfo);
            }
            return false;
        }
    }
    public List<ResourceVO> MakeNeedResource
    {
        get
        {
            List<ResourceVO> resourceVO = new List<ResourceVO>();
            // Lists the materials of the current resolved level, dropping entries with amount 0 or
            // less.
            List<Materials.MaterialElement> materialEle = HeroArtifactInfo.Materials.GetMaterials();
            for (int i = 0, max = materialEle.Count; i < max; i++)
            {
                if (materialEle[i].amount > 0)
                {
                    ResourceVO nextLevelMaterialElement = new ResourceVO(ResourceType.Item, materialEle[i].internalID, materialEle[i].amount);
                    resourceVO.Add(nextLevelMaterialElement);
                }
            }
            return resourceVO;
        }
    }
    public List<ResourceVO> LevelUpNeedResource
    {
        get
        {
            List<ResourceVO> resourceVO = new List<ResourceVO>();
            ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(HeroArtifactInfo.nextInternalId);
            if (nextInfo != null)
            {
                List<Materials.MaterialElement> materialEle = nextInfo.Materials.GetMaterials();
                for (int i = 0, max = materialEle.Count; i < max; i++)
                {
                    if (materialEle[i].amount > 0)
                    {
                        List<Materials.MaterialElement> list = HeroArtifactInfo.Materials.GetMaterials();
                        Materials.MaterialElement myEle = list.Find(delegate(Materials.MaterialElement x)
                        {
                            return x.internalID == materialEle[i].internalID;
                        });
                        if (myEle != null)
                        {
                            // Only the amount beyond what the current level already lists is
                            // needed. Example: next level needs 10 of a material and current lists
                            // 4, so 6 is added. Materials missing from the current level, or with
                            // no extra need, are left out.
                            long num = materialEle[i].amount - myEle.amount;
                            if (num > 0)
                            {
                                ResourceVO nextLevelMaterialElement = new ResourceVO(ResourceType.Item, materialEle[i].internalID, num);
                                resourceVO.Add(nextLevelMaterialElement);
                            }
                        }

                    }
                }
            }
            return resourceVO;
        }
    }
    /// <summary>
    /// Gives the full, non-differential material list for any config id, and an empty list when
    /// that id has no config.
    /// </summary>
    private List<ResourceVO> GetNeedResource(long internalId)
    {
        List<ResourceVO> resourceVO = new List<ResourceVO>();
        ParliamentHeroArtifactInfo nextInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(internalId);
        if (nextInfo != null)
        {
            List<Materials.MaterialElement> materialEle = nextInfo.Materials.GetMaterials();
            for (int i = 0, max = materialEle.Count; i < max; i++)
            {
                if (materialEle[i].amount > 0)
                {
                    ResourceVO nextLevelMaterialElement = new ResourceVO(ResourceType.Item, materialEle[i].internalID, materialEle[i].amount);
                    resourceVO.Add(nextLevelMaterialElement);
                }
            }
        }
        return resourceVO;
    }

    public static bool operator ==(HeroArtifactDataVO x, HeroArtifactDataVO y)
    {
        // The casts to object make these null checks skip the overloaded operator, so they cannot
        // recurse.
        if (((object)x) == null)
        {
            return ((object)y) == null;
        }
        else if (((object)y) == null)
        {
        	return false;
        }

        // HeroArtifactInfo is resolved on every comparison, so for config-built instances the
        // result can change as the bag changes.
        return x.HeroArtifactInfo.internalId == y.HeroArtifactInfo.internalId
                && x.index == y.index;
    }
    public static bool operator !=(HeroArtifactDataVO x, HeroArtifactDataVO y)
    {
        return !(x == y);
    }
}
