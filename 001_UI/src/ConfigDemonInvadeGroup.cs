using System.Collections.Generic;

/// <summary>
/// The demon invasion difficulties (demon_invade_group), by internalId, in internalId order.
/// </summary>
public class ConfigDemonInvadeGroup : ConfigBase<DemonInvadeGroupInfo>
{
    public DemonInvadeGroupInfo Get(long internalId)
    {
        return GetData(internalId);
    }

    public List<DemonInvadeGroupInfo> GetAll()
    {
        return m_infoList;
    }
}
