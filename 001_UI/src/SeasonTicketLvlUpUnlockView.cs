/*
 * Fills the popup shown on a season ticket level up. The left side shows the current level and
 * that level's rewards across every unlocked group. The main area shows the next group's name, its
 * bonus-exp text, and the rewards of the levels already reached in that group. This plain class
 * wraps a root GameObject, and OnOpen must run before SetData because it finds every widget by
 * child path and builds both prefab pools from template items. The unlock button closes all
 * popups, opens the purchase dialog and records the click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB;
using UnityEngine;


public class SeasonTicketLvlUpUnlockView {
    UILabel m_lvlLabel;
    UILabel m_titleLabel;
    UILabel m_detailLabel;
    UIGrid m_unlockNextGrid;
    ItemStaticInfoComponent m_unlockNextPoolItemTemplate;
    PrefabPool m_unlockNextPrefabPool;
    UIScrollView m_unlockNextScrollView;
    List<ItemStaticInfoComponent> m_unlockNextItemList;
    UIButton m_unlockNextBtn;

    UILabel m_unlockTipLabel;
    UIGrid m_curRewardGrid;
    ItemStaticInfoComponent m_curRewardPoolItemTemplate;
    PrefabPool m_curRewardPrefabPool;
    List<ItemStaticInfoComponent> m_curRewardItemList;

    GameObject m_root = null;
    /// <summary>
    /// Only stores the root. The widgets stay unset until OnOpen.
    /// </summary>
    public SeasonTicketLvlUpUnlockView(GameObject root_) {
        m_root = root_;
    }

    public static SeasonTicketLvlUpUnlockView Make(GameObject root_) {
        return new SeasonTicketLvlUpUnlockView(root_);
    }

    public GameObject GameObject() {
        return m_root;
    }

    public void OnOpen() {
        m_lvlLabel = m_root.transform.FindChild("Left/Label").GetComponent<UILabel>();

        m_titleLabel = m_root.transform.FindChild("Top/p_title_lable").GetComponent<UILabel>();
        m_detailLabel = m_root.transform.FindChild("Top/p_des__lable").GetComponent<UILabel>();
        m_unlockNextScrollView = m_root.transform.FindChild("Scroll View").GetComponent<UIScrollView>();
        m_unlockNextGrid = m_unlockNextScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        // The RewardItem child becomes the pool template. AddMissingComponent reuses an existing
        // ItemStaticInfoComponent or adds one, and the next lines wire its icon, value and frame
        // children.
        m_unlockNextPoolItemTemplate = NGUITools.AddMissingComponent<ItemStaticInfoComponent>(m_unlockNextGrid.transform.FindChild("RewardItem").gameObject);
        m_unlockNextPoolItemTemplate.iconTexture = m_unlockNextPoolItemTemplate.transform.FindChild("Icon").gameObject.GetComponent<UITexture>();
        m_unlockNextPoolItemTemplate.amountLabel = m_unlockNextPoolItemTemplate.transform.FindChild("Value").gameObject.GetComponent<UILabel>();
        m_unlockNextPoolItemTemplate.frameTexture = m_unlockNextPoolItemTemplate.transform.FindChild("Frame").gameObject.GetComponent<UITexture>();

        m_unlockNextPrefabPool = NGUITools.AddMissingComponent<PrefabPool>(m_unlockNextGrid.gameObject);
        m_unlockNextPrefabPool.game_Prefab = m_unlockNextPoolItemTemplate.gameObject;
        m_unlockNextBtn = m_root.transform.FindChild("Buttons/Btn_Blue_Large_1000").GetComponent<UIButton>();
        // Clearing first keeps a single handler if OnOpen runs more than once on the same root.
        m_unlockNextBtn.onClick.Clear();
        EventDelegate.Add(m_unlockNextBtn.onClick, OnUnlockNextBtnClicked);

        m_unlockTipLabel = m_root.transform.FindChild("Left/title_reward").GetComponent<UILabel>();

        m_curRewardGrid = m_root.transform.FindChild("Left/Grid").GetComponent<UIGrid>();
        m_curRewardPoolItemTemplate = NGUITools.AddMissingComponent<ItemStaticInfoComponent>(m_curRewardGrid.transform.FindChild("RewardItem").gameObject);
        m_curRewardPoolItemTemplate.iconTexture = m_curRewardPoolItemTemplate.transform.FindChild("Icon").gameObject.GetComponent<UITexture>();
        m_curRewardPoolItemTemplate.amountLabel = m_curRewardPoolItemTemplate.transform.FindChild("Value").gameObject.GetComponent<UILabel>();
        m_curRewardPoolItemTemplate.frameTexture = m_curRewardPoolItemTemplate.transform.FindChild("Frame").gameObject.GetComponent<UITexture>();
        m_curRewardPrefabPool = NGUITools.AddMissingComponent<PrefabPool>(m_curRewardGrid.gameObject);
        m_curRewardPrefabPool.game_Prefab = m_curRewardPoolItemTemplate.gameObject;
    }

    public void OnClose() {
    }

    public void SetData() {
        // Returns without touching any widget when the player has no record for the current
        // activity.
        var id = SeasonTicketManager.Instance.SeasonTicketActivityInfo.id;
        var userSeasonTicketData = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(id);
        if(userSeasonTicketData == null) {
            return;
        }
        var lastSeasonGroupID = userSeasonTicketData.seasonGroupId;
        // A nextInternalId of 0 means there is no following group. The grid is hidden before the
        // check, so it stays hidden in that case, and the title and description are left as they
        // were.
        var nextGroup = ConfigManager.inst.DB_HonorPassGroup.GetData(lastSeasonGroupID).nextInternalId;

        NGUITools.SetActive(m_unlockNextGrid.gameObject, false);
        if(nextGroup != 0) {
            var list = ConfigManager.inst.DB_HonorPassMain.GetMainInfoListByGroupInternalId(nextGroup);
            HonorPassGroupInfo honorPassGroupInfo = ConfigManager.inst.DB_HonorPassGroup.GetData(nextGroup);

            m_titleLabel.text = Utils.XLAT(honorPassGroupInfo.Name);

            // The rate is shown as a whole percent and applied to originExp, not to the current
            // exp. For example, rate 0.2 and originExp 1250 show 20% and 250.
            var bonusPoint = (int)(honorPassGroupInfo.extraExpRate * 100);
            var currentExp = userSeasonTicketData.exp;
            var exp = userSeasonTicketData.originExp;
            long bonusExp = (long)Math.Floor(exp * honorPassGroupInfo.extraExpRate);

            m_detailLabel.text = Utils.XLAT("event_season_pass_reward_2_unlock_description", 0, honorPassGroupInfo.Name, 1,
                string.Format("{0}%", bonusPoint),
                2, bonusExp);
            var curLvl = userSeasonTicketData.level;
            // Gathers the next group's rewards for every level at or below the current level and
            // flattens them into one list.
            var rewards = list.FindAll((e) => { return e.level <= curLvl; }).Select((e) => { return e.Rewards; }).Select((e) => { return e.GetRewards(); });
            var rewardList = new List<Reward.RewardsValuePair>();
            foreach(var rewardPair in rewards) {
                rewardList.AddRange(rewardPair);
            }
            int cnt = rewardList.Count;
            NGUITools.SetActive(m_unlockNextGrid.gameObject, (cnt > 0));
            if(cnt > 0) {
                m_unlockNextPrefabPool.GetSpawnCount(cnt, ref m_unlockNextItemList, true);
                for(int i = 0; i < cnt; i++) {
                    var info = ConfigManager.inst.DB_Items.GetItem(rewardList[i].internalID);
                    m_unlockNextItemList[i].SetData(info, rewardList[i].value);
                }
                m_unlockNextGrid.Reposition();
            }
        }

        {
            var curLvl = userSeasonTicketData.level;
            m_lvlLabel.text = curLvl.ToString();


            var curSeasonGroupID = userSeasonTicketData.seasonGroupId;
            // This index bounds the loop below: groups 0 through this index in the season's
            // ordered group list are the ones counted.
            var curGroupIndex = ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(userSeasonTicketData.seasonId, curSeasonGroupID);

            var seasonList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(userSeasonTicketData.seasonId);

            var rewardList = new List<Reward.RewardsValuePair>();
            for(int i = 0; i <= curGroupIndex; i++) {
                long seasonGroupID = seasonList[i].internalId;
                var list = ConfigManager.inst.DB_HonorPassMain.GetMainInfoListByGroupInternalId(seasonGroupID);
                // Each group up to the index needs a row at exactly the current level, because
                // Find's result is used directly. For example, level 7 with index 1 adds the level
                // 7 rewards of the first two groups.
                var rewards = list.Find((e) => { return e.level == curLvl; }).Rewards.GetRewards();
                rewardList.AddRange(rewards);
            }
            int cnt = rewardList.Count;
            NGUITools.SetActive(m_curRewardGrid.gameObject, (cnt > 0));
            if(cnt > 0) {
                // Same pooled fill as the next-group grid: one item per reward, then reposition.
                m_curRewardPrefabPool.GetSpawnCount(cnt, ref m_curRewardItemList, true);
                for(int i = 0; i < cnt; i++) {
                    var info = ConfigManager.inst.DB_Items.GetItem(rewardList[i].internalID);
                    m_curRewardItemList[i].SetData(info, rewardList[i].value);
                }
                m_curRewardGrid.Reposition();
            }
        }
    }

    public void OnUnlockNextBtnClicked() {
        // Popups close before the purchase dialog opens, and the click is traced as going from
        // this popup to IAPSpecialDialog.
        UI.UIManager.inst.CloseAllPopup();
        SeasonTicketManager.Instance.OpenIAPSpecial();
        SeasonTicketManager.Instance.BI.TraceClick("UnLock", "SeasonTicketLvlUpPopup", "IAPSpecialDialog");
    }
}
