/// <summary>The kingdoms (kingdom_definitions), by their number as id.</summary>
public class ConfigKingdomDefinitions : ConfigBase<KingdomDefinitionInfo>
{
	public KingdomDefinitionInfo this[string id]
	{
		get { return id == null ? null : GetData(id); }
	}
}
