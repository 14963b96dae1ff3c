using System.Collections.Generic;

/// <summary>
/// The dragon's pictures: its portrait by tendency and level, and the icons of a skill bar.
/// </summary>
public static class DragonUtils
{
    private const string TEXTURE_PATH = "Texture/Dragon/";

    /// <summary>The dragon grows a new look every 10 levels (stage 1 below level 10, and so on).</summary>
    public static string GetDragonIconPath(int tendency, long level, bool isPhantom)
    {
        long stage = level / 10 + 1;
        return string.Format("{0}{1}dragon_{2}_{3}", TEXTURE_PATH, isPhantom ? "phantom_" : string.Empty, tendency, stage);
    }

    /// <summary>The icon of the dragon phantom's buff.</summary>
    public static string GetDragonPhantomBuffIconPath()
    {
        return TEXTURE_PATH + "icon_dragon_phantom_buff";
    }

    /// <summary>One icon a skill of the dragon's skill bar for the usability ("attack", "defend"...), with its level.</summary>
    public static List<IconData> GetSkillIconData(string usability, long uid, bool withEmpty)
    {
        List<IconData> list = new List<IconData>();
        DB.DragonData dragon = DB.DBManager.inst.DB_Dragon.Get(uid);
        List<long> bar = dragon == null ? null : dragon.Skills.GetSkillBar(usability);
        if (bar == null)
        {
            return list;
        }
        for (int i = 0; i < bar.Count; i++)
        {
            ConfigDragonSkillMainInfo skill = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(bar[i]);
            if (skill == null)
            {
                if (withEmpty)
                {
                    list.Add(new IconData(TEXTURE_PATH + "icon_skill_empty"));
                }
                continue;
            }
            IconData data = new IconData(TEXTURE_PATH + "skill_" + skill.ID, skill.level.ToString());
            data.Data = skill;
            list.Add(data);
        }
        return list;
    }
}
