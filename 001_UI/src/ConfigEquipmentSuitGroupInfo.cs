/// <summary>
/// An equipment suit group (equipment_suit_group) and its name.
/// </summary>
public class ConfigEquipmentSuitGroupInfo : BaseInfo
{
	[Config(Name = "name")]
	public string name;

	public string LocalName
	{
		get { return Utils.XLAT(name); }
	}
}
