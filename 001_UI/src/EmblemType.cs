/// <summary>
/// The dragon emblem slot kinds, 0-based (emblem slot types 1 to 4 in the tables).
/// </summary>
public enum EmblemType
{
	Blade,
	Shield,
	Strength,
	King,
}
