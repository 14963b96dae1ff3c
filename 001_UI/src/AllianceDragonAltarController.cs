/// <summary>
/// The view of the alliance dragon altar on the map.
/// </summary>
public class AllianceDragonAltarController : AllianceBuildingController
{
}
