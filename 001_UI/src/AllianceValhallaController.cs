/// <summary>
/// The view of the alliance valhalla on the map.
/// </summary>
public class AllianceValhallaController : AllianceBuildingController
{
}
