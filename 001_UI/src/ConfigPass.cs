/*
 * Declares the honor pass config rows and their tables: challenges, challenge categories, pass
 * groups, levels, main rewards, seasons and treasure drops. Challenge rows carry a formula written
 * as prefix=number. Desc, FormulaPreStr, FormulaNum and GetRealProgress all split it on '='. When
 * the prefix is time, they floor the number divided by 60, so the goal and the progress share one
 * unit. The table classes filter the base row list by group or season ID and return new lists, and
 * the group table also sorts a season's groups by extra experience rate. Path properties place
 * asset names into fixed folder templates, and the treasure drop struct compares by item internal
 * ID alone.
 */
using System.Collections.Generic;
using UnityEngine;

#region challenge
/// <summary>
/// 挑战
/// </summary>
public class HonorPassChallengeInfo : BaseInfo
{
    /// <summary>
    /// 挑战组ID
    /// </summary>
    [Config(Name = "group_id")]
    public string groupId;
    /// <summary>
    /// 类型
    /// </summary>
    [Config(Name = "type")]
    public string type;
    /// <summary>
    /// 类别
    /// </summary>
    [Config(Name = "category")]
    public long categoryInternalId;
    /// <summary>
    /// 解锁条件
    /// </summary>
    [Config(Name = "formula")]
    public string formula;
    /// <summary>
    /// 获得经验
    /// </summary>
    [Config(Name = "exp")]
    public long exp;
    /// <summary>
    /// 全球化KEY
    /// </summary>
    [Config(Name = "local_key")]
    public string localKey;

    /// <summary>
    /// 描述
    /// </summary>
    public string Desc
    {
        // Requires a non-null formula. "time=3600" splits into the prefix "time" and the number
        // 3600, which becomes "60"; localKey is then translated with the prefix and that number as
        // arguments. "times=5" passes "5" through unchanged. A formula with no '=' gives an empty
        // string, text after a second '=' is ignored, and a time number that fails to parse is
        // passed through as written.
        get
        {
            var formulaArr = formula.Split('=');
            if (formulaArr.Length > 1)
            {
                string numStr = formulaArr[1];
                if (formulaArr[0] == FormulaPre.time)
                {
                    long sec = 0L;
                    // Float division followed by floor: 90 gives 1.5, which floors to 1, and 59
                    // gives 0.
                    if (long.TryParse(numStr, out sec))
                        numStr = Mathf.FloorToInt(sec * 1f / 60).ToString();
                }
                return Utils.XLAT(localKey, formulaArr[0], numStr);
            }
            else
                return string.Empty;
        }
    }


