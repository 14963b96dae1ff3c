/// <summary>How the player left the dragon knight's dungeon last (None: not from a dungeon).</summary>
public enum DungeonLeaveType
{
    None,
    Victory,
    Defeat,
    Quit,
}
