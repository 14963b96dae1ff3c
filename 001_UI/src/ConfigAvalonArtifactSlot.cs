using System.Collections.Generic;

/// <summary>
/// The artifacts treasury slots (table "avalon_artifact_slot"), in slot order.
/// </summary>
public class ConfigAvalonArtifactSlot : ConfigBase<AvalonArtifactSlotInfo>
{
    /// <summary>The slot at that position (the slot id, which also keys the equipped artifacts).</summary>
    public AvalonArtifactSlotInfo GetInfoByIndex(long index)
    {
        return GetInfoBySlotID(index);
    }

    public AvalonArtifactSlotInfo GetInfoBySlotID(long slotID)
    {
        return m_infoList.Find(x => x.slotID == slotID);
    }

    public List<AvalonArtifactSlotInfo> GetInfoBySlotType(long slotType)
    {
        return SortedSlots().FindAll(x => x.slotType == slotType);
    }

    public List<long> GetAllSlotID()
    {
        return SortedSlots().ConvertAll(x => x.slotID);
    }

    /// <summary>Each slot type once, in slot order.</summary>
    public List<long> GetAllSlotTypes()
    {
        List<long> types = new List<long>();
        foreach (AvalonArtifactSlotInfo slot in SortedSlots())
        {
            if (!types.Contains(slot.slotType))
                types.Add(slot.slotType);
        }
        return types;
    }

    List<AvalonArtifactSlotInfo> SortedSlots()
    {
        List<AvalonArtifactSlotInfo> slots = new List<AvalonArtifactSlotInfo>(m_infoList);
        slots.Sort((a, b) => a.slotID.CompareTo(b.slotID));
        return slots;
    }
}
