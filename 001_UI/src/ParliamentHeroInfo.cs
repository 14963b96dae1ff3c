/*
 * Maps one row of the hero table into fields and derives display values from them: translated
 * name, quality colour and colour-tagged name, and image path. The numbered columns for stars 1 to
 * 5 and animations 1 to 8 are gathered by getters into fresh arrays, where index n-1 holds column
 * n. The level benefit grows linearly with level. The animation lookup falls back from the
 * quality's own column to the default and then to the static image.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hero of the parliament (table "parliament_hero"): quality, portrait, the parliament position
/// it serves in, its suit group, the benefit it gives by level and the benefits unlocked by stars.
/// </summary>
public class ParliamentHeroInfo : BaseInfo
{
    /// <summary>
    /// Bounds the five star columns and the star arrays; ParliamentHeroStar hides any star child at
    /// or beyond this index.
    /// </summary>
    public const int MaxStar = 5;

    [Config(Name = "name")]
    public string name;
    [Config(Name = "quality")]
    public int quality;
    [Config(Name = "image")]
    public string image;
    [Config(Name = "parliament_position")]
    public long parliamentPosition;
    [Config(Name = "hero_suit_group")]
    public long heroSuitGroup;
    [Config(Name = "level_benefit")]
    public long levelBenefit;
    [Config(Name = "level_benefit_value")]
    public float levelBenefitValue;
    [Config(Name = "level_benefit_growth")]
    public float levelBenefitGrowth;
    [Config(Name = "fragment_item_id")]
    public long fragmentItemId;
    [Config(Name = "max_level")]
    public int maxLevel = 1;
    [Config(Name = "level_exp")]
    public long levelExp;
    [Config(Name = "level_exp_growth")]
    public long levelExpGrowth;
    [Config(Name = "show_debris_source")]
    public bool ShowDebirsSource;
    [Config(Name = "spine_animation_default")]
    public string spineAnimationDefault;
    /// <summary>
    /// These eight columns are picked by artifact quality in GetSpineAnimationByQuality, column n
    /// for quality n.
    /// </summary>
    [Config(Name = "spine_animation_1")] public string spineAnimation1;
    [Config(Name = "spine_animation_2")] public string spineAnimation2;
    [Config(Name = "spine_animation_3")] public string spineAnimation3;
    [Config(Name = "spine_animation_4")] public string spineAnimation4;
    [Config(Name = "spine_animation_5")] public string spineAnimation5;
    [Config(Name = "spine_animation_6")] public string spineAnimation6;
    [Config(Name = "spine_animation_7")] public string spineAnimation7;
    [Config(Name = "spine_animation_8")] public string spineAnimation8;
    [Config(Name = "priority")]
    public int priority;
    /// <summary>
    /// Column n of each star group (requirement, benefit, benefit value, show score) belongs to
    /// star n and lands at index n-1 of its All... array.
    /// </summary>
    [Config(Name = "star_requirement_1")] public int starRequirement1;
    [Config(Name = "star_requirement_2")] public int starRequirement2;
    [Config(Name = "star_requirement_3")] public int starRequirement3;
    [Config(Name = "star_requirement_4")] public int starRequirement4;
    [Config(Name = "star_requirement_5")] public int starRequirement5;
    [Config(Name = "star_benefit_1")] public long starBenefit1;
    [Config(Name = "star_benefit_2")] public long starBenefit2;
    [Config(Name = "star_benefit_3")] public long starBenefit3;
    [Config(Name = "star_benefit_4")] public long starBenefit4;
    [Config(Name = "star_benefit_5")] public long starBenefit5;
    [Config(Name = "star_benefit_value_1")] public float starBenefitValue1;
    [Config(Name = "star_benefit_value_2")] public float starBenefitValue2;
    [Config(Name = "star_benefit_value_3")] public float starBenefitValue3;
    [Config(Name = "star_benefit_value_4")] public float starBenefitValue4;
    [Config(Name = "star_benefit_value_5")] public float starBenefitValue5;
    [Config(Name = "show_score_1")] public long showScore1;
    [Config(Name = "show_score_2")] public long showScore2;
    [Config(Name = "show_score_3")] public long showScore3;
    [Config(Name = "show_score_4")] public long showScore4;
    [Config(Name = "show_score_5")] public long showScore5;

    public long ParliamentPosition { get { return parliamentPosition; } }

    /// <summary>
    /// The raw column is a key passed through Utils.XLAT on every read, so the text follows the
    /// current language.
    /// </summary>
    public string Name { get { return Utils.XLAT(name); } }

    public Color QualityColor { get { return EquipmentManager.Instance.GetColorWithQuality(quality); } }

    public string NameWithQualityColor
    {
        // Builds colour markup "[rrggbb]name[-]". ToHtmlStringRGB gives six hex digits with no '#'
        // and no alpha; e.g. a red quality colour gives "[FF0000]Name[-]".
        get { return string.Format("[{0}]{1}[-]", ColorUtility.ToHtmlStringRGB(QualityColor), Name); }
    }

    public string DisplayImagePath { get { return "Texture/Hero/" + image; } }

    /// <summary>
    /// Each read builds a new array, so writing to its elements leaves the fields unchanged.
    /// </summary>
    public int[] AllStarRequirement { get { return new int[] { starRequirement1, starRequirement2, starRequirement3, starRequirement4, starRequirement5 }; } }
    public long[] AllStarBenefit { get { return new long[] { starBenefit1, starBenefit2, starBenefit3, starBenefit4, starBenefit5 }; } }
    public float[] AllStarBenefitValue { get { return new float[] { starBenefitValue1, starBenefitValue2, starBenefitValue3, starBenefitValue4, starBenefitValue5 }; } }
    public long[] AllShowScoreValue { get { return new long[] { showScore1, showScore2, showScore3, showScore4, showScore5 }; } }

    /// <summary>The score shown for the hero at full stars.</summary>
    public long MaxShowScore { get { return AllShowScoreValue[MaxStar - 1]; } }

    /// <summary>The level benefit's value at a level: the base value plus the growth of each level above 1.</summary>
    public float GetLevelBenefitByLevel(int level)
    {
        // Example: value 10 and growth 2 at level 5 give 10 + 2 × 4 = 18. Level 1, 0 or below
        // gives 10, since Mathf.Max stops the growth term going negative.
        return levelBenefitValue + levelBenefitGrowth * Mathf.Max(0, level - 1);
    }

    public string SpineAnimationDefault { get { return spineAnimationDefault; } }
    public string SpineAnimation1 { get { return spineAnimation1; } }
    public string SpineAnimation2 { get { return spineAnimation2; } }
    public string SpineAnimation3 { get { return spineAnimation3; } }
    public string SpineAnimation4 { get { return spineAnimation4; } }
    public string SpineAnimation5 { get { return spineAnimation5; } }
    public string SpineAnimation6 { get { return spineAnimation6; } }
    public string SpineAnimation7 { get { return spineAnimation7; } }
    public string SpineAnimation8 { get { return spineAnimation8; } }

    private string[] AllSpineAnimation
    {
        get { return new string[] { spineAnimation1, spineAnimation2, spineAnimation3, spineAnimation4, spineAnimation5, spineAnimation6, spineAnimation7, spineAnimation8 }; }
    }

    public bool IsThereSpineAnimations()
    {
        // True when the default or any of the eight quality columns is non-empty, so the hero has
        // at least one animation to play.
        return !string.IsNullOrEmpty(spineAnimationDefault) || System.Array.Exists(AllSpineAnimation, x => !string.IsNullOrEmpty(x));
    }

    /// <summary>The animation of an artifact quality (1 to 8): its own column, else the default.</summary>
    public string GetSpineAnimationByQuality(long artifactQuality)
    {
        // Example: quality 3 reads AllSpineAnimation[2], which is spineAnimation3. A quality
        // outside 1 to 8 gives null here and so falls to the default, which also keeps the index
        // inside the eight-element array.
        string spine = artifactQuality >= 1 && artifactQuality <= 8 ? AllSpineAnimation[artifactQuality - 1] : null;
        return string.IsNullOrEmpty(spine) ? spineAnimationDefault : spine;
    }

    /// <summary>What the portrait shows for an artifact quality: its animation, else the hero's image.</summary>
    public string GetSpineAnimationImagePathByQuality(long artifactQuality)
    {
        string spine = GetSpineAnimationByQuality(artifactQuality);
        // When the quality column and the default are both empty, the static portrait path is
        // returned, so callers always get a non-empty value as long as the image column is set.
        return string.IsNullOrEmpty(spine) ? DisplayImagePath : spine;
    }
}
