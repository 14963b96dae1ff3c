/*
 * Popup that introduces the golden box event and lets the player step through castle reward
 * appearances. OnOpen fetches the castle reward item list, passes the activity data and the first
 * entries of the server and global rank reward tables to mainView, and shows the item at the
 * current index. The left and right buttons move that index and redraw the preview, and mainView
 * hides an arrow at each end of the list. Closing disposes mainView before the base close.
 */
using System.Collections.Generic;
using UI;


public class GoldBoxIntroducePopup : Popup
{
    public GoldBoxIntroduceMainView mainView;

    /// <summary>
    /// Index into _rewardItemList of the preview being shown; it starts at 0.
    /// </summary>
    private int _curRewardItemIndex;
    private List<long> _rewardItemList;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        _rewardItemList = GoldBoxManager.Instance.GetAllCastleRewardItemList();

        NGUITools.SetActive(gameObject, true);

        // If either rank reward table is missing, an error is logged and mainView is left
        // unfilled.
        if (null == ConfigManager.inst.DB_GoldenBoxServerRankReward.InfoList)
        {
            D.Error("ConfigGoldenBoxServerRankReward.InfoList is null");
            return;
        }
        if (null == ConfigManager.inst.DB_GoldenBoxGlobalRankReward.InfoList)
        {
            D.Error("ConfigGoldenBoxGlobalRankReward.InfoList is null");
            return;
        }
        mainView.SetData(ActivityManager.Instance.goldBoxActivityData, ConfigManager.inst.DB_GoldenBoxServerRankReward.InfoList[0], ConfigManager.inst.DB_GoldenBoxGlobalRankReward.InfoList[0]);
        // The list is indexed at the current index without a count check, so it needs at least one
        // castle reward item.
        mainView.ShowCastleAppearance(_curRewardItemIndex, _rewardItemList.Count, _rewardItemList[_curRewardItemIndex]);
    }
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        mainView.Dispose();
        base.OnClose(orgParam);
    }

    #region MAIN
    public void OnClickLeftBtn()
    {
        --_curRewardItemIndex;
        mainView.ShowCastleAppearance(_curRewardItemIndex, _rewardItemList.Count, _rewardItemList[_curRewardItemIndex]);
    }
    public void OnClickRightBtn()
    {
        ++_curRewardItemIndex;
        mainView.ShowCastleAppearance(_curRewardItemIndex, _rewardItemList.Count, _rewardItemList[_curRewardItemIndex]);
    }
    public void OnClickOKBtn()
    {
        OnClickCloseBtn();

        // After closing, activity data is requested only when the gold box main dialog is not
        // already open.
        if(UIManager.inst.IsDlgExist("GoldBox/GoldBoxMainDialog") == false)
        {
            GoldBoxManager.Instance.SendRequestGetGoldBoxActivityData();
        }
    }

    public void OnClickRankBtn()
    {
        OnClickCloseBtn();
        UIManager.inst.OpenDlg("GoldBox/GoldBoxScoreRankDialog");
    }
    #endregion
}
