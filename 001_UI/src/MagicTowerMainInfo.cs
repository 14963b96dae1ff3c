/// <summary>
/// 魔法塔表（magic_tower_main）的一行。
/// </summary>
public class MagicTowerMainInfo : BaseInfo
{
	[Config(Name = "level")]
	public int Level;
	[Config(Name = "icon")]
	public string Icon;
	[Config(Name = "gather_time")]
	public int GratherTime;
	[Config(Name = "rescue_ratio")]
	public double rescueRatio;

	/// <summary>
	/// Prefixes the icon name with the folder, so an Icon of "a" gives "Texture/MagicTower/a".
	/// </summary>
	public string IconPath
	{
		get { return "Texture/MagicTower/" + Icon; }
	}
}
