/// <summary>
/// One throne of the anniversary king event (anniversary_champion_main): the AI lord's troops
/// that hold it while no player does.
/// </summary>
public class AnniversaryChampionMainInfo : BaseInfo
{
    [Config(Name = "units", CustomParse = true, CustomType = typeof(UnitGroup))]
    public UnitGroup Units;
}
