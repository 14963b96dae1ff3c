/// <summary>
/// 全局参数表；GetXxxValue在id不存在时返回给定的默认值。
/// </summary>
public class ConfigGameConfig : ConfigBase<GameConfigInfo>
{
	public long GetLongValue(string id, long defaultValue = 0)
	{
		// All four getters do this same lookup and differ only in which typed property of the
		// found row they return.
		GameConfigInfo info = GetData(id);
		return info != null ? info.ValueLong : defaultValue;
	}

	public int GetIntValue(string id, int defaultValue = 0)
	{
		GameConfigInfo info = GetData(id);
		return info != null ? info.ValueInt : defaultValue;
	}

	public double GetDoubleValue(string id, double defaultValue = 0)
	{
		GameConfigInfo info = GetData(id);
		return info != null ? info.Value : defaultValue;
	}

	/// <summary>
	/// With the empty string as the default, a missing id and a row whose value is empty look the
	/// same to the caller.
	/// </summary>
	public string GetStringValue(string id, string defaultValue = "")
	{
		GameConfigInfo info = GetData(id);
		return info != null ? info.ValueString : defaultValue;
	}
}
