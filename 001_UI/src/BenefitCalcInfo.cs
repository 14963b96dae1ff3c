/// <summary>
/// 加成计算表（benefit_calc）的一行：一个计算键（如"calc_crafting_time"）受哪些属性加成影响，
/// "benefits"列是这些属性的字符串ID，逗号分隔。
/// </summary>
public class BenefitCalcInfo : BaseInfo
{
	[Config(Name = "benefits")]
	public string benefits;

	public string[] BenefitIds
	{
		// A null or empty column gives an empty array. "a,b" gives two IDs, and spaces are not
		// trimmed.
		get { return string.IsNullOrEmpty(benefits) ? new string[0] : benefits.Split(','); }
	}
}
