/// <summary>
/// The dragon knight's cave of the city view.
/// </summary>
public class BuildingControllerDragonKnight : BuildingControllerNew
{
}
