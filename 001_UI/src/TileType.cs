/// <summary>
/// The kind of a kingdom-map tile: open ground, resource fields and mines, alliance buildings and
/// the special buildings and monsters of the event worlds.
/// </summary>
public enum TileType
{
    None,
    Terrain,
    StaticTerrain,
    Water,
    Mountain,
    WonderTree,
    Resource1,
    Resource2,
    Resource3,
    Resource4,
    PitMine,
    GveCamp,
    AllianceFortress,
    AllianceTemple,
    AllianceSuperMine,
    AllianceWarehouse,
    AllianceHospital,
    AlliancePortal,
    AllianceValhalla,
    AVACity,
    AVABuilding,
    AVAMonster,
    AVAMonsterLock,
    City,
    Camp,
    Encounter,
    DigSite,
    KingdomBoss,
    WorldBoss,
    Wonder,
    WonderTower,
    EventVisitNPC,
}
