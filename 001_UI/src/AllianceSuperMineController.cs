/// <summary>
/// The view of an alliance resource building (farm, sawmill, mine, house) on the map.
/// </summary>
public class AllianceSuperMineController : AllianceBuildingController
{
}
