/// <summary>
/// Names the game shares across its parts.
/// </summary>
public static class GameConst
{
	/// <summary>The stronghold's building type.</summary>
	public const string STRONG_HOLD_ID_STRING = "stronghold";
}
