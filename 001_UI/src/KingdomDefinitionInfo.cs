/// <summary>One row of kingdom_definitions: a kingdom (id = its number) and its name term.</summary>
public class KingdomDefinitionInfo : BaseInfo
{
	[Config(Name = "name")]
	public string Name;
}