    /// <summary>
    /// Text before the first '=', or an empty string when the formula has none.
    /// </summary>
    public string FormulaPreStr
    {
        get
        {
            var formulaArr = formula.Split('=');
            if (formulaArr.Length > 1)
                return formulaArr[0];
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// Numeric goal after '='. TryParse leaves 0 when the text is not a whole number, and a time
    /// goal is floored to whole minutes, so "time=7200" gives 120. Returns 0 when the formula has
    /// no '='.
    /// </summary>
    public long FormulaNum
    {
        get
        {
            var num = 0L;
            var formulaArr = formula.Split('=');
            if (formulaArr.Length > 1)
            {
                long.TryParse(formulaArr[1], out num);
                if (formulaArr[0] == FormulaPre.time)
                    num = Mathf.FloorToInt(num * 1f / 60);
            }
            return num;
        }
    }

    /// <summary>
    /// Applies the same time conversion to a progress value so it matches FormulaNum's unit: for a
    /// time formula 150 becomes 2, and any other value is returned as given.
    /// </summary>
    public long GetRealProgress(long progress)
    {
        var formulaArr = formula.Split('=');
        if (formulaArr.Length > 1 && formulaArr[0] == FormulaPre.time)
            progress = Mathf.FloorToInt(progress * 1f / 60);

        return progress;
    }

    /// <summary>
    /// 挑战类型常亮
    /// </summary>
    public class Type
    {
        public const string daily = "daily";
        public const string season = "season";
    }

    /// <summary>
    /// 参数对应关系类型
    /// </summary>
    public class FormulaPre
    {
        /// <summary>
        /// Prefixes that can appear before '=' in formula. Only time gets special handling in this
        /// class.
        /// </summary>
        public const string times = "times";
        public const string buy_times = "buy_times";
        public const string load = "load";
        public const string value = "value";
        public const string power = "power";
        public const string time = "time";
        public const string attack_times = "attack_times";
        public const string collect_times = "collect_times";
        public const string score = "score";
    }
}


public class ConfigHonorPassChallenge : ConfigBase<HonorPassChallengeInfo>
{
    /// <summary>
    /// 获取通行证里的挑战列表
    /// </summary>
    /// <returns></returns>
    public List<HonorPassChallengeInfo> GetSeasonChallengeInfoListByGroupId(string groupId)
    {
        // Returns every challenge whose groupId equals the argument, in table order, or an empty
        // list when none match.
        return m_infoList.FindAll(x => x.groupId == groupId);
    }
}
#endregion

#region challenge_category
/// <summary>
/// 挑战类别
/// </summary>
public class HonorPassChallengeCategoryInfo : BaseInfo
{
    /// <summary>
    /// 全球化KEY
    /// </summary>
    [Config (Name = "local_key")]
    public string localKey;
    /// <summary>
    /// 图标
    /// </summary>
    [Config (Name = "icon")]
    public string icon;

    /// <summary>
    /// Format template for IconPath, with icon filling the {0} slot.
    /// </summary>
    public const string ICON_PATH_PREFIX = "Texture/SeasonTicket/{0}";

    public class Category
    {
        public const string alliance_donate = "alliance_donate";
        public const string alliance_help = "alliance_help";
        public const string npc_store = "npc_store";
        public const string gather_resource = "gather_resource";
        public const string use_lord_spirit = "use_lord_spirit";
        public const string use_dk_stamina = "use_dk_stamina";
        public const string train_troops = "train_troops";
        public const string use_speedups = "use_speedups";
        public const string help_sacrifice = "help_sacrifice";
        public const string magic_tower_gather = "magic_tower_gather";
        public const string collect_timer_chest = "collect_timer_chest";
        public const string demon_invade = "demon_invade";
        public const string alliance_boss = "alliance_boss";
        public const string abyss = "abyss";
        public const string kingdom_boss = "kingdom_boss";
        public const string fallen_knight = "fallen_knight";
        public const string magic_ladder = "magic_ladder";
        public const string alliance_warfare = "alliance_warfare";
        public const string alliance_1v1 = "alliance_1v1";
    }

    public string CategoryName
    {
        get
        {
            // Translated on every read; the result is not cached.
            return Utils.XLAT(localKey);
        }
    }

    public string IconPath
    {
        get
        {
            return string.Format(ICON_PATH_PREFIX, icon);
        }
    }

    /// <summary>
    /// Returns true only when ID is one of five categories: npc_store, alliance_donate,
    /// alliance_help, magic_tower_gather or magic_ladder. Every other ID, including the rest of
    /// Category, gives false.
    /// </summary>
    public bool ShowGoto()
    {
        bool result = false;
        switch (this.ID)
        {
            case Category.npc_store:
            case Category.alliance_donate:
            case Category.alliance_help:
            case Category.magic_tower_gather:
            case Category.magic_ladder:
                result = true;
                break;
        }
        return result;
    }
}

public class ConfigHonorPassChallengeCategory : ConfigBase<HonorPassChallengeCategoryInfo>
{

}
#endregion

#region group
/// <summary>
/// 通行证组
/// </summary>
public class HonorPassGroupInfo : BaseInfo
{
    /// <summary>
    /// 赛季ID
    /// </summary>
    [Config (Name = "season_id")]
    public long seasonId;
    /// <summary>
    /// 下一个Internal ID
    /// </summary>
    [Config (Name = "next_id")]
    public long nextInternalId;
    /// <summary>
    /// 购买赛季特权礼包内部ID
    /// </summary>
    [Config (Name = "iap_special_id")]
    public long ipaSpecialInternalId;
    /// <summary>
    /// 名字
    /// </summary>
    [Config (Name = "name")]
    public string name;
    /// <summary>
    /// 额外经验加成
    /// </summary>
    [Config (Name = "extra_exp_rate")]
    public double extraExpRate;


    /// <summary>
    /// 名字(已解析)
    /// </summary>
    /// <value>The name.</value>
    public string Name { get { return Utils.XLAT(name); } }
    /// <summary>
    /// 百分比标识
    /// </summary>
    /// <value>百分比标识</value>
    public string PercentStr
    {
        get
        {
            // An extraExpRate of 0.5 gives "50%".
            return (extraExpRate * 100).ToString() + "%";
        }
    }
}

public class ConfigHonorPassGroup : ConfigBase<HonorPassGroupInfo>
{
    /// <summary>
    /// 获取通行证组列表
    /// </summary>
    /// <returns>返回通行证组实例列表</returns>
    public List<HonorPassGroupInfo> GetPassGroupListBySeasonId(long seasonId)
    {
        // Returns the season's groups in table order.
        return m_infoList.FindAll(x => x.seasonId == seasonId);
    }

    /// <summary>
    /// 获取所有额外经验百分比加成列表
    /// </summary>
    /// <returns>返回经验百分比列表</returns>
    public double[] GetAllExpAddtions(long seasonId_)
    {
        // FindAll returns a new list, so sorting it here leaves the base row list in table order.
        List<HonorPassGroupInfo> exportList = GetPassGroupListBySeasonId(seasonId_);
        // Ascending by extraExpRate, so rates 0.2, 0, 0.1 become 0, 0.1, 0.2, which is the order
        // of the returned array.
        exportList.Sort(delegate(HonorPassGroupInfo x, HonorPassGroupInfo y)
            {
                return x.extraExpRate.CompareTo(y.extraExpRate);
            }
        );

        double[] expAddtions = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(exportList, e => e.extraExpRate));
        return expAddtions;
    }

    /// <summary>
    /// 获取解锁组下标
    /// </summary>
    /// <returns>返回解锁组下标，否则返回-1</returns>
    /// <param name="seasonId_">Season identifier.</param>
    /// <param name="unlockGroupId_">Unlock group identifier.</param>
    public int GetUnlockGroupIndex(long seasonId_, long unlockGroupId_)
    {
        List<HonorPassGroupInfo> groupList = GetPassGroupListBySeasonId(seasonId_);
        // Position of the group with that internalId among the season's groups in table order, not
        // in the rate order GetAllExpAddtions uses. Returns -1 when the season has no such group.
        return groupList.FindIndex(e => e.internalId == unlockGroupId_);
    }
}
#endregion

#region level
/// <summary>
/// 通行证等级
/// </summary>
public class HonorPassLevelInfo : BaseInfo
{
    /// <summary>
    /// 通行证组ID
    /// </summary>
    [Config (Name = "group_id")]
    public string groupId;
    /// <summary>
    /// 等级
    /// </summary>
    [Config (Name = "level")]
    public long level;
    /// <summary>
    /// 达成总EXP
    /// </summary>
    [Config (Name = "total_exp")]
    public long totalExp;
    /// <summary>
    /// 是否为通行证特权等级
    /// </summary>
    [Config (Name = "is_special")]
    public long isSpecial;


