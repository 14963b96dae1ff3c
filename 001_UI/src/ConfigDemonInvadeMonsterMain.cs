/// <summary>
/// The invasion demons (demon_invade_monster_main), by internalId; null for an unknown demon.
/// </summary>
public class ConfigDemonInvadeMonsterMain : ConfigBase<DemonInvadeMonsterMainInfo>
{
    public DemonInvadeMonsterMainInfo Get(long internalId)
    {
        return GetData(internalId);
    }
}
