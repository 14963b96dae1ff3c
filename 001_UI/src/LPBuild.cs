/// <summary>
/// Link to building a new building of the type in the city's zone.
/// </summary>
public class LPBuild : LPBase
{
    public int zone;
    public string buildingType;

    public override void Execute(LinkerHub hub)
    {
        hub.LHGotoBuild(this);
    }
}
