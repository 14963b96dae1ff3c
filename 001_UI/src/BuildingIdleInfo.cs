/// <summary>One row of building_idle: the idle hint of a building type, told in one or two lines.</summary>
public class BuildingIdleInfo : BaseInfo
{
	[Config(Name = "building_type")]
	public string buildingtype;
	[Config(Name = "intro_1")]
	public string intro_1;
	[Config(Name = "intro_2")]
	public string intro_2;
}
