using System;
using System.Collections;
using DB;

/// <summary>
/// The rules of the player's hero cards: levels, stars and fragments (the hero's fragment items in
/// the bag), and the parliament appointment requests.
/// </summary>
public static class HeroCardUtils
{
    public static LegendCardData GetLegendCardData(long legendId)
    {
        return DBManager.inst.DB_LegendCard.GetLegendCardData(PlayerData.inst.uid, legendId);
    }

    /// <summary>The title of the parliament position the hero serves in.</summary>
    public static string GetHeroTitle(long legendId)
    {
        ParliamentInfo info = GetParliamentInfo(legendId);
        return info != null ? info.Name : string.Empty;
    }

    public static string GetHeroTitleImagePath(long legendId)
    {
        ParliamentInfo info = GetParliamentInfo(legendId);
        return info != null ? info.TitleImagePath : string.Empty;
    }

    static ParliamentInfo GetParliamentInfo(long legendId)
    {
        ParliamentHeroInfo hero = ConfigManager.inst.DB_ParliamentHero.Get(legendId);
        return hero != null ? ConfigManager.inst.DB_Parliament.Get(hero.parliamentPosition) : null;
    }

    public static int GetHeroMaxLevel(long legendId)
    {
        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(legendId);
        return info != null ? info.maxLevel : 1;
    }

    /// <summary>Experience from a level to the next: the hero's base plus its growth for each level above 1.</summary>
    public static long GetRequiredExpToNextLevel(long legendId, int level)
    {
        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(legendId);
        if (info == null)
            return 0;
        return info.levelExp + info.levelExpGrowth * Math.Max(0, level - 1);
    }

    public static long GetCurrentStars(long legendId)
    {
        LegendCardData data = GetLegendCardData(legendId);
        return data != null ? data.Star : 0;
    }

    public static bool IsHeroStarFull(long legendId)
    {
        return GetCurrentStars(legendId) >= ParliamentHeroInfo.MaxStar;
    }

    public static long GetCurrentFragments(long legendId)
    {
        ParliamentHeroInfo info = ConfigManager.inst.DB_ParliamentHero.Get(legendId);
        return info != null ? ItemBag.Instance.GetItemCount(info.fragmentItemId) : 0;
    }

    /// <summary>Fragments the next star takes (the star step of the current stars).</summary>
    public static int GetNextStarFragments(long legendId)
    {
        ParliamentHeroStarInfo star = ConfigManager.inst.DB_ParliamentHeroStar.Get(GetCurrentStars(legendId).ToString());
        return star != null ? star.nextNeedFragments : 0;
    }

    /// <summary>Fragments that summon the hero: the step of 0 stars.</summary>
    public static int GetSummonFragmentsCount(long legendId)
    {
        ParliamentHeroStarInfo star = ConfigManager.inst.DB_ParliamentHeroStar.Get("0");
        return star != null ? star.nextNeedFragments : 0;
    }

    /// <summary>The player does not have the hero yet and holds the fragments to summon it.</summary>
    public static bool HeroSummonable(long uid, long legendId)
    {
        return DBManager.inst.DB_LegendCard.GetLegendCardData(uid, legendId) == null && GetCurrentFragments(legendId) >= GetSummonFragmentsCount(legendId);
    }

    /// <summary>The hero can take a level (experience full) or a star (fragments and level reached).</summary>
    public static bool CanLevelOrStarLevelUp(long legendId)
    {
        LegendCardData data = GetLegendCardData(legendId);
        if (data == null)
            return false;
        if (!data.IsMaxLevel && data.CurrentLevelXP >= GetRequiredExpToNextLevel(legendId, data.Level))
            return true;
        ParliamentHeroStarInfo star = ConfigManager.inst.DB_ParliamentHeroStar.Get(data.Star.ToString());
        return !IsHeroStarFull(legendId) && star != null && GetCurrentFragments(legendId) >= star.nextNeedFragments && data.Level >= star.nextNeedLevel;
    }

    /// <summary>
    /// A squad level (0-based) is in effect when at least its required number of the squad's heroes
    /// are appointed with at least its required stars; a level requiring nothing never is.
    /// </summary>
    public static bool IsBenefitActivated(int index, ParliamentSuitGroupInfo suitGroup)
    {
        int need = suitGroup.AllSuitRequirement[index];
        int star = suitGroup.AllSuitStarRequirement[index];
        if (need <= 0 || star <= 0)
            return false;
        int count = 0;
        foreach (LegendCardData data in DBManager.inst.DB_LegendCard.GetLegendCardListAssign())
        {
            ParliamentHeroInfo info = data.HeroInfo;
            if (info != null && info.heroSuitGroup == suitGroup.internalId && data.Star >= star)
                count++;
        }
        return count >= need;
    }

    /// <summary>Fills a line with a squad level's benefits, green while that level is in effect.</summary>
    public static void InitSuitBenefitItem(HeroBookBenefitItem item, int index, ParliamentSuitGroupInfo suitGroup, bool lineEnabled)
    {
        string content = string.Empty;
        foreach (Benefits.BenefitValuePair pair in suitGroup.AllSuitBenefit[index].GetBenefitsPairs(false))
        {
            string name = pair.propertyDefinition != null ? pair.propertyDefinition.Name : pair.internalID.ToString();
            string value = pair.propertyDefinition != null ? pair.propertyDefinition.ConvertToDisplayString(pair.value, true, true) : pair.value.ToString();
            content += (content.Length > 0 ? "\n" : string.Empty) + name + " " + value;
        }
        item.SetData(content);
        item.SetTextColor(IsBenefitActivated(index, suitGroup) ? ColorConstant.Green : ColorConstant.White);
        item.SetLineEnabled(lineEnabled);
    }

    public static void AppointPosition(long uid, long legendId, int position, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = uid;
        postData["legend_id"] = legendId;
        postData["position"] = position;
        MessageHub.inst.GetPortByAction("Legend:appoint").SendRequest(postData, callback, true);
    }

    public static void ResignPosition(long uid, int position, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = uid;
        postData["position"] = position;
        MessageHub.inst.GetPortByAction("Legend:resign").SendRequest(postData, callback, true);
    }
}
