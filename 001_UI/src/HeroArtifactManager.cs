/*
 * Central access point for hero artifacts: a lazily created singleton that builds view data from
 * the config tables and the item bag, answers reminder questions (can something be made, equipped
 * or upgraded), and checks the stronghold unlock level. It also sends the equip, make, enhance and
 * decompose requests through MessageHub; each response callback fires the matching public Action
 * only when the server reports success, so screens subscribe to those Actions rather than to the
 * requests. GetHeroArtifactGroupVO and GetAllHeroArtifactData reuse one collection each and
 * rebuild it on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;

public class HeroArtifactManager
{
    public const string ARTIFACT_LEARN_MATERIAL_0 = "item_parliament_hero_artifact_material_nomral_1";
    public const string ARTIFACT_LEARN_MATERIAL_1 = "item_parliament_hero_artifact_material_rare_1";

    private static HeroArtifactManager _instance;

    /// <summary>
    /// Created on first access; there is no locking, so first use is expected from a single thread.
    /// </summary>
    public static HeroArtifactManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new HeroArtifactManager();
            }
            return _instance;
        }
    }

    private Dictionary<string, List<HeroArtifactGroupVO>> _groupVODicBySuitName;

    private List<HeroArtifactDataVO> _dataVOList;
	#region life cycle

    public Action<DB.LegendCardData, ParliamentHeroArtifactInfo, ParliamentHeroArtifactInfo, EquipmentLordDataVO.HandleState> OnResponseEquipArtifact;
    public Action<ParliamentHeroArtifactInfo> OnResponseMakeArtifact;
    public Action<DB.LegendCardData, ParliamentHeroArtifactInfo> OnResponseEnhanceArtifact;
    public Action<ParliamentHeroArtifactInfo> OnResponseDecomposeArtifact;

    /// <summary>
    /// Subscribes to GameEngine's ready event; Dispose removes the same handler, so the two calls
    /// are meant to come in pairs.
    /// </summary>
    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }
	#endregion
	
    #region inner function

    private void OnGameModeReady()
    {

    }
	#endregion
	
    #region public function
    /// <summary>
    /// Rebuilds the suit-name to group map from the handbook sort config for the artifact slot
    /// type, one HeroArtifactGroupVO per sort entry. The same dictionary instance is cleared and
    /// refilled each time, so any reference a caller kept from an earlier call changes too.
    /// </summary>
    public Dictionary<string, List<HeroArtifactGroupVO>> GetHeroArtifactGroupVO()
    {
        if(_groupVODicBySuitName == null)
        {
            _groupVODicBySuitName = new Dictionary<string, List<HeroArtifactGroupVO>>();
        }
        _groupVODicBySuitName.Clear();

        Dictionary<string, List<EquipmentGemHandbookSortInfo>> dicBySortInfoBySuitName = ConfigManager.inst.DB_GemHandbookSort.GetDatasDictSortByPriority(GemConstant.SlotType.parliament_hero_artifact, false);
        var iter = dicBySortInfoBySuitName.GetEnumerator();
        while(iter.MoveNext())
        {
            List<HeroArtifactGroupVO> itemList = new List<HeroArtifactGroupVO>();
            List<EquipmentGemHandbookSortInfo> sortInfoList = iter.Current.Value;
            for(int i = 0, count = sortInfoList.Count; i < count; i++)
            {
                HeroArtifactGroupVO vo = new HeroArtifactGroupVO(sortInfoList[i]);

                itemList.Add(vo);
            }

            _groupVODicBySuitName.Add(iter.Current.Key, itemList);
        }
        iter.Dispose();

        return _groupVODicBySuitName;
    }

    /// <summary>
    /// 包裹里有没有未拥有且材料足够可制造的神器
    /// </summary>
    /// <returns></returns>
    public bool HaveArtifactCanMake()
    {
        List<EquipmentGemHandbookSortInfo> infoList = ConfigManager.inst.DB_GemHandbookSort.GetDatas(GemConstant.SlotType.parliament_hero_artifact);
        for (int i = 0, count = infoList.Count; i < count; i++)//套装
        {
            List<EquipmentGemHandbookInfo> handbookInfoList = ConfigManager.inst.DB_GemHandbook.GetBySort(infoList[i].internalId);
            for(int j = 0, length = handbookInfoList.Count; j < length; j++)//稀有度
            {
                EquipmentGemHandbookInfo handbookInfo = handbookInfoList[j];
                ParliamentHeroArtifactInfo heroinfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetInfoByHankbookId(handbookInfo.internalId);
                if (heroinfo != null && !HaveArtifact(heroinfo))
                {
                    if(NeedResourceEnough(heroinfo))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Ownership covers the whole tier chain: the artifact counts as owned when any tier's item is
    /// found in the item DB. A null argument gives false.
    /// </summary>
    public bool HaveArtifact(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        if (heroArtifactInfo !=  null)
        {
            List<ParliamentHeroArtifactInfo> artifactInfoList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetArtifactInfoList(heroArtifactInfo.internalId);
            for (int i = 0, count = artifactInfoList.Count; i < count; i++)
            {
                ParliamentHeroArtifactInfo artifact = artifactInfoList[i];
                if (DBManager.inst.DB_Item.Get(artifact.itemInternalId) != null)
                {
                    return true;
                }
            } 
        }

        return false;
    }

    /// <summary>
    /// Upgrading costs the difference between the next tier's materials and the current tier's. For
    /// each material the next tier lists with a positive amount that the current tier also lists,
    /// the bag must hold at least the difference, e.g. next needs 30, current lists 10, so 20 must
    /// be in the bag. With no next tier the result is true.
    /// </summary>
    public bool LevelUpNeedResourceEnough(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        ParliamentHeroArtifactInfo nextHeroArtifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(heroArtifactInfo.nextInternalId);
        if (nextHeroArtifactInfo != null)
        {
            List<Materials.MaterialElement> needMaterialList = nextHeroArtifactInfo.Materials.GetMaterials();

            for(int i = 0, count = needMaterialList.Count; i < count; i++)
            {
                if(needMaterialList[i].amount > 0)
                {
                    List<Materials.MaterialElement> curMaterialList = heroArtifactInfo.Materials.GetMaterials();
                    Materials.MaterialElement sameMatrial = curMaterialList.Find(x => x.internalID == needMaterialList[i].internalID);

                    if (sameMatrial != null)
                    {
                        long needAmount = needMaterialList[i].amount - sameMatrial.amount;

                        if (ItemBag.Instance.GetItemCount(needMaterialList[i].internalID) < needAmount)
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Every material of the artifact must be held in at least the listed amount; an empty material
    /// list gives true.
    /// </summary>
    public bool NeedResourceEnough(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        List<Materials.MaterialElement> needMaterialList = heroArtifactInfo.Materials.GetMaterials();
        for (int i = 0; i < needMaterialList.Count; i++)
        {
            if (ItemBag.Instance.GetItemCount(needMaterialList[i].internalID) < needMaterialList[i].amount)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True if any assigned legend card can take an artifact from the bag, stopping at the first
    /// such card.
    /// </summary>
    public bool HaveArtifactCanEquip()
    {
        List<LegendCardData> legendCardList = DBManager.inst.DB_LegendCard.GetLegendCardListAssign();
        for(int i = 0, count = legendCardList.Count; i < count; i++)
        {
            LegendCardData cardData = legendCardList[i];
            if(HaveArtifactCanEquip(cardData))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A card that already has an artifact gives false; otherwise true when the bag holds any
    /// artifact whose type equals the card's Position.
    /// </summary>
    public bool HaveArtifactCanEquip(LegendCardData cardData)
    {
        if(!cardData.HaveEquipedArtifact)
        {

            List<ConsumableItemData> artifactList = ItemBag.Instance.GetItemsByCategory("parliament_hero_artifact", ItemBag.ItemType.parliament_hero_artifact);
            for (int i = 0, count = artifactList.Count; i < count; i++)
            {
                ConsumableItemData itemData = artifactList[i];

                ParliamentHeroArtifactInfo artifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(itemData.internalId);
                if (artifactInfo != null)
                {
                    if (artifactInfo.type == cardData.Position)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only artifacts some legend card has equipped are checked for an upgrade; unknown item ids
    /// are logged and skipped.
    /// </summary>
    public bool HaveArtifactCanLevelUp()
    {
        List<ConsumableItemData> artifactList = ItemBag.Instance.GetItemsByCategory("parliament_hero_artifact", ItemBag.ItemType.parliament_hero_artifact);
        for (int i = 0, count = artifactList.Count; i < count; i++)
        {
            ConsumableItemData itemData = artifactList[i];
            long itemCount = ItemBag.Instance.GetItemCount(itemData.internalId);
            ParliamentHeroArtifactInfo artifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(itemData.internalId);
            if (artifactInfo != null)
            {
                bool isEquiped = DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(itemData.internalId) != null;
                if(isEquiped && HaveArtifactCanLevelUp(artifactInfo))
                {
                    return true;
                }
            }
            else
            {
                D.Error("找不到ParliamentHeroArtifactInfo by iteminternalid " + itemData.internalId);
            }
        }
        return false;
    }

    /// <summary>
    /// Needs a non-null info, an existing next tier and enough upgrade materials.
    /// </summary>
    public bool HaveArtifactCanLevelUp(ParliamentHeroArtifactInfo artifactInfo)
    {
        if (artifactInfo != null)
        {
            ParliamentHeroArtifactInfo nextArtifatcInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetData(artifactInfo.nextInternalId);
            if (nextArtifatcInfo != null)
            {
                if(LevelUpNeedResourceEnough(artifactInfo))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Minimum stronghold level from game config, or 0 when the entry is missing, which means no
    /// level requirement.
    /// </summary>
    public int GetStrongHoldLevel()
    {
        GameConfigInfo config = ConfigManager.inst.DB_GameConfig.GetData("parliament_hero_artifact_stronghold_lvl_min");
        if (config != null)
        {
            return config.ValueInt;
        }
        return 0;
    }

    /// <summary>
    /// When the highest stronghold is below the required level, a toast with the required level in
    /// its "0" placeholder is shown for 3 seconds and false is returned, so callers can simply
    /// stop.
    /// </summary>
    public bool IsStrongHoldLevel()
    {
        int cityHallLevel = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        int strongHoldLevel = GetStrongHoldLevel();

        if (cityHallLevel < strongHoldLevel)
        {
            Dictionary<string, string> termsToReplace = new Dictionary<string, string>();
            termsToReplace.Add("0", strongHoldLevel.ToString());
            string msg = ScriptLocalization.GetWithPara("toast_hero_assign_unlock", termsToReplace, true);
            UIManager.inst.toast.Show(msg, null, 3f, false);

            return false;
        }
        return true;

    }

    /// <summary>
    /// Builds one HeroArtifactDataVO per unit in the bag, so a stack of 3 gives 3 entries with
    /// running indexes across all items. The list instance is reused and cleared on each call.
    /// </summary>
    public List<HeroArtifactDataVO> GetAllHeroArtifactData()
    {
        if(_dataVOList == null)
        {
            _dataVOList = new List<HeroArtifactDataVO>();
        }

        _dataVOList.Clear();
        int dataVOIndex = 0;
        List<ConsumableItemData> artifactList = ItemBag.Instance.GetItemsByCategory("parliament_hero_artifact", ItemBag.ItemType.parliament_hero_artifact);
        for (int i = 0, count = artifactList.Count; i < count; i++)
        {
            ConsumableItemData itemData = artifactList[i];
            long itemCount = ItemBag.Instance.GetItemCount(itemData.internalId);
            ParliamentHeroArtifactInfo artifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetDataByItemInternalId(itemData.internalId);
            if(artifactInfo != null)
            {
                for(int j = 0; j < itemCount; j++)
                {
                    bool isEquiped = DBManager.inst.DB_LegendCard.GetLegendCardDataByArtifactItemInternalId(itemData.internalId) != null;
                    // Only the first unit of an equipped item id is marked equipped; e.g. with 2
                    // units of an equipped item, unit 0 is equipped and unit 1 is not.
                    bool itemIsEquiped = isEquiped && j == 0;

                    HeroArtifactDataVO vo = new HeroArtifactDataVO(dataVOIndex, itemData, itemIsEquiped);
                    _dataVOList.Add(vo);

                    dataVOIndex++;
                }
            }
            else
            {
                D.Error("找不到ParliamentHeroArtifactInfo by iteminternalid " + itemData.internalId);
            }
        }

        // Order: equipped first, then higher stage, then higher quality, then lower parliament
        // priority for differing types when both configs exist, and finally ascending internalId.
        // Example: two unequipped artifacts of stage 5 and stage 3 sort the stage 5 one first.
        _dataVOList.Sort((x, y) => 
        {
            //1 穿戴的放上面
            if(x.IsEquiped && !y.IsEquiped)
            {
                return -1;
            }
            else if(!x.IsEquiped && y.IsEquiped)
            {
                return 1;
            }
            else
            {
                //2 阶数大的靠前面
                if(x.HeroArtifactInfo.stage != y.HeroArtifactInfo.stage)
                {
                    return -x.HeroArtifactInfo.stage.CompareTo(y.HeroArtifactInfo.stage);
                }
                else
                {
                    //3 品质大的靠前面
                    if(x.HeroArtifactInfo.quality != y.HeroArtifactInfo.quality)
                    {
                        return -x.HeroArtifactInfo.quality.CompareTo(y.HeroArtifactInfo.quality);
                    }
                    else
                    {
                        //4 英雄类型对应的优先级靠前
                        if(x.HeroArtifactInfo.type != y.HeroArtifactInfo.type)
                        {
                            ParliamentInfo xInfo = ConfigManager.inst.DB_Parliament.Get(x.HeroArtifactInfo.type.ToString());
                            ParliamentInfo yInfo = ConfigManager.inst.DB_Parliament.Get(y.HeroArtifactInfo.type.ToString());
                            if(xInfo != null && yInfo != null)
                            {
                                return xInfo.priority.CompareTo(yInfo.priority);
                            }
                        }
                        //5最后id
                        return x.HeroArtifactInfo.internalId.CompareTo(y.HeroArtifactInfo.internalId);
                    }
                }
            }
        });

        return _dataVOList;
    }

    /// <summary>
    /// The target legend card is the one at the position equal to the artifact's type. Without one,
    /// a toast names the parliament (empty name when its config is missing) and no request is sent.
    /// </summary>
    public void SendRequestEquipArtifact(ParliamentHeroArtifactInfo heroArtifactInfo, EquipmentLordDataVO.HandleState handleState)
    {
        DB.LegendCardData legendCardData = DBManager.inst.DB_LegendCard.GetLegendCardDataByPosition((int)heroArtifactInfo.type);

        if (legendCardData == null)
        {
            ParliamentInfo parliamentInfo = ConfigManager.inst.DB_Parliament.Get(heroArtifactInfo.type.ToString());
            string parliamentName = parliamentInfo != null ? parliamentInfo.Name : string.Empty;
            UIManager.inst.toast.Show(Utils.XLAT("toast_hero_weapon_no_assign", 0, parliamentName), null, 3f, false);
            return;
        }

        List<Benefits.BenefitValuePair> addBenefitPairs = null;
        List<Benefits.BenefitValuePair> removeBenefitPairs = null;

        Hashtable postData = new Hashtable();
        postData["legendId"] = legendCardData.LegendId;
        ParliamentHeroArtifactInfo preArtifactInfo = null;
        // Equip and replace send the artifact's item id; remove sends 0 as itemId. The previous
        // artifact is recorded only for replace, so the response passes null as the previous info
        // for equip and remove.
        switch (handleState)
        {
            case EquipmentLordDataVO.HandleState.equip:
                postData["itemId"] = heroArtifactInfo.itemInternalId;
                addBenefitPairs = heroArtifactInfo.benefits.GetBenefitsPairs();
                break;
            case EquipmentLordDataVO.HandleState.remove:
                postData["itemId"] = 0;
                removeBenefitPairs = heroArtifactInfo.benefits.GetBenefitsPairs();
                break;
            case EquipmentLordDataVO.HandleState.replace:
                postData["itemId"] = heroArtifactInfo.itemInternalId;
                addBenefitPairs = heroArtifactInfo.benefits.GetBenefitsPairs();

                ParliamentHeroArtifactInfo preInfo = legendCardData.ArtifactInfo;
                if (preInfo != null)
                {
                    removeBenefitPairs = preInfo.benefits.GetBenefitsPairs();
                }
                preArtifactInfo = legendCardData.ArtifactInfo;
                break;
        }

        MessageHub.inst.GetPortByAction("legend:artifactEquip").SendRequest(postData,
            delegate (bool ret, object data)
            {
                // Subscribers of OnResponseEquipArtifact are called only after a successful
                // response; a failed request calls nothing.
                if (ret)
                {
                    Hashtable message = data as Hashtable;
                    if(OnResponseEquipArtifact != null)
                    {
                        OnResponseEquipArtifact(legendCardData, preArtifactInfo, heroArtifactInfo, handleState);
                    }
                }
            }, true);
    }

    /// <summary>
    /// Sends the item id of the artifact to make and calls OnResponseMakeArtifact with that info
    /// after a successful response.
    /// </summary>
    public void SendRequesMakeArtifact(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        Hashtable postData = new Hashtable();
        postData["itemId"] = heroArtifactInfo.itemInternalId;

        MessageHub.inst.GetPortByAction("legend:artifactMake").SendRequest(postData,
            delegate (bool ret, object data)
            {
                if (ret)
                {
                    Hashtable message = data as Hashtable;
                    if(OnResponseMakeArtifact != null)
                    {
                        OnResponseMakeArtifact(heroArtifactInfo);
                    }
                }
            }, true);
    }

    public void SendRequesEnhanceArtifact(DB.LegendCardData legendCardData, ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        Hashtable postData = new Hashtable();
        // An artifact not on any legend card is enhanced with legendId 0.
        long legendCardId = 0;
        if (legendCardData != null)
        {
            legendCardId = legendCardData.LegendId;
        }
        postData["legendId"] = legendCardId;
        postData["itemId"] = heroArtifactInfo.itemInternalId;
        MessageHub.inst.GetPortByAction("legend:artifactEnhance").SendRequest(postData,
            delegate (bool ret, object data)
            {
                if(ret)
                {
                    Hashtable message = data as Hashtable;
                    if(OnResponseEnhanceArtifact != null)
                    {
                        OnResponseEnhanceArtifact(legendCardData, heroArtifactInfo);
                    }
                }
            }, true);
    }

    /// <summary>
    /// The request body maps the artifact's item id to a count of 1 inside itemHash, so each call
    /// decomposes one unit.
    /// </summary>
    public void SendRequesDecomposeArtifact(ParliamentHeroArtifactInfo heroArtifactInfo)
    {
        Hashtable postData = new Hashtable();
        Hashtable itemData = new Hashtable();
        itemData[heroArtifactInfo.itemInternalId] = 1;
        postData["itemHash"] = itemData;
        MessageHub.inst.GetPortByAction("legend:artifactDecompose").SendRequest(postData,
            delegate (bool ret, object data)
            {
                if(ret)
                {
                    Hashtable message = data as Hashtable;
                    if(OnResponseDecomposeArtifact != null)
                    {
                        OnResponseDecomposeArtifact(heroArtifactInfo);
                    }
                }
            }, true);
    }
	#endregion
}
