/*
 * Base for handbook managers, each bound to one AvalonType. Subclasses supply the item list, the
 * lookup, the saved-stat key prefix and the request names, and this class builds the shared rules
 * on top. Learned state comes from a stat record keyed by that prefix plus the item ID.
 * CanActivate, CanCraft and the Have queries build on CheckLearned and on GetInfoListBySlotType,
 * which keeps the learnable items of one slot and sorts them. Craft and learn requests report
 * success through OnResponseCraft and OnResponsetLearn.
 */
using DB;
using System;
using System.Collections;
using System.Collections.Generic;


public abstract class HandbookManager
{
    /// <summary>
    /// Used as the stage threshold in IsNewUpgradeThenQuality.
    /// </summary>
    public const int ENOUGH_PRODUCT = 4;

    /// <summary>
    /// Raised with the item ID only after a successful request; a failed request raises nothing.
    /// </summary>
    public Action<long> OnResponseCraft;
    public Action<long> OnResponsetLearn;

    public AvalonType CurrentAvalonType
    {
        get;
        private set;
    }

    public HandbookManager(AvalonType avalonType)
    {
        CurrentAvalonType = avalonType;
    }

    protected abstract List<IHandbookInfo> GetAllInfo();
    
    public abstract IHandbookInfo GetInfo(long internalID);                    
    protected abstract string GetLearnString();
    protected abstract string GetRequestStr(RequestType requestType);
    public abstract string GetSlotName(long type);
    public abstract void RequestEmbed(IHandbookInfo handbookInfo);
    public abstract void RequestUpgrade(IHandbookInfo handbookInfo);
    public abstract bool HaveEnoughBetterProduct(IHandbookInfo dataArtifactInfo);

    public static bool IsBenefitUnlocked(IHandbookInfo info, int index)
    {
        // Artifact benefits are always unlocked, and any type not handled below is locked.
        if(info.AvalonType == AvalonType.Artifacts)
        {
            return true;
        }
        else if(info.AvalonType == AvalonType.Emblem)
        {
            // CurrentSelectPos is 1-based, so position 1 maps to skill-bar index 0. A missing bar
            // or a position outside the bar leaves the benefit locked.
            int selectIndex = (int)(AvalonArtifactManager.Instance.CurrentSelectPos - 1);
            var skills = PlayerData.inst.dragonData.Skills.GetSkillBar(AvalonArtifactManager.Instance.DragonUsablity);
            if(null == skills || selectIndex < 0 || selectIndex >= skills.Count)
            {
                return false;
            }

            ConfigDragonSkillMainInfo configSkill = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skills[selectIndex]);
            // requiredLevel holds the configured level of the selected skill, or 0 when that skill
            // has no config.
            long requiredLevel = configSkill != null ? configSkill.level : 0;

            // A super skill unlocks every benefit regardless of level.
            if(configSkill != null && configSkill.IsSuperSkill)
            {
                return true;
            }

            // Indexes 0 and 1 read their own thresholds, and any other index uses the third. For
            // example, a skill level of 5 against a BenefitReqLevel_2 of 6 leaves index 1 locked.
            if (index == 0)
                return requiredLevel >= info.BenefitReqLevel_1;
            else if (index == 1)
                return requiredLevel >= info.BenefitReqLevel_2;
            else
                return requiredLevel >= info.BenefitReqLevel_3;
        }
        else if(info.AvalonType == AvalonType.BuildingStatue)
        {
            // Statue unlocks depend on the building type currently open in the statue manager.
            return BuildingStatueManager.Instance.IsBenefitUnlocked(info.InternalID, BuildingStatueManager.Instance.currentBuildingInfo.Type, index);
        }

