/// <summary>
/// The quest groups (table "quest_group"), by internalId.
/// </summary>
public class ConfigQuestGroup : ConfigBase<QuestGroupInfo>
{
}
