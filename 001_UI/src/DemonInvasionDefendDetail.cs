/*
 * Slide-out panel for the demon invasion event. It lists fortresses 1 to 5 with their defender
 * counts, and the selected fortress's defenders ranked by power. Opening first asks the server for
 * alliance member info; the success callback only sets a flag, and Update then performs the
 * animated slide. A red-dot tip is shown to R4 members when a fortress holds defenders and the
 * current activity period has not been viewed yet. The last viewed period is stored per user in
 * PlayerPrefsEx and updated whenever the panel is shown.
 */
using DB;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;

public class DemonInvasionDefendDetail : MonoBehaviour
{
    [SerializeField]
    private float _foldingTime = 0.3f;

    [SerializeField]
    private UIGrid _tableFortress;
    [SerializeField]
    private DemonInvasionFortressItem _fortresssItem;
    [SerializeField]
    private UIScrollView _scroolViewDefenders;
    [SerializeField]
    private UIGrid _tableDefenders;
    [SerializeField]
    private DemonInvasionDefenderItem _defenderItem;
    [SerializeField]
    private UILabel _labelCurrentSelectInfo;
    [SerializeField]
    private GameObject _rootNoDeffenderTip;
    [SerializeField]
    private GameObject _rootCloseArea;
    [SerializeField]
    private UISprite _spriteToggleShow;
    [SerializeField]
    private GameObject _rootTip;
    [SerializeField]
    private GameObject _rootContent;

    private List<DemonInvasionFortressItem> _allFortressItem = new List<DemonInvasionFortressItem>();
    private List<DemonInvasionDefenderItem> _allDefenderItem = new List<DemonInvasionDefenderItem>();
    /// <summary>
    /// Fortress 1 is selected until the player picks another.
    /// </summary>
    private int _currentSelectFortressId = 1;
    private GameObjectPool _defenderItemPool;
    private const string LastTipTimeKey = "DEMON_INVAISION_LAST_TIP_TIME";
    /// <summary>
    /// -1 means the stored value has not been read yet; LastTipTime loads it on first access.
    /// </summary>
    private int _lastTipTime = -1;

    /// <summary>
    /// Created on first use with the defender template and the defender table as its parent, so
    /// released rows can be reused.
    /// </summary>
    private GameObjectPool DefenderItemPool
    {
        get
        {
            if (_defenderItemPool == null)
            {
                _defenderItemPool = new GameObjectPool();
                _defenderItemPool.Initialize(_defenderItem.gameObject, _tableDefenders.gameObject);
            }
            return _defenderItemPool;
        }
    }

    private DemonInvasionFortressItem CurrentSelectFortressItem
    {
        get
        {
            return _allFortressItem.Find(p => p.FortressId == _currentSelectFortressId);
        }
    }

    /// <summary>
    /// Starts hidden and with no animation, so the panel sits at local x 0 with its content
    /// inactive.
    /// </summary>
    void Awake()
    {
        _rootTip.SetActive(false);
        ToggleShow(false);
    }

    /// <summary>
    /// Refreshes the fortress list and the tip. The defender list is rebuilt only when a fortress
    /// is selected.
    /// </summary>
    public void UpdateUI()
    {
        _fortresssItem.gameObject.SetActive(false);
        _defenderItem.gameObject.SetActive(false);

        UpdateFortressList();
        UpdateRedPointTip();
    }

    private int LastTipTime
    {
        get
        {
            if (_lastTipTime < 0)
            {
                _lastTipTime = PlayerPrefsEx.GetIntByUid(LastTipTimeKey, 0);
            }
            return _lastTipTime;
        }
        // Writes and saves only when the value changes, so showing the panel again in the same
        // period does not touch storage.
        set
        {
            if (_lastTipTime != value)
            {
                _lastTipTime = value;
                PlayerPrefsEx.SetIntByUid(LastTipTimeKey, _lastTipTime);
                PlayerPrefsEx.Save();
            }
        }
    }

