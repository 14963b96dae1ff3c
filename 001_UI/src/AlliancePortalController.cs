/// <summary>
/// The view of the alliance portal on the map.
/// </summary>
public class AlliancePortalController : AllianceBuildingController
{
}
