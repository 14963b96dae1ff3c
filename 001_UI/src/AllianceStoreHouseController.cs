/// <summary>
/// The view of the alliance warehouse on the map.
/// </summary>
public class AllianceStoreHouseController : AllianceBuildingController
{
}
