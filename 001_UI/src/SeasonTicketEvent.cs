/*
 * Holds static delegates that season ticket code invokes to open its views. Init hooks the three
 * Listen_ delegates to handlers that open the experience help popup, the level-up popup or the
 * chest-opening dialog, and Dispose unhooks them.
 */
using System;
using UI;

public class SeasonTicketEvent
{
    public static Action Tell_ShowRewardsInChest;

    public static Action<bool> Tell_ShowResultUiView;

    public static Action<int> Tell_OnPlayOpenChestAnimation;

    public static Action<long, long, bool> Listen_OnShowExpHelpView;

    public static Action Listen_OnShowLvlUpView;

    public static Action Listen_OnShowOpenChestView;

    /// <summary>
    /// Each call adds the handlers again, so two Init calls without a Dispose would open each view
    /// twice per invocation.
    /// </summary>
    public static void Init()
    {
        Listen_OnShowExpHelpView += OnShowExpHelpView;
        Listen_OnShowLvlUpView += OnShowLvlUpView;
        Listen_OnShowOpenChestView += OnShowOpenChestView;
    }

    public static void Dispose()
    {
        Listen_OnShowExpHelpView -= OnShowExpHelpView;
        Listen_OnShowLvlUpView -= OnShowLvlUpView;
        Listen_OnShowOpenChestView -= OnShowOpenChestView;
    }
    
    private static void OnShowExpHelpView(long seasonId_, long seasonGroupId_, bool isAll_)
    {
        // The season id is read from the manager's current activity info, which must already be
        // set.
        UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketEXPHelpPopup", new SeasonTicketEXPHelpPopup.OpenParameter()
        {
            m_seasonId = SeasonTicketManager.Instance.SeasonTicketActivityInfo.seasonId,
            MSeasonGroupId = seasonGroupId_,
            isAll = isAll_,
        });
    }
    
    private static void OnShowLvlUpView()
    {
        UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketLevelUpPopup", null);
    }
    
    private static void OnShowOpenChestView()
    {
        UIManager.inst.OpenDlg("SeasonTicket/SeasonTicketChestOpenDlg", null, true, true, true);
    }

}
