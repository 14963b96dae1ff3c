/*
 * Builds one handbook category's artifact list. It loads the category's handbook entries, wraps
 * the artifact config of each one as a config-built HeroArtifactDataVO, and then sorts the list
 * once.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;
using System;

public class HeroArtifactGroupVO
{
    public EquipmentGemHandbookSortInfo sortInfo;
    public List<EquipmentGemHandbookInfo> handbookInfoList;
    public List<HeroArtifactDataVO> dataVOList = new List<HeroArtifactDataVO>();

    public HeroArtifactGroupVO(EquipmentGemHandbookSortInfo sortInfo)
    {
        this.sortInfo = sortInfo;

        // dataVOList has one entry per handbook entry, in the same order before the sort.
        handbookInfoList = ConfigManager.inst.DB_GemHandbook.GetBySort(sortInfo.internalId);
        for (int i = 0, max = handbookInfoList.Count; i < max; i++)
        {
            EquipmentGemHandbookInfo handbookInfo = handbookInfoList[i];
            ParliamentHeroArtifactInfo parliamentHeroArtifactInfo = ConfigManager.inst.DB_ParliamentHeroArtifact.GetInfoByHankbookId(handbookInfo.internalId);
            HeroArtifactDataVO artifactDataVO = new HeroArtifactDataVO(parliamentHeroArtifactInfo);
            dataVOList.Add(artifactDataVO);
        }
        // Ordered by the priority of the parliament entry for each artifact type, falling back to
        // config id when either entry is missing. This mixes both keys across pairs, so the order
        // can vary when some types lack entries.
        dataVOList.Sort(delegate(HeroArtifactDataVO x, HeroArtifactDataVO y)
        {
            ParliamentInfo xInfo = ConfigManager.inst.DB_Parliament.Get(x.HeroArtifactInfo.type.ToString());
            ParliamentInfo yInfo = ConfigManager.inst.DB_Parliament.Get(y.HeroArtifactInfo.type.ToString());
            if (xInfo != null && yInfo != null)
            {
                return xInfo.priority.CompareTo(yInfo.priority);
            }
            return x.HeroArtifactInfo.internalId.CompareTo(y.HeroArtifactInfo.internalId);
        });
    }
}
