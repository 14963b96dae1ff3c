/*
 * Holds one row of the avalon artifact table and exposes it through IHandbookInfo, so the
 * treasury, handbook and craft views can treat artifacts the same way as the other handbook kinds.
 * Most properties return their column as parsed. ItemInfo, NextLevelInfo and quality look up other
 * tables each time they are read. The materials and benefits accessors return empty values when
 * those columns are absent.
 */
using System.Collections.Generic;

/// <summary>
/// An avalon artifact (table "avalon_artifact"): its item, slot type, level chain, learning and crafting costs and benefits.
/// </summary>
public class AvalonArtifactInfo : BaseInfo, IHandbookInfo
{
    [Config(Name = "item_id")]
    public long itemID;
    [Config(Name = "handbook_id")]
    public long handbookID;
    [Config(Name = "type")]
    public long type;
    /// <summary>
    /// Row id of the next level. A value of 0 or less marks the top level, and NextLevelInfo then
    /// returns null.
    /// </summary>
    [Config(Name = "next_id")]
    public long nextLevelID;
    [Config(Name = "level")]
    public long level;
    [Config(Name = "stage")]
    public long stage;
    [Config(Name = "can_learn")]
    public bool canLearn;
    [Config(Name = "learning_item_id")]
    public long learningItemID;
    [Config(Name = "learning_item_value")]
    public long learningItemValue;
    [Config(Name = "essence_contains")]
    public long essenceContains;
    [Config(Name = "essence_to_next")]
    public long essenceToNext;
    /// <summary>
    /// Parsed by the custom Materials parser instead of being read as a single value.
    /// </summary>
    [Config(Name = "Materials", CustomParse = true, CustomType = typeof(Materials))]
    public Materials materials;
    [Config(Name = "benefit_score")]
    public long benefitScore;
    [Config(Name = "Benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits;
    [Config(Name = "benefit_req_level_1")]
    public long benefitReqLevel_1;
    [Config(Name = "benefit_req_level_2")]
    public long benefitReqLevel_2;
    [Config(Name = "benefit_req_level_3")]
    public long benefitReqLevel_3;

    public long InternalID { get { return internalId; } }
    public long HandbookID { get { return handbookID; } }
    /// <summary>
    /// Fixed to Artifacts for every row. AvalonArtifactComponent passes this to
    /// AvalonArtifactManager.GetInstance to pick the artifact manager.
    /// </summary>
    public AvalonType AvalonType { get { return AvalonType.Artifacts; } }
    public long Type { get { return type; } }
    public long ItemID { get { return itemID; } }
    public ItemStaticInfo ItemInfo { get { return ConfigManager.inst.DB_Items.GetItem(itemID); } }
    public long NextLevelID { get { return nextLevelID; } }
    public IHandbookInfo NextLevelInfo { get { return nextLevelID > 0 ? ConfigManager.inst.DB_AvalonArtifact.GetInfo(nextLevelID) : null; } }
    public long Level { get { return level; } }
    public long Stage { get { return stage; } }
    public bool CanLearn { get { return canLearn; } }
    public long LearningItemID { get { return learningItemID; } }
    public long LearningItemValue { get { return learningItemValue; } }
    public long EssenceContains { get { return essenceContains; } }
    public long EssenceToNext { get { return essenceToNext; } }
    /// <summary>
    /// Returns a new empty Materials when the column was not parsed, so callers can read costs
    /// without a null check.
    /// </summary>
    public Materials ConsumeMaterials { get { return materials ?? new Materials(); } }
    public long BenefitScore { get { return benefitScore; } }
    public long BenefitReqLevel_1 { get { return benefitReqLevel_1; } }
    public long BenefitReqLevel_2 { get { return benefitReqLevel_2; } }
    public long BenefitReqLevel_3 { get { return benefitReqLevel_3; } }

    /// <summary>
    /// Takes its quality from the item row, and is 0 when itemID has no row.
    /// </summary>
    public int quality { get { ItemStaticInfo item = ItemInfo; return item != null ? item.Quality : 0; } }

    public List<Benefits.BenefitValuePair> GetBenefits()
    {
        // Returns a fresh empty list instead of null, so callers such as the tip view can use
        // Count directly.
        return benefits != null ? benefits.GetBenefitsPairs() : new List<Benefits.BenefitValuePair>();
    }
}
