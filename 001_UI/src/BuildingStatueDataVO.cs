/*
 * Holds one statue slot's building info, its city item and any inlaid statue, and derives the
 * slot's state from which of these are set. The two checks ask the statue manager about other
 * statues of the same statueType.
 */
using System.Collections.Generic;


public class BuildingStatueDataVO
{
    public enum BuildingStatueType
    {
        None,
        NotBuild,
        BuildNotInlay,
        BuildInlay,//内嵌之
    }

    public BuildingInfo buildingInfo;
    public CityManager.BuildingItem buildingItem;
    public BuildingStatueInfo statueInfo;
    public long statueType;

    public BuildingStatueType CurBuildingStatueType
    {
        // None is never returned here. When buildingItem is missing the result is NotBuild,
        // whatever statueInfo holds.
        get
        {
            if (buildingItem != null)
            {
                if (statueInfo != null)
                {
                    return BuildingStatueType.BuildInlay;
                }
                else
                {
                    return BuildingStatueType.BuildNotInlay;
                }
            }
            return BuildingStatueType.NotBuild;
        }
    }

    public bool HaveCanInlaidStatue()
    {
        // True as soon as the manager reports at least one available statue of this slot's type.
        var count = BuildingStatueManager.Instance.GetAvailableStatueCountByStatueType(statueType);
        return count > 0;
    }

    /// <summary>
    /// Needs statueInfo to be set (the BuildInlay state), because its score is read directly. Only
    /// statues that are not already inlaid and have a strictly higher benefitScore make this true.
    /// </summary>
    public bool HaveBenefitScoreBetter()
    {
        List<BuildingStatueInfo> buildingStatueInfoList = BuildingStatueManager.Instance.GetAllStatueInfoListBySlotType(statueType);
        for (int i = 0; i < buildingStatueInfoList.Count; i++)
        {
            if (buildingStatueInfoList[i].benefitScore > statueInfo.benefitScore
                && (!BuildingStatueManager.Instance.IsInlay(buildingStatueInfoList[i].internalId)))
            {
                return true;
            }
        }
        return false;
    }
}
