/// <summary>
/// Smith blessing benefit rows, reached only through the inherited ConfigBase lookups.
/// </summary>
public class ConfigSmithBlessingBenefit : ConfigBase<ConfigSmithBlessingBenefitInfo>
{
}
