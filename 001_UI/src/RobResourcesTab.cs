/*
 * Runs the rob tab of the ladder season page. InitTab reads the player's ladder data, asks the
 * server for rivals when there are none, and builds one RobItemRender per rival from a hidden
 * template. It then updates the refresh labels and button. A per-second tick redraws those, and
 * server replies to refresh and rob rebuild the rows. Clicking a rival opens the march dialog for
 * that rival. A per-user no-target flag, written here, picks which cooldown text is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class RobResourcesTab : MonoBehaviour {
    public UIButton _refreshBtn;
    public GameObject _template;
    public UIGrid _grid;
    public UIScrollView _scrollView;
    public UILabel _refreshTime;
    public UILabel _centerRefreshTime;
    public UILabel _refreshState;
    public UILabel _noRivalMatched;
    public GameObject _vfx;

    /// <summary>
    /// The template stays hidden; only its copies are shown. Event handlers are added on the first
    /// InitTab only.
    /// </summary>
    public void InitTab() {
        _template.SetActive(false);
        if (!_initialized) {
            _initialized = true;
            AddEventHandler();
        }

        _magicLadderData = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);

        // With no rivals, a closed event shows a toast and returns early, leaving the tab inactive
        // with no rows built.
        if (_magicLadderData.RivalList.Count <= 0) {
            if (MagicLadderManager.Instance.IsClosePushed) {
                UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
                return;
            }

            // Disabling the button and clearing the no-target flag before sending matches what
            // OnRefreshBtnClicked does for a manual refresh.
            _refreshBtn.isEnabled = false;
            PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 0);
            MessageHub.inst.GetPortByAction("magicEnergyLadder:refreshRivals").SendRequest();
        }


        gameObject.SetActive(true);

        InitRobItems();
        UpdateUI();

    }
    /// <summary>
    /// Passing true also removes the tick and server handlers; false only hides the tab and
    /// destroys its rows.
    /// </summary>
    public void DisposeTab(bool closeDlg = false) {
        gameObject.SetActive(false);
        if (closeDlg) {
            RemoveEventHandler();
        }

        ClearData();
    }

    private void AddEventHandler() {
        Oscillator.Instance.secondEvent += OnSecondUpdate;
        MessageHub.inst.GetPortByAction("magicEnergyLadder:refreshRivals").AddEvent(OnRefreshRivalsCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:rob").AddEvent(OnRobCallback);
    }

    private void RemoveEventHandler() {
        Oscillator.Instance.secondEvent -= OnSecondUpdate;
        MessageHub.inst.GetPortByAction("magicEnergyLadder:refreshRivals").RemoveEvent(OnRefreshRivalsCallback);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:rob").RemoveEvent(OnRobCallback);
    }

    /// <summary>
    /// Rows are destroyed before rebuilding, because InitRobItems appends to _renders.
    /// </summary>
    private void ReRespornRobItems() {
        ClearData();
        InitRobItems();
    }

    /// <summary>
    /// The rival count comes from the reply. When the reply lacks the key, the previous count is
    /// kept.
    /// </summary>
    private void OnRefreshRivalsCallback(object data) {
        //刷新玩家
        Hashtable hash = data as Hashtable;
        if (hash != null && hash.ContainsKey("rival_count")) {
            rivalsCount = Utils.TryParseLong(hash, "rival_count", 0);
        }
        _magicLadderData = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        // With zero rivals the rows are not rebuilt, and the flag makes the cooldown text use the
        // no-target wording.
        if (rivalsCount == 0) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_no_opponent"));
            PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 1);

        } else {
            UIManager.inst.toast.Show(Utils.XLAT("event_magic_tower_refresh_success"));
            PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 0);
            if (MagicLadderManager.Instance.RobSuccessTime != 0) {
                MagicLadderManager.Instance.RobSuccessTime = 0;
            }

            ReRespornRobItems();
            UpdateUI();
        }
        // The refresh time is stored with the server timestamp after every reply, whatever the
        // result.
        PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.LAST_REFRESH_TIME_KEY, NetServerTime.inst.ServerTimestamp);
        PlayerPrefsEx.Save();
    }

    private void OnRobCallback(object data) {
        ReRespornRobItems();
    }

    private void OnSecondUpdate(int obj) {
        UpdateUI();
    }

    /// <summary>
    /// Each rival gets one instantiated copy under the grid. The click handler added here is
    /// removed in ClearData.
    /// </summary>
    private void InitRobItems() {
        _magicLadderData = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        List<DB.MagicLadderData.Rival> allDatas = _magicLadderData.RivalList;

        for (int i = 0; i < allDatas.Count; i++) {
            GameObject go = UnityEngine.Object.Instantiate(_template);
            go.transform.parent = _grid.transform;
            go.transform.localPosition = Vector3.zero;
            // Parenting keeps world scale and position, so the local transform is reset to sit
            // cleanly in the grid.
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            RobItemRender render = go.GetComponent<RobItemRender>();
            render.RobBtnClickEvent += OnRobBtnClicked;
            RobItemRender.RobItemRenderData data = new RobItemRender.RobItemRenderData();
            data.rival = allDatas[i];
            render.FeedData(data);
            _renders.Add(render);
        }

        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Remembers the chosen render so DoRob can be used by the march dialog, and passes the rival's
    /// uid to that dialog.
    /// </summary>
    private void OnRobBtnClicked(RobItemRender selected) {
        if (MagicLadderManager.Instance.IsClosePushed) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
            return;
        }

        _currentSelected = selected;

        MagicLadderMarchAllocDlg.Parameter param = new MagicLadderMarchAllocDlg.Parameter();
        param.OnSendMarchHandler = DoRob;
        param.setTroops = false;
        param.isRevenge = false;
        param.rivalUID = _currentSelected.Data.rival.uid;
        UIManager.inst.OpenDlg("MagicLadder/MagicLadderMarchAllocDlg", param, true, true, true);
    }

    private void DoRob() {
    }

    /// <summary>
    /// Also called every second by OnSecondUpdate, so labels and button follow the server clock and
    /// cooldown.
    /// </summary>
    private void UpdateUI() {
        UpdateRefreshBtnState();
        UpdateRefreshTimes();
        if (_renders.Count <= 0) {
            _noRivalMatched.gameObject.SetActive(true);
            _noRivalMatched.text = Utils.XLAT("event_magic_tower_no_opponent");
        } else {
            _noRivalMatched.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Example: with 5 daily refreshes and 2 used, the label reads "3/5".
    /// </summary>
    private void UpdateRefreshTimes() {
        int maxRefreshTimes = MagicLadderManager.Instance.RefreshEnemyCount;
        long usedRefreshTimes = _magicLadderData.DailyRefreshedTimes;
        
        refreshCDParam.Clear();
        refreshCDParam.Add("0", string.Format("{0}/{1}", (maxRefreshTimes - usedRefreshTimes), maxRefreshTimes));
        _refreshTime.text = ScriptLocalization.GetWithPara("event_magic_tower_refresh_chance_today", refreshCDParam);


        // Once all refreshes are used, the text moves to a centered red label and the side label
        // and cooldown state are hidden.
        if (usedRefreshTimes >= maxRefreshTimes) {
            _refreshState.gameObject.SetActive(false);
            _refreshTime.gameObject.SetActive(false);
            _centerRefreshTime.gameObject.SetActive(true);
            _centerRefreshTime.color = Color.red;
            _centerRefreshTime.text = _refreshTime.text;
        } else {
            _refreshTime.gameObject.SetActive(true);
            _centerRefreshTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks run in order. Refreshes used up disables the button. A passed cooldown enables it.
    /// Otherwise the cooldown text is shown.
    /// </summary>
    private void UpdateRefreshBtnState() {
        int maxRefreshTimes = MagicLadderManager.Instance.RefreshEnemyCount;
        long usedRefreshTimes = _magicLadderData.DailyRefreshedTimes;

        if (usedRefreshTimes >= maxRefreshTimes) {
            _refreshBtn.isEnabled = false;
            _vfx.SetActive(false);
            _refreshState.gameObject.SetActive(false);
            return;
        }

        // The cooldown has passed only when server time is strictly greater than RefreshRivalsCD.
        if (NetServerTime.inst.ServerTimestamp > _magicLadderData.RefreshRivalsCD) {
            _refreshBtn.isEnabled = true;
            _vfx.SetActive(true);
            _refreshState.gameObject.SetActive(false);
        } else {
            _refreshBtn.isEnabled = false;
            _vfx.SetActive(false);
            _refreshState.gameObject.SetActive(true);
            refreshCDParam.Clear();
            // A value of 1 means the last refresh found no rivals, and it selects the no-target
            // cooldown text.
            int hasMatchedTargen = PlayerPrefsEx.GetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET);
            if (hasMatchedTargen == 1) {
                refreshCDParam.Add("0", Utils.FormatTime(_magicLadderData.RefreshRivalsCD - NetServerTime.inst.ServerTimestamp, true, true, true));
                _refreshState.text = ScriptLocalization.GetWithPara("event_magic_tower_refresh_cooldown_no_target", refreshCDParam);
            } else {
                // Enough successful robs re-enable refreshing during the cooldown. Example: a
                // threshold of 3 and 3 successes enables the button, but the cooldown text is
                // still filled in.
                if (MagicLadderManager.Instance.RobSuccessTime >= MagicLadderManager.Instance.ResetRefreshRivalTimes) {
                    _refreshBtn.isEnabled = true;
                    _vfx.SetActive(true);
                    _refreshState.gameObject.SetActive(false);
                }
                refreshCDParam.Add("0", Utils.FormatTime(_magicLadderData.RefreshRivalsCD - NetServerTime.inst.ServerTimestamp, true, true, true));
                refreshCDParam.Add("1", MagicLadderManager.Instance.ResetRefreshRivalTimes.ToString());
                _refreshState.text = ScriptLocalization.GetWithPara("event_magic_tower_refresh_cooldown", refreshCDParam);
            }
        }
    }

    /// <summary>
    /// Sends the same refresh request as InitTab. The button stays disabled until UpdateUI
    /// recomputes its state.
    /// </summary>
    public void OnRefreshBtnClicked() {
        if (MagicLadderManager.Instance.IsClosePushed) {
            UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
            return;
        }

        _refreshBtn.isEnabled = false;
        PlayerPrefsEx.SetIntByUid(MagicLadderManager.Instance.REFRESH_RIVALS_NO_TARGET, 0);
        MessageHub.inst.GetPortByAction("magicEnergyLadder:refreshRivals").SendRequest();
    }

    /// <summary>
    /// Each row is unhooked, disposed and destroyed, and the list is emptied.
    /// </summary>
    private void ClearData() {
        for (int i = 0; i < _renders.Count; i++) {
            // Destroy takes effect at the end of the frame, so rows are detached and hidden first
            // so that a rebuild in the same frame does not find them under the grid.
            _renders[i].transform.parent = null;
            _renders[i].gameObject.SetActive(false);
            _renders[i].RobBtnClickEvent -= OnRobBtnClicked;
            _renders[i].Dispose();
            UnityEngine.Object.Destroy(_renders[i].gameObject);
        }
        _renders.Clear();
    }

    /// <summary>
    /// Rows currently shown; they are created by InitRobItems and emptied only by ClearData.
    /// </summary>
    List<RobItemRender> _renders = new List<RobItemRender>();
    DB.MagicLadderData _magicLadderData;
    RobItemRender _currentSelected;
    /// <summary>
    /// A reused dictionary that is cleared before each localized text is built.
    /// </summary>
    private Dictionary<string, string> refreshCDParam = new Dictionary<string, string>();
    private long rivalsCount;
    private bool _initialized = false;
}
