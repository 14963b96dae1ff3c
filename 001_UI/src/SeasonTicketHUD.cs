/*
 * Drives the right-side season ticket entrance icon: its visibility, level or new marker,
 * countdown, red dot and click. Init wires the click and subscribes to manager, database,
 * game-mode and server quest-finish events. Most of these end in UpdateData, which hides the icon
 * and shows it again only inside an active activity window. RefreshView fills the icon and starts
 * or stops a per-second countdown. A click checks the stronghold level and requests activity data,
 * and the response opens the main dialog; Dispose removes the subscriptions and the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using I2.Loc;
using UI;
using UnityEngine;

[HUDDetail("SeasonTicketHUD", "Prefab/UI/Huds/PublicHudEntrance/SeasonTicketHUD", ENUM_HUDAnchor.Right)]
public class SeasonTicketHUD : MonoBehaviour, SimpleContainer.IElement
{
    public GameObject rootNode;
    public GameObject newObj;
    public UILabel levelLabel;
    public UILabel timeLabel;
    public GameObject redObj;
    
    /// <summary>
    /// Activity info cached by UpdateData. The click, countdown and quest-finish handlers read it,
    /// and the click guards against it being null.
    /// </summary>
    private SeasonTicketActivityInfo _seasonTicketActivityInfo;

    public  GameObject Go
    {
        get { return  gameObject;}
    }

    public  void Init()
    {
        UIEventListener.Get(gameObject).onClick = go => OnClickSeasonTicket();
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketActivity += OnResponseGetSeasonTicketActivity;
        SeasonTicketManager.Instance.OnSetSeasonTicketActivityInfo += OnSetSeasonTicketActivityInfo;
        DBManager.inst.DB_UserSeasonTicket.onDataChanged += OnUserSeasonTicket;
        DBManager.inst.DB_UserSeasonTicketQuest.onDataChanged += OnUserSeasonTicketQuest;
        GameEngine.Instance.OnGameModeChanged += OnGameModeChanged;
        MessageHub.inst.GetPortByAction("finish_season_ticket_quest").AddEvent(OnFinishSeasonTicketQuest);
        SeasonTicketManager.Instance.SeasonTicketHud = this;
        UpdateData();
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketActivity -= OnResponseGetSeasonTicketActivity;
        SeasonTicketManager.Instance.OnSetSeasonTicketActivityInfo -= OnSetSeasonTicketActivityInfo;
        DBManager.inst.DB_UserSeasonTicket.onDataChanged -= OnUserSeasonTicket;
        DBManager.inst.DB_UserSeasonTicketQuest.onDataChanged -= OnUserSeasonTicketQuest;
        GameEngine.Instance.OnGameModeChanged -= OnGameModeChanged;
        MessageHub.inst.GetPortByAction("finish_season_ticket_quest").RemoveEvent(OnFinishSeasonTicketQuest);
    }

    /// <summary>
    /// Uses activeInHierarchy, so this is also false when a parent object is inactive.
    /// </summary>
    public bool Visible
    {
        get { return rootNode.activeInHierarchy; }
    }
    
    public void UpdateData()
    {
        // Hiding first means each early return below leaves the icon hidden.
        NGUITools.SetActive(rootNode, false);
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            return;
        }
    
        _seasonTicketActivityInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        // A missing, Done or Close activity closes the main dialog if it is open.
        if (_seasonTicketActivityInfo == null || _seasonTicketActivityInfo.statue == SeasonTicketActivityInfo.Statue.Done || _seasonTicketActivityInfo.statue == SeasonTicketActivityInfo.Statue.Close) 
        {
            OnCloseSeasonTicket();
            return;
        }

        if (_seasonTicketActivityInfo != null && _seasonTicketActivityInfo.statue != SeasonTicketActivityInfo.Statue.Done && _seasonTicketActivityInfo.statue != SeasonTicketActivityInfo.Statue.Close)
        {
            // Shown from startTime up to but not including endTime. With start 1000 and end 2000,
            // time 1999 shows the icon and 2000 closes it.
            if (NetServerTime.inst.ServerTimestamp >= _seasonTicketActivityInfo.startTime && _seasonTicketActivityInfo.endTime > NetServerTime.inst.ServerTimestamp)
            {
                NGUITools.SetActive(rootNode, true);
                RefreshView();
            }
            else
            {
                OnCloseSeasonTicket();
            }
        }
    }

    /// <summary>
    /// Acts only while the main dialog is open: it shows a toast, closes all popups and the dialog,
    /// and ends any running tutorial.
    /// </summary>
    private void OnCloseSeasonTicket()
    {
        if (UIManager.inst.IsDlgExist("SeasonTicket/SeasonTicketMainDialog"))
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_season_pass_challenge_close"));
            UIManager.inst.CloseAllPopup();
            UIManager.inst.CloseDlg();
            TutorialManager.Instance.Terminate();
        }
    }
    
    private void OnSecondEvent(int serverTimestamp)
    {
        // Counts down to showTime from the current server timestamp, e.g. showTime 5000 at time
        // 1400 formats 3600.
        timeLabel.text =Utils.FormatTime(_seasonTicketActivityInfo.showTime - NetServerTime.inst.ServerTimestamp);
    }

    private void RefreshView()
    {
        UserSeasonTicketData userSeasonTicketData = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(_seasonTicketActivityInfo.id);
        NGUITools.SetActive(newObj, false);
        levelLabel.text = string.Empty;
        // The level comes from the user's own data, else from the activity level when above zero;
        // otherwise the new marker shows instead of a number. Statuses other than Open and Show
        // leave the countdown subscription as it was.
        switch (_seasonTicketActivityInfo.statue)
        {
            case SeasonTicketActivityInfo.Statue.Open:
                if (userSeasonTicketData != null)
                {
                    levelLabel.text = userSeasonTicketData.level.ToString();
                }
                else if (_seasonTicketActivityInfo.level > 0)
                {
                    levelLabel.text = _seasonTicketActivityInfo.level.ToString();
                }
                else
                {
                    NGUITools.SetActive(newObj, true);
                }
                // Removing before adding keeps a single countdown subscription across repeated
                // refreshes.
                Oscillator.Instance.secondEvent -= OnSecondEvent;
                Oscillator.Instance.secondEvent += OnSecondEvent;
                break;
            case  SeasonTicketActivityInfo.Statue.Show:
                // In Show the countdown stops and the label shows the settlement text instead.
                Oscillator.Instance.secondEvent -= OnSecondEvent;
                timeLabel.text = Utils.XLAT("event_season_pass_icon_settlement");
                break;
        }

        // With user data, the red dot follows completed challenges or claimable rewards. Without
        // it, the dot follows the server-sent tip count.
        if (userSeasonTicketData != null)
        {
            NGUITools.SetActive(redObj, SeasonTicketManager.Instance.HaveComplete() || SeasonTicketManager.Instance.HaveCanReward());
        }
        else
        {
            NGUITools.SetActive(redObj, _seasonTicketActivityInfo.tipCount > 0);
        }
    }

    public void OnClickSeasonTicket()
    {
        // The hint is cleared before any check, so it is removed even when the click is refused.
        LinkerHub.Instance.DisposeHint(base.transform);
        
        if (_seasonTicketActivityInfo == null)
        {
            D.Error("_seasonTicketActivityInfo is null, Activity not init");
            return;
        }
        int strongholdLv = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        // Example: a limit of 10 with a level 8 stronghold shows the toast with 10 filled in and
        // sends no request.
        if (strongholdLv < _seasonTicketActivityInfo.cityLevelLimit)
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht.Add("0", _seasonTicketActivityInfo.cityLevelLimit.ToString());
            var toast = ScriptLocalization.GetWithPara("toast_season_pass_castle_level", ht, true);
            UIManager.inst.toast.Show(toast);
            return;
        }
        SeasonTicketManager.Instance.SendRequestGetSeasonTicketActivity();
    }

    /// <summary>
    /// Each activity response opens the main dialog and refreshes the icon.
    /// </summary>
    private void OnResponseGetSeasonTicketActivity(SeasonTicketActivityInfo activityInfo)
    {
        UIManager.inst.OpenDlg("SeasonTicket/SeasonTicketMainDialog", null, true, true, true);
        RefreshView();
    }

    private void OnSetSeasonTicketActivityInfo(SeasonTicketActivityInfo activityInfo)
    {
        UpdateData();
    }

    private void OnUserSeasonTicket(UserSeasonTicketData obj)
    {
        UpdateData();
    }

    private void OnUserSeasonTicketQuest(UserSeasonTicketQuestData obj)
    {
        UpdateData();
    }

    private void OnFinishSeasonTicketQuest(object data)
    {
        // Quest-finish messages are ignored while the activity is not open.
        if (!SeasonTicketManager.Instance.IsOpen())
        {
            return;
        }

        Hashtable hashtable = data as Hashtable;
        if (hashtable != null)
        {
            long outValue = 0;
            // The server's user_tip_count replaces tipCount, which drives the red dot when there
            // is no user data; outValue starts at 0.
            DatabaseTools.UpdateData(hashtable, "user_tip_count", ref outValue);
            _seasonTicketActivityInfo.tipCount = outValue;
        }

        ToastManager.Instance.AddBasicToast(string.Empty, string.Empty,  Utils.XLAT("event_season_pass_challenge_complete"));
        RefreshView();
    }

    private void OnGameModeChanged(GameEngine.GameMode currentGameMode)
    {
        // Entering Alliance1v1Mode hides the icon directly, while any other mode reruns the full
        // visibility check.
        if (currentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            NGUITools.SetActive(rootNode, false);
        }
        else
        {
            UpdateData();
        }
    }
}
