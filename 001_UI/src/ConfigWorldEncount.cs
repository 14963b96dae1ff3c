/// <summary>
/// World encounter rows, reached only through the inherited ConfigBase lookups.
/// </summary>
public class ConfigWorldEncount : ConfigBase<WorldEncounterData>
{
}
