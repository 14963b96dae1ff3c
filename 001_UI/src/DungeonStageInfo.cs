/// <summary>
/// A stage of the dragon knight's dungeon (table "dungeon_stage"): its chapter and number, its type (1 = story stage
/// without a daily limit), the stamina a run costs, the runs a day, the boss and the quest group that gates it.
/// </summary>
public class DungeonStageInfo : BaseInfo
{
    [Config(Name = "type")]
    public int type;
    [Config(Name = "chapter")]
    public int chapter;
    [Config(Name = "stage")]
    public int stage;
    [Config(Name = "need_stamina")]
    public long need_stamina;
    [Config(Name = "challenge_times")]
    public long challenge_times;
    [Config(Name = "stage_name")]
    public string stageName;
    [Config(Name = "boss_name")]
    public string bossName;
    [Config(Name = "boss_description")]
    public string bossDes;
    [Config(Name = "boss_image")]
    public string bossImage;
    [Config(Name = "quest_id")]
    public long questID;

    public string BossImagePath
    {
        get { return "Texture/Dungeon/" + bossImage; }
    }
}
