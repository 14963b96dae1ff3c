using System.Collections.Generic;

/// <summary>
/// 平台商品配置表：GetAll()取全部，GetAll(platform)取该平台的。
/// </summary>
public class ConfigIAPPlatform : ConfigBase<IAPPlatformInfo>
{
    public List<IAPPlatformInfo> GetAll()
    {
        return InfoList;
    }

    public List<IAPPlatformInfo> GetAll(string platform)
    {
        return InfoList.FindAll(x => x.platform == platform);
    }

    /// <summary>The store's product id of a pay id (the row's id), for this project; null when no row has it.</summary>
    public string GetProductID(string payId)
    {
        IAPPlatformInfo info = GetData(payId);
        return info != null ? info.GetProductID(PaymentManager.Instance.Project) : null;
    }

    /// <summary>The row of a pay id on the given platform (platform column "ios" on an iPhone, else "android"); null when none.</summary>
    public IAPPlatformInfo Get(UnityEngine.RuntimePlatform platform, string payId)
    {
        string name = platform == UnityEngine.RuntimePlatform.IPhonePlayer ? "ios" : "android";
        return InfoList.Find(x => x.ID == payId && string.Equals(x.platform, name, System.StringComparison.OrdinalIgnoreCase));
    }
}
