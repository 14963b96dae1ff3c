/// <summary>
/// The dungeon's stages (table "dungeon_stage"), by internalId or by id.
/// </summary>
public class ConfigDungeonStage : ConfigBase<DungeonStageInfo>
{
}
