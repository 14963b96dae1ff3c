/*
 * Looks up special offers by string id or internalId through ConfigBase, and by type with FindAll,
 * which returns a new list on each call.
 */
using System.Collections.Generic;

/// <summary>
/// 特惠商品配置表（iap_special）：按id、internal_id或type取。
/// </summary>
public class ConfigIapSpecial : ConfigBase<IapSpecialInfo>
{
    public IapSpecialInfo Get(string id)
    {
        return GetData(id);
    }

    public IapSpecialInfo Get(long internalId)
    {
        return GetData(internalId);
    }

    public List<IapSpecialInfo> GetByType(string type)
    {
        return InfoList.FindAll(x => x.type == type);
    }
}
