/*
 * Shows one golden box score reward: its required score, its items and a claim button whose state
 * follows the player's score and claim record. OnOpen stores the reward id and close callback from
 * its Parameter and then builds the view, and does nothing when the parameter is not this popup's
 * Parameter type. UpdateUI reads the reward config and the player's gold box data, picks one of
 * three button states and fills the item grid from a prefab pool. Claiming sends the request
 * through GoldBoxManager, plays a sound and closes the popup, which also runs the caller's close
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class GBScoreRewardListPopup : Popup
{
    public UILabel title;
    public UIButton claimBt;
    public UIGrid table;
    public UIScrollView scrollView;
    public UILabel normalTip;
    public UILabel buttonTip;

    private long reward_id;
    /// <summary>
    /// Invoked after the popup is asked to close, whether by the close button or after a claim.
    /// </summary>
    public System.Action onCloseHandler;

    [SerializeField]
    private PrefabPool m_pool;

    public class Parameter : Popup.PopupParameter
    {
        public long reward_id;

        public System.Action onCloseHandler;
    }

    private GoldenBoxScoreRewardInfo m_info;

    private List<ItemStaticInfoComponent> items = new List<ItemStaticInfoComponent>();

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var parameter = orgParam as Parameter;
        if(null != parameter)
        {
            reward_id = parameter.reward_id;
            onCloseHandler = parameter.onCloseHandler;
            UpdateUI();
            AddEventHandler();
        }
    }
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Clear();
        RemoveEventHandler();
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);
        Clear();
        RemoveEventHandler();
    }

    #region MAIN
    /// <summary>
    /// Closes the popup first, then runs the optional callback passed in through Parameter.
    /// </summary>
    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
        if (null != onCloseHandler)
            onCloseHandler();
    }
    private void Clear()
    {

    }

    private void AddEventHandler()
    {

    }

    private void RemoveEventHandler()
    {

    }

    private void UpdateUI()
    {
        m_info = ConfigManager.inst.DB_GoldenBoxScoreReward.GetData(reward_id);

        title.text = Utils.XLAT("event_gold_chest_limits_points_chest");

        DB.GoldBoxData goldBoxData = DB.DBManager.inst.DB_GoldBox.GetMyGoldBoxData();

        // Without the player's gold box data or the reward config, the tip and claim button are
        // hidden and no items are shown.
        if (goldBoxData == null || m_info == null)
        {
            NGUITools.SetActive(normalTip.gameObject, false);
            NGUITools.SetActive(claimBt.gameObject, false);
            return;
        }
        normalTip.text = Utils.XLAT("event_gold_chest_score_requirement", 0, m_info.scoreReq);
        // Score reached: the button is shown; it is disabled with the "claimed" text when this
        // reward id is already in the claimed record, otherwise enabled with the claim text. The
        // title is replaced by the same text as the button.
        if (goldBoxData.score >= m_info.scoreReq)//达成积分
        {
            NGUITools.SetActive(normalTip.gameObject, false);
            if(goldBoxData.HaveGetScoreReward(m_info.internalId))
            {
                NGUITools.SetActive(claimBt.gameObject, true);
                claimBt.isEnabled = false;

                title.text = buttonTip.text = Utils.XLAT("event_gold_chest_claimed_button");
            }
            else
            {
                NGUITools.SetActive(claimBt.gameObject, true);
                claimBt.isEnabled = true;

                title.text = buttonTip.text = Utils.XLAT("id_uppercase_claim");
            }
        }
        else//未达成积分
        {
            // Score not reached: the requirement tip is shown and the claim button stays visible
            // but disabled.
            NGUITools.SetActive(normalTip.gameObject, true);
            NGUITools.SetActive(claimBt.gameObject, true);
            claimBt.isEnabled = false;
            title.text = buttonTip.text = Utils.XLAT("id_uppercase_claim");
        }

        CreateRewardItem();

        // repositionNow is set and Reposition is also called at once, so the grid is laid out in
        // this frame before the scroll view resets.
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Spawns one pooled component per reward pair; the grid is hidden when the reward has no
    /// pairs, and pairs whose item id is not in the item table are skipped.
    /// </summary>
    private void CreateRewardItem()
    {
        if (m_info == null)
            return;

        List<Reward.RewardsValuePair> pairList = m_info.Rewards.GetRewards();
        NGUITools.SetActive(table.gameObject, pairList.Count > 0);
        if (pairList.Count > 0)
        {
            m_pool.GetSpawnCount<ItemStaticInfoComponent>(pairList.Count, ref items);
            for (int i = 0; i < pairList.Count; i++)
            {
                ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(pairList[i].internalID);
                long count = pairList[i].value;
                if (itemStaticInfo == null)
                    continue;

                items[i].SetData(itemStaticInfo, count);
            }
        }
    }

    /// <summary>
    /// m_info is sent as loaded by the last UpdateUI; the popup then closes through OnCloseHandler
    /// so the caller's callback runs.
    /// </summary>
    public void OnClaimClickHandler()
    {
        GoldBoxManager.Instance.SendRequestGetScoreReward(m_info);

        AudioManager.Instance.PlaySound("sfx_city_daily_activity_reward", false);

        OnCloseHandler();
    }
    #endregion
}
