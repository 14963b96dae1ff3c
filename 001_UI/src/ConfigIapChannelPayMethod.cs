using System;

/// <summary>
/// 支付渠道-支付方式渠道信息
/// </summary>
public class IapChannelPayMethodInfo : BaseInfo
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    [Config(Name = "channel")] public string Channel;

    /// <summary>
    /// 支付方式
    /// </summary>
    [Config(Name = "pay_method")] public string PayMethod = string.Empty;

    /// <summary>
    /// 支付方式关联icon
    /// </summary>
    [Config(Name = "pay_method_icon")] public string PayMethodIcon;

    /// <summary>
    /// 默认充值币种（美元显示UD$，人民币显示¥,UD$,EUR$，倚靠可以显示UD$和倚靠币）
    /// </summary>
    [Config(Name = "currency_default")] public string CurrencyDefault;
}

/// <summary>
/// 支付渠道-支付方式
/// </summary>
[Serializable]
public class ConfigIapChannelPayMethod : ConfigBase<IapChannelPayMethodInfo>
{
    /// <summary>
    /// All loading is left to ConfigBase.
    /// </summary>
    public ConfigIapChannelPayMethod()
    {
    }
}
