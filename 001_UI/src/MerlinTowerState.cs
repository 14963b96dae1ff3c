/// <summary>Whether the player's Merlin tower is open to them (server "state").</summary>
public enum MerlinTowerState
{
    Closed,
    Opened,
}
