/// <summary>
/// A slot of the artifacts treasury (table "avalon_artifact_slot"): its position, the kind of
/// artifact it takes and the stronghold level that opens it.
/// </summary>
public class AvalonArtifactSlotInfo : BaseInfo
{
    [Config(Name = "slot_id")]
    public long slotID;
    [Config(Name = "slot_type")]
    public long slotType;
    [Config(Name = "need_stronghold_level")]
    public long needStrongholdLevel;
}
