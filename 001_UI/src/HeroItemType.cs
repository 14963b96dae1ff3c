/// <summary>
/// The lord's equipment slots, as the equipment table's "type" column numbers them.
/// </summary>
public enum HeroItemType
{
    NONE = 0,
    WEAPON = 1,
    HELMET = 2,
    ARMOR = 3,
    GREAVES = 4,
    NECKLACE = 5,
    RING = 6,
}
