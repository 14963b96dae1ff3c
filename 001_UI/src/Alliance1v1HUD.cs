/*
 * Runs the in-match HUD for the alliance 1v1 mode: hospital and mail badges, buttons that open the
 * mode's dialogs and popups, and a side panel that is loaded lazily. OnEnable and OnDisable add
 * and remove the game-mode-ready and per-second handlers, and they also attach or detach the side
 * panel's listeners if the panel exists. When the mode becomes ready and the player is in a 1v1
 * match, the side panel prefab is loaded asynchronously once. Its fold state is then set from the
 * current medium monster or from a preference stored for each round.
 */
using System;
using UI;
using Newtonsoft.Json;
using Wrpc;
using UnityEngine;

public class Alliance1v1HUD : MonoBehaviour {
    public GameObject hospitalRedPoint;
    public UILabel hospitalLeftTime;
    public GameObject mailRedPoint;
    public UILabel mailRedPointCount;
    [SerializeField]
    private Transform SidePanelRoot;
    /// <summary>
    /// Stays null until the async load in LoadSidePanel completes, which is why every use in
    /// OnEnable and OnDisable is null-checked.
    /// </summary>
    private Alliance1v1SidePanel _sidePanel;
    private void OnEnable()
    {
        if (_sidePanel != null)
            _sidePanel.AddListeners();
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
        Oscillator.Instance.secondEvent += OnSecondTick;
    }

    private void OnDisable()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
        Oscillator.Instance.secondEvent -= OnSecondTick;
        if (_sidePanel != null)
        {
            _sidePanel.RemoveListeners();
            // When the HUD is disabled, the panel is folded with first argument true as well as
            // losing its listeners.
            _sidePanel.Fold(true, false);
        }
    }

    public void OnBattleLogClick () {
        UIManager.inst.OpenPopup ("Alliance1v1/Alliance1v1LogPopup", null);
    }

    public void OnHospitalClick () {
        UIManager.inst.OpenDlg("Alliance1v1/Alliance1v1HospitalHealDlg", null, true, true, true);
    }

    public void OnShopClick () {
        UIManager.inst.OpenDlg ("Alliance1v1/Alliance1v1ShopDialog", null, true, true, true);
    }

    public void OnLeftGameClick () {
        UIManager.inst.OpenPopup ("Alliance1v1/Alliance1v1ActivityLeavePopup", null);
    }

    public void OnHelpClick () {
        UIManager.inst.OpenPopup ("Alliance1v1/AllianceVersusMapHelpPopup", null);
    }

    public void OnSideButtonClick()
    {
    }

    private void OnSecondTick (int delta) {
        // The red point shows when there are any troops in the avaTroops count. While a heal job
        // id is set, it is hidden again below and the heal timer shows instead.
        hospitalRedPoint.SetActive (PlayerData.inst.playerCityData.avaTroops.totalTroopsCount != 0);
        if (PlayerData.inst.playerCityData.avaHospitalHealJob != 0)
        {
            hospitalLeftTime.gameObject.SetActive(true);
            hospitalRedPoint.SetActive(false);
            JobHandle job = JobManager.Instance.GetJob(PlayerData.inst.playerCityData.avaHospitalHealJob);
            if (job != null)
            {
                hospitalLeftTime.text = Utils.FormatTime(job.LeftTime(), false, false, true);
                // The timer label hides once the job reports 0 seconds left, and also when the job
                // id no longer resolves to a job.
                if (job.LeftTime() == 0)
                    hospitalLeftTime.gameObject.SetActive(false);
            }
            else
            {
                hospitalLeftTime.gameObject.SetActive(false);
            }
        }
        else
        {
            hospitalLeftTime.gameObject.SetActive(false);
        }
    }

    private void OnGameModeReady()
    {
        if (PlayerData.inst.IsInAlliance1v1 &&
            GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.Alliance1v1Mode)
        {
            if (_sidePanel != null)
            {
                ShowSidePanelByPref();
            }
            else
            {
                // ShowSidePanelByPref is passed as the callback so that the fold state is applied
                // only after the async load. If the load fails, it is never applied.
                LoadSidePanel(ShowSidePanelByPref);
            }
        }
    }

    public void SetMailBadgeCount(long count)
    {
        if (count == 0)
            mailRedPoint.SetActive(false);
        else
        {
            mailRedPoint.SetActive(true);
            // The badge text is capped, so a count of 42 shows "42" and a count of 150 shows
            // "99+".
            mailRedPointCount.text = count < 100 ? count.ToString() : "99+";
        }
    }

    private void LoadSidePanel(System.Action callback)
    {
        AssetManager.Instance.LoadAsync("Prefab/UI/Dialogs/Alliance1v1/Alliance1v1SidePanel", (obj, ret) =>
        {
            if (!ret)
                return;
            // Unity's overloaded == makes this true for a destroyed component, so an asset that
            // arrives after the HUD is gone is not instantiated.
            if (this == null || gameObject == null)
                return;
            GameObject sp = Instantiate(obj) as GameObject;
            _sidePanel = sp.GetComponent<Alliance1v1SidePanel>();
            // SetParent keeps the world position by default, so the local position and scale are
            // reset afterwards to sit exactly at the root.
            _sidePanel.transform.SetParent(SidePanelRoot);
            _sidePanel.transform.localPosition = Vector3.zero;
            _sidePanel.transform.localScale = Vector3.one;
            _sidePanel.Initialize();
            // Listeners are added here for the first load. The branch in OnEnable only covers
            // later re-enables, once _sidePanel exists.
            _sidePanel.AddListeners();
            if (callback != null)
                callback();
        }, null);
    }

    private void ShowSidePanelByPref()
    {
        // While a current medium monster exists, the panel is unfolded and focused, whatever the
        // stored preference says.
        Alliance1v1MonsterInfo info = Alliance1v1MapManager.Instance.CurrentMediumMonsterInfo;
        if (info != null)
        {
            _sidePanel.Fold(false, false);
            _sidePanel.Focus(true);
            return;
        }
        
        // The preference key uses the sum of the season id and the round id. For example, season
        // 10 and round 3 give "alliance_1v1_side_panel_fold_flag13".
        long seasonId = ActivityManager.Instance.alliance1v1Data.SignupData.SeasonId + ActivityManager.Instance.alliance1v1Data.RoundId;
        string prefName = "alliance_1v1_side_panel_fold_flag" + seasonId;
        int foldFlag = PlayerPrefsEx.GetIntByUid(prefName, 0);
        // Flag 0 (never stored) unfolds the panel once and stores 2, so later calls leave the fold
        // state alone. Flag 1 unfolds the panel every time, and any other value does nothing.
        if (foldFlag == 0)
        {
            _sidePanel.Fold(false, false);
            PlayerPrefsEx.SetIntByUid(prefName, 2);
        }
        else if (foldFlag == 1)
        {
            _sidePanel.Fold(false, false);
        }
    }
}
