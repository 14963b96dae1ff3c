/// <summary>
/// Gem shapes (a gem fits a slot of its own shape) and the kinds of things that hold gem slots.
/// </summary>
public class GemConstant
{
    public enum GemType
    {
        NONE = 0,
        POLYGON_3 = 3,
        POLYGON_4 = 4,
        POLYGON_5 = 5,
        POLYGON_6 = 6,
    }

    public enum SlotType
    {
        equipment = 1,
        dragon_knight,
        lord,
        dragon_emblem,
        building_statue,
        avalon_artifacts,
        parliament_hero_artifact,
    }
}
