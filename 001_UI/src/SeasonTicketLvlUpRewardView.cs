/*
 * Shows the rewards the player gets for the current season ticket level. OnOpen wires up the
 * labels, a reward item template found under the grid, and a PrefabPool that clones that template;
 * it must run before SetData. SetData collects the current level's rewards from each pass group up
 * to the player's unlock index and spawns one item view per reward.
 */
using System;
using DB;
using UnityEngine;
using Object = UnityEngine.Object;

public class SeasonTicketLvlUpRewardView
{
    private GameObject m_root;
    private UILabel m_lvlLabel;
    private UILabel m_unlockTipLabel;
    private UIGrid m_curRewardGrid;
    private ItemStaticInfoComponent m_curRewardPoolItemTemplate;
    private PrefabPool m_curRewardPrefabPool;
    private System.Collections.Generic.List<ItemStaticInfoComponent> m_curRewardItemList;

    public SeasonTicketLvlUpRewardView(GameObject root_)
    {
        m_root = root_;
    }

    public static SeasonTicketLvlUpRewardView Make(GameObject root_)
    { 
        return new SeasonTicketLvlUpRewardView(root_);
    }

    public GameObject GameObject()
    {
        return m_root;
    }

    public void OnOpen()
    {
        m_lvlLabel = m_root.transform.FindChild("Left/Label").GetComponent<UILabel>();
        m_unlockTipLabel = m_root.transform.FindChild("Left/title").GetComponent<UILabel>();
        m_curRewardGrid = m_root.transform.FindChild("Left/Grid").GetComponent<UIGrid>();
        
        // AddMissingComponent reuses the component if it is already present, so reopening does not
        // stack duplicates on the template.
        m_curRewardPoolItemTemplate = m_curRewardGrid.transform.FindChild("RewardItem").gameObject.AddMissingComponent<ItemStaticInfoComponent>();
        m_curRewardPoolItemTemplate.iconTexture = m_curRewardPoolItemTemplate.transform.FindChild("Icon").gameObject.GetComponent<UITexture>();
        m_curRewardPoolItemTemplate.amountLabel = m_curRewardPoolItemTemplate.transform.FindChild("Value").gameObject.GetComponent<UILabel>();
        m_curRewardPoolItemTemplate.frameTexture = m_curRewardPoolItemTemplate.transform.FindChild("Frame").gameObject.GetComponent<UITexture>();
        
        m_curRewardPrefabPool = m_curRewardGrid.gameObject.AddMissingComponent<PrefabPool>();
        m_curRewardPrefabPool.game_Prefab = m_curRewardPoolItemTemplate.gameObject;
    }

    public void OnClose()
    {
    }

    public void SetData()
    {
        var activiId = SeasonTicketManager.Instance.SeasonTicketActivityInfo.id;
        var mySTD = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activiId);
        if (mySTD == null)
        {
            return;
        }

        var curgid = mySTD.seasonGroupId;
        var tranLvl = ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(mySTD.seasonId, curgid);
        var gps = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(mySTD.seasonId);
        var curLvl = mySTD.level;
        m_lvlLabel.text = curLvl.ToString();
        
        var rewards = new System.Collections.Generic.List<Reward.RewardsValuePair>();
        // The loop is inclusive: with an unlock index of 1, the rewards of the first two groups in
        // the season list are concatenated, each taken from that group's row for the current
        // level.
        for (int lo = 0; lo <= tranLvl; lo++)
        {
            long gLvl = gps[lo].internalId;
            var sameGidList = ConfigManager.inst.DB_HonorPassMain.GetMainInfoListByGroupInternalId(gLvl);
            var lvlTab = sameGidList.Find(x => x.level == curLvl);
            var items = lvlTab.Rewards.GetRewards();
            rewards.AddRange(items);
        }
        
        int curcount = rewards.Count;
        // With no rewards, the grid is hidden and the pooled views are left untouched.
        NGUITools.SetActive(m_curRewardGrid.gameObject, curcount > 0);
        if (curcount > 0)
        {
            m_curRewardPrefabPool.GetSpawnCount(curcount, ref m_curRewardItemList);
            for (int i = 0; i < curcount; i++)
            {
                var itemInfo = ConfigManager.inst.DB_Items.GetItem(rewards[i].internalID);
                
                m_curRewardItemList[i].SetData(itemInfo, (long)rewards[i].value);
            }
            
            // The grid is repositioned only after every view is filled, so it lays out the final
            // set.
            m_curRewardGrid.Reposition();
        }
    }
}
