/// <summary>
/// VIP等级表（vip_level）的一行：等级与升到该级所需的VIP点数。
/// </summary>
public class VIP_Level_Info : BaseInfo
{
	/// <summary>
	/// Filled from the column the Config attribute names.
	/// </summary>
	[Config(Name = "level")]
	public int Level;
	/// <summary>
	/// Held as a long, so point totals beyond the int range still fit.
	/// </summary>
	[Config(Name = "req_value_1")]
	public long req_value_1;
}
