/*
 * Shows a personal ranking list for alliance 1v1, with a title chosen by the parameter's type
 * string and the player's own rank. OnShow requests rank data from AllianceWarPersonalRankManager
 * with UpdateUI as the callback, so the list is built when that request calls back. OnHide returns
 * the items to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class Alliance1v1PersonalRankDetailDialog : UI.Dialog
{
    #region -Params-

    public class Parameter : UI.Dialog.DialogParameter
    {
        public string type;
    }

    #endregion

    #region -Fields-

    public UILabel labelTitle;
    public UILabel labelMyRank;
    public AllianceWarPersonalRankDetailItem itemTemplate;
    public UIGrid gridItem;
    public UILabel labelEmpty;
    public GameObject goContent;

    private string type;

    /// <summary>
    /// Created on the first show and kept for later shows; the item template is its prefab.
    /// </summary>
    GameObjectPool poolItem;
    private List<AllianceWarPersonalRankDetailItem> itemList = new List<AllianceWarPersonalRankDetailItem>();
    #endregion

    #region -Methods-

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        var param = orgParam as Alliance1v1PersonalRankDetailDialog.Parameter;
        if (param != null)
        {
            // Without a parameter, the type from the previous show is kept.
            this.type = param.type;
        }
        if (poolItem == null)
        {
            poolItem = new GameObjectPool();
            poolItem.Initialize(itemTemplate.gameObject, gridItem.gameObject);
        }
        itemTemplate.gameObject.SetActive(false);
        AllianceWarPersonalRankManager.Instance.RequestAlliance1v1Rank(UpdateUI);
        UpdateTitle();
    }

    public override void OnHide(UIControler.UIParameter orgParam = null)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    private void ClearData()
    {
        foreach (var item in itemList)
        {
            var go = item.gameObject;
            go.SetActive(false);
            poolItem.Release(go);
        }
        poolItem.Clear();
        itemList.Clear();
    }

    private void UpdateTitle()
    {
        // Only kill, single_kill, score and relived set the title; any other type leaves the label
        // as it was.
        switch (type)
        {
            case "kill":
                labelTitle.text = Utils.XLAT("label_kingdom_conquest_final_rank_killed_troops");
                break;
            case "single_kill":
                labelTitle.text = Utils.XLAT("label_kingdom_conquest_final_rank_killed_troops_once");
                break;
            case "score":
                labelTitle.text = Utils.XLAT("label_kingdom_conquest_final_rank_personal_score");
                break;
            case "relived":
                labelTitle.text = Utils.XLAT("label_kingdom_conquest_final_rank_troops_revived");
                break;
        }
    }

    private void UpdateUI()
    {
        var dataList = AllianceWarPersonalRankManager.Instance.RankDataList;
        bool hasData = dataList != null && dataList.Count > 0;
        goContent.SetActive(hasData);
        labelEmpty.gameObject.SetActive(!hasData);
        // With no data the old items are not cleared, only hidden along with the content object.
        if (hasData)
        {
            ClearData();
            for (int i = 0; i < dataList.Count; i++)
            {
                var rankData = dataList[i];
                var item = poolItem.AddChild(gridItem.gameObject).GetComponent<AllianceWarPersonalRankDetailItem>();
                item.SetData(rankData);
                item.gameObject.SetActive(true);
                itemList.Add(item);
            }
            gridItem.Reposition();
            itemTemplate.gameObject.SetActive(false);
        }
        // A rank of zero or below counts as unranked and shows the no-rankings text.
        if (AllianceWarPersonalRankManager.Instance.MyRank > 0)
        {
            // The rank text is the localized label followed directly by the number, with no
            // separator added.
            labelMyRank.text = Utils.XLAT("leader_board_rank") + AllianceWarPersonalRankManager.Instance.MyRank.ToString();
        }
        else
        {
            labelMyRank.text = Utils.XLAT("event_no_rankings_yet");
        }
    }

    #endregion
}
