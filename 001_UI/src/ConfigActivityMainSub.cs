/// <summary>
/// Holds ActivityMainSubInfo rows and adds nothing to ConfigBase's lookups.
/// </summary>
public class ConfigActivityMainSub : ConfigBase<ActivityMainSubInfo>
{
}