    /// <summary>
    /// The do/while(false) block lets each failed condition break out with show still false. All
    /// four checks must pass: R4 membership, at least one fortress with users, existing activity
    /// data, and a stored period different from the current one.
    /// </summary>
    public void UpdateRedPointTip()
    {
        bool show = false;
        do
        {
            if (!Utils.IsR4Member())
            {
                break;
            }

            bool hasUserInFortress = false;
            for (int fortresssId = 1; fortresssId <= 5; ++fortresssId)
            {
                int userAccount = DemonInvasionManager.Instance.GetUserAccountInFortress(fortresssId);
                if (userAccount > 0)
                {
                    hasUserInFortress = true;
                    break;
                }
            }
            if(!hasUserInFortress)
            {
                break;
            }

            AlliancePveActivityData data = ActivityManager.Instance.alliancePveData;
            if (data == null)
            {
                break;
            }

            if (LastTipTime == data.CurrentPeriod)
            {
                break;
            }

            show = true;
        } while (false);

        _rootTip.SetActive(show);
    }

    /// <summary>
    /// While the panel is shown the whole UI is refreshed; while it is folded only the red dot is
    /// updated.
    /// </summary>
    public void OnCastleUserChanged()
    {
        if (IsShown)
        {
            UpdateUI();
        }
        else
        {
            UpdateRedPointTip();
        }
    }

