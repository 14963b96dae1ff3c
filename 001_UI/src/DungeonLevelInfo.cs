using System.Collections.Generic;

/// <summary>
/// What a dungeon stage holds (table "dungeon_level"): its monster groups ("monster_group_ids", comma separated) and
/// the level of its random chest.
/// </summary>
public class DungeonLevelInfo : BaseInfo
{
    [Config(Name = "chapter")]
    public int chapter;
    [Config(Name = "stage")]
    public int stage;
    [Config(Name = "monster_group_ids")]
    public string monsterGroupIds;
    [Config(Name = "random_chest_level")]
    public int random_chest_level;

    public List<long> monsterGroupIDList
    {
        get
        {
            List<long> list = new List<long>();
            if (string.IsNullOrEmpty(monsterGroupIds))
                return list;
            foreach (string id in monsterGroupIds.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                    list.Add(value);
            }
            return list;
        }
    }
}
