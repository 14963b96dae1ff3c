/// <summary>
/// The dragon emblem slots (table "dragon_emblem_slot").
/// </summary>
public class ConfigDragonEmblemSlot : ConfigBase<DragonEmblemSlotInfo>
{
    /// <summary>The emblem type a slot takes, -1 for an unknown slot.</summary>
    public long GetEmblemTypeBySlotID(long slotID)
    {
        DragonEmblemSlotInfo info = m_infoList.Find(x => x.slotID == slotID);
        return info != null ? info.emblemType : -1;
    }
}
