/// <summary>
/// The view of the alliance hospital on the map.
/// </summary>
public class AllianceHospitalController : AllianceBuildingController
{
}
