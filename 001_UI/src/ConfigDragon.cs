/// <summary>
/// The dragon's levels (table "dragon").
/// </summary>
public class ConfigDragon : ConfigBase<DragonInfo>
{
    public DragonInfo GetDragonInfoByLevel(long level)
    {
        return m_infoList.Find(x => x.level == level);
    }

    /// <summary>The lowest dragon level whose skill bar reaches the slot (0-based); 0 when none does.</summary>
    public int GetSlotUnlockLevel(int slotIndex)
    {
        DragonInfo found = null;
        foreach (DragonInfo info in m_infoList)
        {
            if (info.skill_slot > slotIndex && (found == null || info.level < found.level))
                found = info;
        }
        return found != null ? (int)found.level : 0;
    }
}
