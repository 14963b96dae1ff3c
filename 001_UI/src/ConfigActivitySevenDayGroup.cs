/// <summary>
/// Adds nothing to ConfigBase; all parsing and lookups come from the base class.
/// </summary>
public class ConfigActivitySevenDayGroup : ConfigBase<ActivitySevenDayGroup>
{

}
