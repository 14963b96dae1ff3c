using System.Collections.Generic;

/// <summary>
/// The demon invasion waves (demon_invade_main), looked up by difficulty group and wave.
/// </summary>
public class ConfigDemonInvadeMain : ConfigBase<DemonInvadeMainInfo>
{
    public List<DemonInvadeMainInfo> GetList(long groupId)
    {
        return m_infoList.FindAll(x => x.groupId == groupId);
    }

    public DemonInvadeMainInfo GetByGroupId(long groupId, long stage)
    {
        return m_infoList.Find(x => x.groupId == groupId && x.stage == stage);
    }

    public long GetMaxWaveCount(long groupId)
    {
        return GetList(groupId).Count;
    }
}
