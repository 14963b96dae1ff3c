/// <summary>The event NPCs of the kingdom map (festival_visit), by the internal id that their tile's resource_id names.</summary>
public class ConfigFestivalVisit : ConfigBase<FestivalVisitInfo>
{
}
