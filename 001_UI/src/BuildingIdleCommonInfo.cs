/// <summary>One row of building_idle_common: a line the idle hint may say of any building (ids 1, 2, ...).</summary>
public class BuildingIdleCommonInfo : BaseInfo
{
	[Config(Name = "content")]
	public string content;
}
