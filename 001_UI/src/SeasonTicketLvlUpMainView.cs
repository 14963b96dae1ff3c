/*
 * Switches the level-up popup between its unlock panel under the child "Big" and its reward panel
 * under the child "Small". OnOpen must run before SetData, because SetData hides both panels
 * through the views that OnOpen creates. When a record exists, SetData then shows one of the two
 * panels based on the player's season ticket record.
 */
using DB;
using UnityEngine;

public class SeasonTicketLvlUpMainView
{
    public SeasonTicketLvlUpUnlockView m_unlockView;
    public SeasonTicketLvlUpRewardView m_rewardView;

    private GameObject m_root;

    public SeasonTicketLvlUpMainView(GameObject root_)
    {
        m_root = root_;
    }

    public static SeasonTicketLvlUpMainView Make(GameObject root_)
    {
        return new SeasonTicketLvlUpMainView(root_);
    }

    public void OnOpen()
    {
        m_unlockView = SeasonTicketLvlUpUnlockView.Make(m_root.transform.FindChild("Big").gameObject);
        m_unlockView.OnOpen();
        
        m_rewardView = SeasonTicketLvlUpRewardView.Make(m_root.transform.FindChild("Small").gameObject);
        m_rewardView.OnOpen();
    }

    public void OnClose()
    {
        m_unlockView.OnClose();
        m_unlockView = null;
        
        m_rewardView.OnClose();
        
        m_rewardView = null;
    }

    private void Reset()
    {
        NGUITools.SetActive(m_unlockView.GameObject(), false);
        NGUITools.SetActive(m_rewardView.GameObject(), false);
    }

    public void SetData()
    {
        Reset();
        long activiId = SeasonTicketManager.Instance.SeasonTicketActivityInfo.id;
        var mySTD = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activiId);

        // Without a record, both panels stay hidden.
        if (mySTD == null)
        {
            return;
        }
        var gInfo = ConfigManager.inst.DB_HonorPassGroup.GetData(mySTD.seasonGroupId);
        long nextId = gInfo == null? 0: gInfo.nextInternalId;
        var curLvl = mySTD.level;
        // Level 6 or higher with a following group shows the unlock panel; otherwise the reward
        // panel is shown, for example at level 6 when nextInternalId is 0.
        if (curLvl >= 6 && nextId != 0)
        {
            NGUITools.SetActive(m_unlockView.GameObject(), true);
            m_unlockView.SetData();
            return;
        }
        NGUITools.SetActive(m_rewardView.GameObject(), true);
        m_rewardView.SetData();
    }

}
