using System;
using System.Collections.Generic;

/// <summary>
/// The dragon emblems' shared rules and screen helpers: which skill bar slots the dragon's level
/// keeps locked, whether a usability's bar has a slot calling for attention, the listeners of a
/// smelt, and the collect effect of what a smelt yields.
/// </summary>
public class DragonEmblemManager
{
    private static DragonEmblemManager _instance;

    public static DragonEmblemManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DragonEmblemManager();
            return _instance;
        }
    }

    /// <summary>Told the emblem smelted (DragonEmblemSmeltDialog) once the server agrees.</summary>
    public Action<DragonEmblemInfo> OnSmeltDataChanged;

    /// <summary>A slot (0-based) beyond the skill slots the dragon's level opens; all are locked without a dragon.</summary>
    public bool IsLocked(int slotIndex)
    {
        DB.DragonData dragon = PlayerData.inst.dragonData;
        DragonInfo info = dragon != null ? ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(dragon.Level) : null;
        return info == null || slotIndex >= info.skill_slot;
    }

    /// <summary>
    /// Whether an open slot of the usability's skill bar is empty while an emblem of its type is
    /// at hand, or holds one and a better one is at hand.
    /// </summary>
    public bool DragonEmblemRedPoint(string usability)
    {
        DB.DragonData dragon = PlayerData.inst.dragonData;
        List<long> skillBar = dragon != null ? dragon.Skills.GetSkillBar(usability) : null;
        if (skillBar == null)
            return false;
        AvalonArtifactManager manager = AvalonArtifactManager.GetInstance(AvalonType.Emblem);
        for (int i = 0; i < skillBar.Count; i++)
        {
            if (!IsLocked(i) && manager.HasArtifactsNotify(i + 1, manager.GetEquipped(i + 1)))
                return true;
        }
        return false;
    }

    /// <summary>Lets the item gained (its image, how many) fly into the bag.</summary>
    public void ShowCollectEffect(string imagePath, long count)
    {
        ItemRewardInfo.Data data = new ItemRewardInfo.Data();
        data.icon = imagePath;
        data.count = count;
        RewardsCollectionAnimator.Instance.Clear();
        RewardsCollectionAnimator.Instance.items.Add(data);
        RewardsCollectionAnimator.Instance.CollectItems(false);
    }
}
