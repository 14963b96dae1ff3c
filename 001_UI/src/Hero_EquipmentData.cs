/// <summary>
/// Row of the hero equipment table: the sprite that shows the piece.
/// </summary>
public class Hero_EquipmentData : BaseInfo
{
	[Config(Name = "asset_filename")] public string Asset_Filename;
}
