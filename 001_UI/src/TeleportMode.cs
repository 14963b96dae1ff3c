/// <summary>
/// What the teleport overlay (TeleportHighlight) places: the player's city by one of the teleports,
/// or an alliance building, or a festival world boss.
/// </summary>
public enum TeleportMode
{
    ADVANCE_TELEPORT,
    ALLIANCE_TELEPORT,
    ALLIANCE_TELEPORT_PLUGIN,
    BEGINNER_TELEPORT,
    WORLD_TELEPORT,
    KINGDOM_TELEPORT_BACK,
    FORTRESS_TELEPORT,
    ADVANCE_PIT_TELEPORT,
    ALLIANCE_WAR_ENTER_TELEPORT,
    ALLIANCE_WAR_TELEPORT,
    ALLIANCE_WAR_BACK_TELEPORT,
    PLACE_FORTRESS,
    PLACE_WAREHOUSE,
    PLACE_FARM,
    PLACE_SAWMILL,
    PLACE_MINE,
    PLACE_HOUSE,
    PLACE_PORTAL,
    PLACE_HOSPITAL,
    PLACE_VALHALLA,
    PLACE_DRAGON_ALTAR,
    PLACE_WORLD_BOSS,
}