    private void UpdateFortressList()
    {
        for (int fortresssId = 1; fortresssId <= 5; ++fortresssId)
        {
            DemonInvasionFortressItem fortressItem = _allFortressItem.Find(p => p.FortressId == fortresssId);
            // Unity's bool conversion also treats a destroyed item as missing, so a new one is
            // created in its place.
            if (!fortressItem)
            {
                //创建新的item
                GameObject go = GameObject.Instantiate(_fortresssItem.gameObject);
                go.transform.SetParent(_tableFortress.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.SetActive(true);
                fortressItem = go.GetComponent<DemonInvasionFortressItem>();

                _allFortressItem.Add(fortressItem);
            }

            int userAccount = DemonInvasionManager.Instance.GetUserAccountInFortress(fortresssId);
            fortressItem.SetData(fortresssId, userAccount);
            // Every item is deselected and gets the selection handler again, then the current
            // fortress is highlighted after the reposition.
            fortressItem.SetSelected(false);
            fortressItem.OnSelected = OnFortressItemSelected;
        }
        _tableFortress.Reposition();

        if (CurrentSelectFortressItem)
        {
            CurrentSelectFortressItem.SetSelected(true);
        }
    }

    /// <summary>
    /// Returns all existing rows to the pool before filling the list for the selected fortress.
    /// </summary>
    private void UpdateDefenderList()
    {
        foreach (var item in _allDefenderItem)
        {
            if (item)
            {
                DefenderItemPool.Release(item.gameObject);
            }
        }
        _allDefenderItem.Clear();

        if (CurrentSelectFortressItem != null)
        {
            int fortresssId = CurrentSelectFortressItem.FortressId;
            var allDefender = DemonInvasionManager.Instance.GetAllUserInFortress(fortresssId);
            if (allDefender != null)
            {
                List<UserData> allUserData = new List<UserData>();
                foreach (var kv in allDefender)
                {
                    // Users with no UserData entry are left out of the rows, though they still
                    // count in the header total.
                    UserData userData = DBManager.inst.DB_User.Get(kv.Key);
                    if (userData != null)
                    {
                        allUserData.Add(userData);
                    }
                }

                // Highest power first; the rank follows this order starting at 1.
                allUserData.Sort((a, b) =>
                {
                    return b.power.CompareTo(a.power);
                });

                int nRank = 1;
                foreach (var userData in allUserData)
                {
                    GameObject go = DefenderItemPool.Allocate();
                    go.transform.SetParent(_tableDefenders.transform);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.SetActive(true);

                    DemonInvasionDefenderItem defenderItem = go.GetComponent<DemonInvasionDefenderItem>();

                    long time = 0;
                    // If the uid is somehow not in the dictionary, time stays 0.
                    allDefender.TryGetValue(userData.uid, out time);

                    defenderItem.SetData(nRank, userData, time);
                    _allDefenderItem.Add(defenderItem);

                    ++nRank;
                }
            }
        }

        _tableDefenders.Reposition();
        _scroolViewDefenders.ResetPosition();
        // The empty-list tip appears whenever no row was added, including when no fortress is
        // selected.
        _rootNoDeffenderTip.SetActive(_allDefenderItem.Count <= 0);
    }

    private void UpdateCurrentFortressInfo()
    {
        if (CurrentSelectFortressItem != null)
        {
            var allDefender = DemonInvasionManager.Instance.GetAllUserInFortress(CurrentSelectFortressItem.FortressId);
            _labelCurrentSelectInfo.text = ScriptLocalization.GetWithPara("march_demon_invade_fortress_troops", new Dictionary<string, string>
            {
                {"0", CurrentSelectFortressItem.FortressId.ToString()},
                {"1", (allDefender == null ? 0 : allDefender.Count).ToString()}
            }, true);
            UpdateDefenderList();
        }
    }

    /// <summary>
    /// The previous item is deselected only if it is a different one; the new item's own highlight
    /// is not set here.
    /// </summary>
    private void OnFortressItemSelected(DemonInvasionFortressItem fortressItem)
    {
        if (CurrentSelectFortressItem && CurrentSelectFortressItem != fortressItem)
        {
            CurrentSelectFortressItem.SetSelected(false);
        }

        _currentSelectFortressId = fortressItem.FortressId;
        UpdateCurrentFortressInfo();
    }

    /// <summary>
    /// Showing waits for the member info request to succeed; a failed request leaves the panel
    /// folded. Hiding happens at once with animation.
    /// </summary>
    public void OnButtonFoldClicked()
    {
        bool show = !IsShown;
        if (show)
        {
            Hashtable postData = new Hashtable();
            postData["alliance_id"] = PlayerData.inst.allianceId;
            RequestManager.inst.SendRequest(
            "Alliance:getAllianceMemberInfo", postData,
            (bool result, object data) =>
            {
                if (result)
                {
                    _requestShow = true;
                }
            }, true);
        }
        else
        {
            ToggleShow(false, true);
        }
    }

    private bool _requestShow = false;
    /// <summary>
    /// Turns the flag set by the request callback into the actual animated show.
    /// </summary>
    private void Update()
    {
        if (_requestShow)
        {
            _requestShow = false;
            ToggleShow(true, true);
        }
    }

    /// <summary>
    /// During a hide animation the content stays active until OnAnimationComplete, so this still
    /// reports shown.
    /// </summary>
    private bool IsShown { get { return _rootContent.activeSelf; } }

    private void ToggleShow(bool show, bool showAnimation = false)
    {
        // Content is activated first so it stays visible while sliding out. Showing also records
        // the current period, which hides the red dot on the next tip update.
        _rootContent.SetActive(true);
        if (show)
        {
            AlliancePveActivityData data = ActivityManager.Instance.alliancePveData;
            if (data != null)
            {
                LastTipTime = (int)data.CurrentPeriod;
            }
            UpdateUI();
        }

        UIWidget w = GetComponent<UIWidget>();
        float viewWidth = w.width;
        // Shown means shifted left by the widget's own width, e.g. -400 for a 400-wide widget;
        // hidden means back at 0.
        var curPos = show ? new Vector3(-viewWidth, 0, 0) : Vector3.zero;
        if (showAnimation)
        {
            Hashtable item = new Hashtable();
            item.Add("position", curPos);
            item.Add("islocal", true);
            item.Add("time", _foldingTime);
            item.Add("easetype", iTween.EaseType.linear);
            // iTween calls OnAnimationComplete by name on this object with the show flag, so that
            // method must stay public under this name.
            item.Add("oncomplete", "OnAnimationComplete");
            item.Add("oncompleteparams", show);
            iTween.MoveTo(gameObject, item);
        }
        else
        {
            transform.localPosition = curPos;
            OnAnimationComplete(show);
        }
        _spriteToggleShow.spriteName = show ? "button_timers_close" : "button_timers_open";
        _rootCloseArea.SetActive(show);
    }

    /// <summary>
    /// Sets the content's final active state, whether called by iTween or directly.
    /// </summary>
    public void OnAnimationComplete(bool show)
    {
        _rootContent.SetActive(show);
    }
}
