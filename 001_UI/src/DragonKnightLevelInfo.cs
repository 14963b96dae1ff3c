/// <summary>One row of dragon_knight_level: a dragon knight level and its dungeon stamina cap.</summary>
public class DragonKnightLevelInfo : BaseInfo
{
	[Config(Name = "level")]
	public int Level;
	[Config(Name = "dungeon_max_stamina")]
	public long DugeonMaxStamina;
}
