
/// <summary>
/// 金币档位配置表（iap_gold），按internal_id排序。
/// </summary>
public class ConfigIAPGold : ConfigBase<IAPGoldInfo>
{
    public IAPGoldInfo[] GetDataList()
    {
        // ToArray copies, so callers may reorder or overwrite the array without touching InfoList.
        return InfoList.ToArray();
    }
}
