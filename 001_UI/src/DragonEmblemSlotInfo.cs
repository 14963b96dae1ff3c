/// <summary>
/// A dragon emblem slot (table "dragon_emblem_slot"): the emblem type (1 to 4) it takes.
/// </summary>
public class DragonEmblemSlotInfo : BaseInfo
{
    [Config(Name = "slot_id")]
    public long slotID;
    [Config(Name = "emblem_type")]
    public long emblemType;
}
