/// <summary>
/// 礼包奖励组配置表（iap_rewards），按internal_id取组；取不到时为null。
/// </summary>
public class ConfigIAPRewards : ConfigBase<IAPRewardInfo>
{
    public IAPRewardInfo Get(long internalId)
    {
        // While m_infoDicByInternalId is null, this returns null at once instead of calling
        // GetData.
        return m_infoDicByInternalId != null ? GetData(internalId) : null;
    }
}
