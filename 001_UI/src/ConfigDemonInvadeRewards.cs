using System.Collections.Generic;

/// <summary>
/// The demon invasion alliance score tiers (demon_invade_rewards), in internalId order.
/// </summary>
public class ConfigDemonInvadeRewards : ConfigBase<DemonInvadeRewardsInfo>
{
    public List<DemonInvadeRewardsInfo> GetList()
    {
        return m_infoList;
    }
}
