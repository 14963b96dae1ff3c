/// <summary>
/// 全局参数表（game_config）的一行：id -> 数值或字符串。
/// </summary>
public class GameConfigInfo : BaseInfo
{
	[Config(Name = "value")]
	public double Value;
	[Config(Name = "value_string")]
	public string ValueString;

	public int ValueInt
	{
		// The cast truncates toward zero, so a value of 2.9 reads as 2 and -2.9 as -2.
		get { return (int)Value; }
	}

	public long ValueLong
	{
		get { return (long)Value; }
	}
}
