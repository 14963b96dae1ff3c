/*
 * Drives the ranking tabs of the popup. Opening it subscribes to tab selection and to the two rank
 * responses of KMQuestManager, and selecting a tab stores its index and sends the matching
 * request. The responses then reach the main view: tabs 0 to 2 go through the person-rank path
 * with the player's quest record, and tab 3 goes through the kingdom-rank path. Closing removes
 * the same handlers and disposes the main view.
 */
using System.Collections.Generic;
using DB;

public class KMKingdomPersonRankPopup : UI.Popup
{
    public KMKingdomPersonRankMainView mainView;
    /// <summary>
    /// Starts at 3, so the popup opens on the kingdom ranking tab; the person-rank handler also
    /// reads it to pick which panel to fill.
    /// </summary>
    private int _curTabIndex = 3;

    public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        mainView.tab.OnSelectedHandler += OnSelectedHandler;
        KMQuestManager.Instance.OnResponsePersonRankData += OnResponsePersonRankData;
        KMQuestManager.Instance.OnResponseGetGroupKingdomRank += OnResponseGetGroupKingdomRank;
        NGUITools.SetActive(gameObject, true);
        mainView.SetData();
        // Set after the handler is attached, so any selection event it raises reaches
        // OnSelectedHandler.
        mainView.tab.SelectedIndex = _curTabIndex;
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        mainView.tab.OnSelectedHandler -= OnSelectedHandler;
        KMQuestManager.Instance.OnResponsePersonRankData -= OnResponsePersonRankData;
        KMQuestManager.Instance.OnResponseGetGroupKingdomRank -= OnResponseGetGroupKingdomRank;
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    private void OnSelectedHandler(int index)
    {
        _curTabIndex = index;
        switch (index)
        {
            case 0:
                KMQuestManager.Instance.RequestGetAllianceUserRank();
                break;
            case 1:
                KMQuestManager.Instance.RequestGetKingdomUserRank();
                break;
            case 2:
                KMQuestManager.Instance.RequestGetKingdomAllianceRank();
                break;
            case 3:
                KMQuestManager.Instance.RequestGetGroupKingdomRank();
                break;
        }
    }

    private void OnResponsePersonRankData(List<PersonRankData> rankDataList)
    {
        // Reads the quest record on every response, so the scores and counts shown are the current
        // ones.
        UserKingdomQuestData data = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        mainView.SetData(_curTabIndex, rankDataList, data);
    }

    private void OnResponseGetGroupKingdomRank(List<Rank> ranks)
    {
        long selfKingdomRank = -1L;
        long selfKingdomScore = 0L;
        Rank selfKingdom = ranks.Find(x => x.WorldID == PlayerData.inst.userData.world_id);
        if (null != selfKingdom)
        {
            // The rank is the index plus one; for example, the player's world at index 2 gives
            // rank 3. Without a match the rank stays -1 and the score stays 0, which the view
            // shows as no rank.
            selfKingdomRank = ranks.FindIndex(x => x.WorldID == PlayerData.inst.userData.world_id) + 1;
            selfKingdomScore = selfKingdom.KingdomScore;
        }
        mainView.SetData(ranks, selfKingdomRank, selfKingdomScore);
    }
}
