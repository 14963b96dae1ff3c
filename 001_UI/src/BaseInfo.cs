/// <summary>
///通用DB数据类型定义
///所有配表的信息类型都会派生自BaseInfo
/// </summary>
public abstract class BaseInfo
{
	///自动赋值
	public long internalId;
	[Config(Name = "id")] public string ID;
}
