using System.Collections.Generic;

/// <summary>
/// One entry of a handbook (avalon artifacts, dragon emblems, building statues, gems): the item
/// it stands for, its slot type and level chain, what learning it takes, what crafting it costs
/// and the benefits it gives.
/// </summary>
public interface IHandbookInfo
{
    long InternalID { get; }
    long HandbookID { get; }
    AvalonType AvalonType { get; }
    long Type { get; }
    long ItemID { get; }
    ItemStaticInfo ItemInfo { get; }
    long NextLevelID { get; }
    IHandbookInfo NextLevelInfo { get; }
    long Level { get; }
    long Stage { get; }
    bool CanLearn { get; }
    long LearningItemID { get; }
    long LearningItemValue { get; }
    long EssenceContains { get; }
    long EssenceToNext { get; }
    Materials ConsumeMaterials { get; }
    long BenefitScore { get; }
    long BenefitReqLevel_1 { get; }
    long BenefitReqLevel_2 { get; }
    long BenefitReqLevel_3 { get; }

    List<Benefits.BenefitValuePair> GetBenefits();
}
