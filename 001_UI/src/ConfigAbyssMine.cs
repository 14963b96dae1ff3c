/// <summary>The pit mines (abyss_mine), by internalId (a tile's resource id).</summary>
public class ConfigAbyssMine : ConfigBase<AbyssMineInfo>
{
}
