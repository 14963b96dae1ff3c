/// <summary>
/// The view of the alliance fortress on the map.
/// </summary>
public class AllianceFortressController : AllianceBuildingController
{
}
