/// <summary>
/// One row of the troop table (unit_statistics): a troop's type and class, its tier and sort
/// priority, the building that trains it, its march speed and its healing time with the benefit
/// calculation key that modifies it.
/// </summary>
public class Unit_StatisticsInfo : BaseInfo
{
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "troop_class_id")]
    public string Troop_Class_ID;
    [Config(Name = "troop_name_loc_id")]
    public string Troop_Name_LOC_ID;
    [Config(Name = "troop_tier")]
    public int Troop_Tier;
    [Config(Name = "priority")]
    public int Priority;
    [Config(Name = "from_building_type")]
    public string FromBuildingType;
    [Config(Name = "power")]
    public int Power;
    [Config(Name = "speed")]
    public float Speed;
    [Config(Name = "heal_time")]
    public float Heal_Time;
    [Config(Name = "heal_time_cal_key")]
    public string HEAL_TIME_CAL_LEY;
    [Config(Name = "gather_capacity")]
    public int GatherCapacity;
}
