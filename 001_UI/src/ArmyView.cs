/// <summary>
/// The march view of an army (a player's troops).
/// </summary>
public class ArmyView : MarchView
{
}
