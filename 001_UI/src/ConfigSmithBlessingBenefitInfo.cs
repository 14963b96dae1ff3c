/// <summary>
/// The benefits of a smith blessing (smith_blessing_benefit), named by an equipment's smith_blessing_id.
/// </summary>
public class ConfigSmithBlessingBenefitInfo : BaseInfo
{
	[Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
	public Benefits benefits;
}
