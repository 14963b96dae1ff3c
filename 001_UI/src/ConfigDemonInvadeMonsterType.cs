using System.Collections.Generic;

/// <summary>
/// The kinds of invasion demons (demon_invade_monster_type), by type and boss type.
/// </summary>
public class ConfigDemonInvadeMonsterType : ConfigBase<DemonInvadeMonsterTypeInfo>
{
    public DemonInvadeMonsterTypeInfo GetByType(string type, int bossType)
    {
        return m_infoList.Find(x => x.type == type && x.bossType == bossType);
    }

    public List<DemonInvadeMonsterTypeInfo> GetInfoList()
    {
        return m_infoList;
    }
}
