/// <summary>
/// The handbook requests (avalon artifacts, dragon emblems, statues, gems): each manager maps them
/// to its server actions.
/// </summary>
public enum RequestType
{
	Learn,
	Craft,
	Upgrade,
	EquipOrRemove,
	Decompose,
}
