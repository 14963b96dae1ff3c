/*
 * Describes special item drop groups per activity. Each row names an activity id, a type, a visit
 * group, an item, and up to four drop group keys (monster, GvE, collect, resource). Nested
 * constant classes hold the activity ids, shop types and drop group column names.
 * ConfigSpecialItemDropGroup filters rows by activity and turns one activity's row into the list
 * of GoTo kinds that row offers.
 */
using System.Collections.Generic;

public class SpecialItemDropGroupInfo : BaseInfo
{
    public class ActivityId
    {
        public const string gold_box = "gold_box";
        public const string festival_fever = "festival_fever";
    }

    public class ActivityType
    {
        public const string event_festival_fever_benefit_shop = "event_festival_fever_benefit_shop";
        public const string event_festival_fever_luxury_shop = "event_festival_fever_luxury_shop";
    }

    public class DropGroupType
    {
        public const string monster_drop_group = "monster_drop_group";
        public const string gve_drop_group = "gve_drop_group";
        public const string collect_drop_group = "collect_drop_group";
        public const string resource_drop_group = "resource_drop_group";
    }

    [Config(Name = "activity_id")]
    public string activityId;
    [Config(Name = "type")]
    public string type;
    [Config(Name = "visit_group")]
    public long visitGroup;
    [Config(Name = "item_id")]
    public long itemInternalId;
    [Config(Name = "monster_drop_group")]
    public string monsterDropGroup;
    [Config(Name = "gve_drop_group")]
    public string gveDropGroup;
    [Config(Name = "collect_drop_group")]
    public string collectDropGroup;
    [Config(Name = "resource_drop_group")]
    public string resourceDropGroup;
}

public class ConfigSpecialItemDropGroup : ConfigBase<SpecialItemDropGroupInfo>
{
    /// <summary>
    /// The values are explicitly 0 to 4. GetGoToTypeByActivityKey emits them in a different order,
    /// starting with Visit.
    /// </summary>
    public enum GoTo
    {
        Monster = 0,
        GVE = 1,
        Collect = 2,
        Resource = 3,
        Visit = 4,
    }

    /// <summary>
    /// 获取福神来了 活动的所有掉落组
    /// </summary>
    /// <returns></returns>
    public List<SpecialItemDropGroupInfo> GetFestivalFeverDrops()
    {
        return m_infoList.FindAll(x => x.activityId == SpecialItemDropGroupInfo.ActivityId.festival_fever);
    }

    /// <summary>
    /// 获取福神来了，黄金特惠宝箱 的掉落组
    /// </summary>
    /// <returns></returns>
    public SpecialItemDropGroupInfo GetFestivalFeverBenefitDrops()
    {
        // Returns only the first row in list order that matches both the activity and the type, or
        // null.
        return m_infoList.Find(x => x.activityId == SpecialItemDropGroupInfo.ActivityId.festival_fever && x.type == SpecialItemDropGroupInfo.ActivityType.event_festival_fever_benefit_shop);
    }

    /// <summary>
    /// 获取黄金宝箱的所有掉落组
    /// </summary>
    /// <returns></returns>
    public List<SpecialItemDropGroupInfo> GetGoldenBoxDrops()
    {
        return m_infoList.FindAll(x => x.activityId == SpecialItemDropGroupInfo.ActivityId.gold_box);
    }

    /// <summary>
    /// 获取人物前往的类型
    /// </summary>
    /// <param name="activityKey"></param>
    /// <returns></returns>
    public List<GoTo> GetGoToTypeByActivityKey(string activityKey)
    {
        SpecialItemDropGroupInfo group = null;

        var it = m_infoDicByID.Values.GetEnumerator();
        while (it.MoveNext())
        {
            // Keeps overwriting the match, so when several rows match, the last one in dictionary
            // enumeration order is used.
            if (it.Current.activityId == activityKey)
                group = it.Current;
        }

        List<GoTo> list = new List<GoTo>();
        // An unknown key returns an empty list, not null.
        if(group != null)
        {
            // Visit needs visitGroup above zero, and each drop kind needs a non-empty key. For
            // example, visitGroup 2 with only monsterDropGroup set yields [Visit, Monster].
            if (group.visitGroup > 0)
                list.Add(GoTo.Visit);

            if (!string.IsNullOrEmpty(group.monsterDropGroup))
                list.Add(GoTo.Monster);

            if (!string.IsNullOrEmpty(group.gveDropGroup))
                list.Add(GoTo.GVE);

            if (!string.IsNullOrEmpty(group.collectDropGroup))
                list.Add(GoTo.Collect);

            if (!string.IsNullOrEmpty(group.resourceDropGroup))
                list.Add(GoTo.Resource);
        }

        return list;
    }
}
