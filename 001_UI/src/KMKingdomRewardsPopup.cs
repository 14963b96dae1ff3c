/*
 * Popup that activates itself on each open and hands the whole configured rank-reward list to its
 * main view; closing adds nothing beyond the base popup.
 */
using UnityEngine;
using UI;

public class KMKingdomRewardsPopup : Popup {

    public KMKingdomRewardsMainView mainView;

    public override void OnOpen(UIControler.UIParameter orgParam) {
        base.OnOpen(orgParam);
            
        NGUITools.SetActive(gameObject, true);
        
        RefreshView();
    }


    public override void OnClose(UIControler.UIParameter orgParam) {
        base.OnClose(orgParam);
    }

    private void RefreshView() {
        mainView.SetData(ConfigManager.inst.DB_KDActivityRankRewards.InfoList);
    }
}