    /// <summary>
    /// 是否为通行证特权等级
    /// </summary>
    /// <value><c>true</c> if is special; otherwise, <c>false</c>.</value>
    public bool IsSpecial
    {
        get
        {
            // Only an is_special value of exactly 1 counts; 0, 2 or any other value gives false.
            return isSpecial == 1;
        }
    }
}

public class ConfigHonorPassLevel : ConfigBase<HonorPassLevelInfo>
{
    /// <summary>
    /// 获取当前组的等级信息
    /// </summary>
    /// <returns>返回等级列表</returns>
    /// <param name="groupId_">Group identifier.</param>
    public HonorPassLevelInfo[] GetLevelInfosByGroupId(string groupId_)
    {
        // Same filter as GetLevelInfoListByGroupId, returned as an array. Both keep table order
        // and give an empty result when no row matches.
        return m_infoList.FindAll(e => groupId_ == e.groupId).ToArray();
    }

    public List<HonorPassLevelInfo> GetLevelInfoListByGroupId(string groupId_)
    {
        return m_infoList.FindAll(e => groupId_ == e.groupId);
    }
}
#endregion

#region main
/// <summary>
/// 通行证
/// </summary>
public class HonorPassMainInfo : BaseInfo
{
    /// <summary>
    /// 组ID
    /// </summary>
    [Config (Name = "group_id")]
    public long groupInternalId;
    /// <summary>
    /// 级别
    /// </summary>
    [Config (Name = "level")]
    public long level;
    /// <summary>
    /// 奖励列表
    /// </summary>
    [Config (Name = "Rewards", CustomParse = true, CustomType = typeof (Reward))]
    public Reward Rewards;
    /// <summary>
    /// 特效
    /// </summary>
    [Config (Name = "effect_1")]
    public string effect_1;

    /// <summary>
    /// 特效地址
    /// </summary>
    public const string effectPrefix = "Prefab/VFX/{0}";

