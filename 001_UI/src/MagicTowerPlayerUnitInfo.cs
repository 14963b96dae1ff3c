/// <summary>
/// Declares no members of its own beyond what BaseInfo gives it.
/// </summary>
public class MagicTowerPlayerUnitInfo : BaseInfo
{
}
