/*
 * Shows the full list of rank-reward bands, filling one pooled row per entry in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class KMKingdomRewardsMainView : MonoBehaviour {
    public UIScrollView scrollView;
    public UITable table;

    public PrefabPool prefabPool;

    public void SetData(List<KDActivityRankRewardsInfo> infoList) {
        int count = infoList.Count;

        List<KDActivityRankRewardsInfoComponent> components = null;
        prefabPool.GetSpawnCount(count, ref components, true);
        
        for (int i = 0; i < count; i++) {
            components[i].SetData(infoList[i]);
        }
        
        // Repositioning the table before resetting the scroll view lets the reset use the rows'
        // final layout.
        table.Reposition();
        scrollView.ResetPosition();
    }


}