    /// <summary>
    /// 特效(转换后)
    /// </summary>
    /// <value>The effect.</value>
    public string Effect
    {
        get
        {
            // Null when effect_1 is null or empty; otherwise the name is placed into
            // Prefab/VFX/{0}. The string is formatted again on every read.
            if (!string.IsNullOrEmpty(effect_1))
                return string.Format(effectPrefix, effect_1);
            else
                return null;
        }
    }
}

public class ConfigHonorPassMain : ConfigBase<HonorPassMainInfo>
{
    /// <summary>
    /// 获取当前组主要奖励列表
    /// </summary>
    /// <returns>返回主要奖励列表</returns>
    /// <param name="curGroupInternalId">Current group internal identifier.</param>
    public List<HonorPassMainInfo> GetMainInfoListByGroupInternalId(long curGroupInternalId)
    {
        // Main reward rows of one group, in table order.
        return m_infoList.FindAll(x => x.groupInternalId == curGroupInternalId);
    }
}
#endregion

#region season
/// <summary>
/// 赛季
/// </summary>
public class HonorPassSeasonInfo : BaseInfo
{
    /// <summary>
    /// 等级组ID
    /// </summary>
    [Config (Name = "level_group_id")]
    public string levelGroupId;
    /// <summary>
    /// 挑战组ID
    /// </summary>
    [Config (Name = "challenge_group_id")]
    public string challengeGroupId;
    /// <summary>
    /// 奖励物品内部ID
    /// </summary>
    [Config (Name = "bonus_item_id")]
    public long bonusIitemInternalId;
    /// <summary>
    /// 奖励背景
    /// </summary>
    [Config (Name = "bonus_bg")]
    public string bonusBg;
    /// <summary>
    /// 充值界面图片
    /// </summary>
    [Config (Name = "top_up_image")]
    public string topUpImage;
    /// <summary>
    /// 充值界面描述
    /// </summary>
    [Config (Name = "top_up_description")]
    public string topUpdescription;
    /// <summary>
    /// 学习进度关联物品内部ID
    /// </summary>
    [Config (Name = "learning_item_id")]
    public long learningItemInternalId;

    /// <summary>
    /// Shared template for BonusBg and TopUpImage; both format on every read without caching.
    /// </summary>
    private const string _IMAGE_PREFIX = "Texture/SeasonTicket/{0}";

    public string BonusBg
    {
        get
        {
            return string.Format(_IMAGE_PREFIX, bonusBg);
        }
    }

    public string TopUpImage
    {
        get
        {
            return string.Format(_IMAGE_PREFIX, topUpImage);
        }
    }
}

public class ConfigHonorPassSeason : ConfigBase<HonorPassSeasonInfo>
{
}
#endregion

#region treasure
/// <summary>
/// One entry of a drop group: its chance, item, value range, display priorities and effect, read
/// straight from the table.
/// </summary>
public class HonorPassTreasureInfo : BaseInfo
{
    [Config(Name = "drop_group")]
    public string dropGroup;
    [Config(Name = "chance")]
    public int chance;

    [Config(Name = "item_id")]
    public long itemInteralID;

    [Config(Name = "min_value")]
    public int minValue;

    [Config(Name = "max_value")]
    public int maxValue;

    [Config(Name = "show_priority")]
    public int showPriority;
    /// <summary>
    /// 开宝箱大特效优先级
    /// </summary>
    [Config(Name = "big_show_priority")]
    public int big_show_priority;

    [Config(Name = "effect")]
    public string effect;

    [Config(Name = "chance_magnitude")]
    public int chance_magnitude;
    
}

/// <summary>
/// Drop result keyed by item internal ID. Equals and GetHashCode look only at m_internalId, so two
/// drops of the same item with different counts or priorities are equal and count as one key in
/// hash-based collections.
/// </summary>
public struct HornorPassTreasureDropInfo
{
    public long m_internalId;
    public long m_count;
    public int m_orderPriority;

    /// <summary>
    /// Null and any object that is not this struct compare as unequal. Because this overrides the
    /// object version, every comparison boxes the argument.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        if (!(obj is HornorPassTreasureDropInfo))
            return false;
        var argInfo = (HornorPassTreasureDropInfo)obj;
        return this.m_internalId == argInfo.m_internalId;
    }

    public override int GetHashCode()
    {
        // Hashes m_internalId alone so the hash stays consistent with Equals.
        return this.m_internalId.GetHashCode();
    }
}

#endregion
