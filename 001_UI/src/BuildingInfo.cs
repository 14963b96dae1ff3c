/// <summary>
/// One row of the building table (building): a building type at one level, keyed "type_level"
/// ("stronghold_3"), with its name, image, two benefits (property id and value) and the
/// building and level it requires.
/// </summary>
public class BuildingInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "type_id")]
    public long TypeId;
    [Config(Name = "level")]
    public int Level;
    [Config(Name = "city_zone")]
    public string City_Zone;
    [Config(Name = "loc_id")]
    public string Building_LOC_ID;
    [Config(Name = "image")]
    public string Building_ImagePath;
    [Config(Name = "benefit_id_1")]
    public string Benefit_ID_1;
    [Config(Name = "benefit_value_1")]
    public double Benefit_Value_1;
    [Config(Name = "benefit_id_2")]
    public string Benefit_ID_2;
    [Config(Name = "benefit_value_2")]
    public double Benefit_Value_2;
    [Config(Name = "requirement_id_1")]
    public string Requirement_ID_1;
    [Config(Name = "requirement_value_1")]
    public int Requirement_Value_1;
    /// <summary>The statue slot type of the building (0: it takes no statue).</summary>
    [Config(Name = "statue_type")]
    public long StatueType;
}
