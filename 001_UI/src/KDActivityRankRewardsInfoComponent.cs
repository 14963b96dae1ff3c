/*
 * Fills one rank-band row: a localized title built from the band's rank bounds, then one pooled
 * KingdomBuffInfoComponent per buff id in the band, with the grid laid out only after every entry
 * is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class KDActivityRankRewardsInfoComponent : MonoBehaviour {
    public UILabel tittleLabel;

    public UIGrid grid;
    public PrefabPool prefabPool;
        
    public void SetData(KDActivityRankRewardsInfo info) {
        // 设置标题
        tittleLabel.text = GetTittle(info.kingdomRankMax, info.kingdomRankMin);
        
        // 获取奖励内容
        List<long> buffIdList = info.KingdomBuffIdList;
        int buffCount = buffIdList.Count;

        // 获取王国Buff的预制体
        List<KingdomBuffInfoComponent> components = null;
        // The loop below indexes the returned list up to buffCount, so the pool must hand back at
        // least that many components.
        prefabPool.GetSpawnCount(buffCount, ref components, true);

        for (int i = 0; i < buffCount; i++) {
            components[i].SetData(buffIdList[i]);
        }
        
        grid.Reposition();
    }


    private string GetTittle(long max, long min) {
        string rank;
        // A one-rank band shows a single number; otherwise the lower bound comes first, e.g. min 4
        // and max 10 give "4~10".
        if (max == min) {
            rank = max.ToString();
        }
        else {
            rank = $"{min}~{max}";
        }

        return Utils.XLAT("event_alliance_tourney_rank_1", "0", rank);
    }
}