        return false;
    }

    public static string GetBenefitLevelTipText(IHandbookInfo handbookInfo, int index, bool unlocked)
    {
        if(handbookInfo.AvalonType == AvalonType.Artifacts)
        {
            return unlocked ? Utils.XLAT("dragon_emblem_activated_subtitle") : string.Empty;
        }
        else if(handbookInfo.AvalonType == AvalonType.Emblem)
        {
            DragonEmblemInfo info = ConfigManager.inst.DB_DragonEmblem.GetInfo(handbookInfo.InternalID);
            long level = 0;
            // Emblem thresholds come from the emblem config, and indexes 2 and above use the third
            // level, as IsBenefitUnlocked does.
            if(index == 0)
            {
                level = info.benefitReqLevel_1;
            }
            else if(index == 1)
            {
                level = info.benefitReqLevel_2;
            }
            else
            {
                level = info.benefitReqLevel_3;
            }
            return unlocked ? Utils.XLAT("dragon_emblem_activated_subtitle") : Utils.XLAT("dragon_emblem_level_needed_subtitle", "0", level.ToString());
        }
        else if(handbookInfo.AvalonType == AvalonType.BuildingStatue)
        {
            long unlockLevel = BuildingStatueManager.Instance.GetBenefitUnlockLevel(handbookInfo.InternalID, index);
            string available = Utils.XLAT("event_kingdom_task_already_started_name");
            // Both strings are built on every call, but only one is returned.
            string unavailable = Utils.XLAT("building_totem_glory_requirements_description", "0", unlockLevel.ToString());

            return unlocked ? available : unavailable;
        }

        return string.Empty;
    }

    public bool IsNewUpgradeThenQuality(long internalId)
    {
        var info = GetInfo(internalId);
        EquipmentGemHandbookInfo handbookInfo = ConfigManager.inst.DB_GemHandbook.Get(info.HandbookID);
        if (handbookInfo == null)
            return false;
        long sortId = 0;
        // The sortId is read through DatabaseTools.UpdateData starting from 0. A missing handbook
        // or sort row gives false; otherwise stage 4 gives true and stage 3 gives false.
        DatabaseTools.UpdateData(handbookInfo.sortId, ref sortId);
        EquipmentGemHandbookSortInfo sortInfo = ConfigManager.inst.DB_GemHandbookSort.Get(sortId);
        return (sortInfo != null && sortInfo.stage >= ENOUGH_PRODUCT);
    }

    public virtual bool CheckLearned(long itemID)
    {
        string learningString = GetLearnString();
        // The key is the subclass prefix followed by the item ID. A count of 1 or more means
        // learned, and a missing record means not learned.
        string strKeyHigh = learningString + itemID.ToString();
        DB.StatsData learnedSaveData = DBManager.inst.DB_Stats.Get(strKeyHigh);
        if (learnedSaveData != null)
            return learnedSaveData.count >= 1;
        return false;
    }

    public List<IHandbookInfo> GetInfoListBySlotType(long slotType)
    {
        List<IHandbookInfo> handBookEquips = new List<IHandbookInfo>();
        List<IHandbookInfo> allList = GetAllInfo();
        for (int i = 0; i < allList.Count; i++)
        {
            IHandbookInfo equipment = allList[i];
            // Keeps only items of this slot type that can be learned.
            if (equipment.Type == slotType && equipment.CanLearn)
                handBookEquips.Add(equipment);
        }
        // Learned items come first, then higher quality. For example, a learned a and an unlearned
        // b give 0 - 1 = -1, so a sorts first. Two unlearned items of quality 3 and 5 put the 5
        // first.
        handBookEquips.Sort((IHandbookInfo a, IHandbookInfo b) => {
            int aLearned = CheckLearned(a.ItemID) ? 1 : 0;
            int bLearned = CheckLearned(b.ItemID) ? 1 : 0;
            if (aLearned != bLearned)
            {
                return bLearned - aLearned;
            }
            return b.ItemInfo.Quality - a.ItemInfo.Quality;
        });
        return handBookEquips;
    }

    public bool CanActivate(IHandbookInfo handbookInfo)
    {
        // Activation needs a learnable, not-yet-learned item and a bag count of the learning item
        // of at least LearningItemValue. For example, holding 2 against 3 needed gives false.
        if (handbookInfo.CanLearn && !CheckLearned(handbookInfo.ItemID))
        {
            long c = ItemBag.Instance.GetItemCount(handbookInfo.LearningItemID);
            return c >= handbookInfo.LearningItemValue;
        }
        return false;
    }

    public void RequestCraft(long itemID)
    {
        Hashtable getPara = new Hashtable();
        getPara["item_id"] = itemID;
        string requestStr = GetRequestStr(RequestType.Craft);
        // The callback forwards only success, passing the item ID captured when the request was
        // sent.
        RequestManager.inst.SendRequest(requestStr, getPara, (bool ret, object obj) =>
        {
            if (ret)
            {
                if (null != OnResponseCraft)
                    OnResponseCraft(itemID);
            }
        }, true);
    }

    public void RequestLearn(long itemID)
    {
        Hashtable getPara = new Hashtable();
        getPara["item_id"] = itemID;
        string requestStr = GetRequestStr(RequestType.Learn);
        // Same flow as RequestCraft, but a success raises OnResponsetLearn.
        RequestManager.inst.SendRequest(requestStr, getPara, (bool ret, object obj) =>
        {
            if (ret)
            {
                if (null != OnResponsetLearn)
                    OnResponsetLearn(itemID);
            }
        }, true);
    }

    public bool IsUpgradeable(long internalID)
    {
        var info = GetInfo(internalID);
        // Any NextLevelID above 0 means a next level exists.
        return info.NextLevelID > 0;
    }

    public bool HaveCanLearnHandBook(long type = -1)
    {
        // A type of -1 checks every item, including ones that cannot be learned, which CanActivate
        // then rejects.
        List<IHandbookInfo> list = type == -1 ? GetAllInfo() : GetInfoListBySlotType(type);
        return list.Exists(x => CanActivate(x));
    }
    
    public bool HaveBetterHandBookCanLearn(long internalId)
    {
        // Compares against the score of the item with internalId, and an unknown ID gives false.
        // Only strictly higher scores count, so an item with an equal score does not.
        var all = GetInfo(internalId);
        if (all != null)
        {
            List<IHandbookInfo> list = GetInfoListBySlotType(all.Type);
            for (int i = 0; i < list.Count; i++)
            {
                IHandbookInfo item = list[i];
                if (CanActivate(item))
                {
                    if (item.BenefitScore > all.BenefitScore)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    public bool HaveCanCraftHandBook(long type = -1)
    {
        List<IHandbookInfo> list = type == -1 ? GetAllInfo() : GetInfoListBySlotType(type);
        return list.Exists(x => CanCraft(x));
    }

    public bool HaveBetterHandbookCanCraft(long internalId)
    {
        // Same shape as HaveBetterHandBookCanLearn, but the candidates must be craftable, meaning
        // learned.
        var all = GetInfo(internalId);
        if (all != null)
        {
            List<IHandbookInfo> list = GetInfoListBySlotType(all.Type);
            for (int i = 0; i < list.Count; i++)
            {
                IHandbookInfo item = list[i];
                if (CanCraft(item))
                {
                    if (item.BenefitScore > all.BenefitScore)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool HaveBetterHandBookLearned(IHandbookInfo handbookInfo)
    {
        // Counts only items in the same slot that are already learned and have a strictly higher
        // BenefitScore.
        List<IHandbookInfo> list = GetInfoListBySlotType(handbookInfo.Type);
        for (int i = 0; i < list.Count; i++)
        {
            IHandbookInfo item = list[i];
            if (item.CanLearn && CheckLearned(item.ItemID))
            {
                if (item.BenefitScore > handbookInfo.BenefitScore)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Base rule is upgradeable whenever a next level is configured; subclasses may override it.
    /// </summary>
    public virtual bool CanUpgrade(IHandbookInfo handbookInfo)
    {
        return handbookInfo.NextLevelID > 0;
    }
    
    /// <summary>
    /// Base rule is craftable once learnable and learned; subclasses may override it.
    /// </summary>
    public virtual bool CanCraft(IHandbookInfo handbookInfo)
    {
        return handbookInfo.CanLearn && CheckLearned(handbookInfo.ItemID);
    }
}
