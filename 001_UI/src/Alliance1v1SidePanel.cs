/*
 * Runs the foldable side panel of the alliance 1v1 map, whose monster and building tabs are grids
 * of rows cloned from templates in Initialize. Fold slides the root between two positions. When
 * unfolded, it selects the remembered tab or shows a loading view until the map manager's
 * push-enter data is ready. Handlers added in AddListeners drive refreshes: the per-second tick
 * updates countdowns on the visible tab and ends loading, while cache, cooldown and march events
 * rebuild the visible tab. RemoveListeners undoes each subscription that AddListeners makes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;
using DB;

public class Alliance1v1SidePanel : MonoBehaviour
{
    [SerializeField]
    private Transform _transRoot;
    [SerializeField]
    private GameObject _goTab;
    [SerializeField]
    private GameObject _goMonster;
    [SerializeField]
    private GameObject _goBuilding;
    [SerializeField]
    private GameObject _goLoading;

    [SerializeField]
    private UIButtonBar _tabBar;
    [SerializeField]
    private UIButton _buttonFold;
    [SerializeField]
    private UIButton _buttonUnfold;

    [SerializeField]
    private Alliance1v1SideMonsterComponent _templateMonster;
    [SerializeField]
    private UIGrid _gridMonster;
    [SerializeField]
    private UIScrollView _scrollViewMonster;
    /// <summary>
    /// The panel's own copy of the monster config, reordered by UpdateMonster; row components keep
    /// their grid order and take whichever entry sits at their index.
    /// </summary>
    private List<Alliance1v1MonsterInfo> _monsterInfoList;

    [SerializeField]
    private Alliance1v1SideBuildingComponent _templateBuilding;
    [SerializeField]
    private UIGrid _gridBuilding;
    [SerializeField]
    private UIScrollView _scrollViewBuilding;

    /// <summary>
    /// Values stored in PlayerPrefs to remember whether the panel was last unfolded or folded.
    /// </summary>
    public const int PREF_STATE_NONE = 0;
    public const int PREF_STATE_OPEN = 1;
    public const int PREF_STATE_CLOSE = 2;

    /// <summary>
    /// True while unfolded; _isLoading is true while the unfolded panel waits for push-enter data.
    /// </summary>
    private bool _isShow;
    private bool _isLoading;

    /// <summary>
    /// Root local positions for the folded and unfolded states, and the slide duration used when
    /// Fold animates.
    /// </summary>
    [SerializeField]
    private Vector3 POS_FOLD = new Vector3(-16, 0, 0);
    [SerializeField]
    private Vector3 POS_UNFOLD = new Vector3(-810, 0, 0);
    [SerializeField]
    private float DURATION = 0.3f;

    private List<Alliance1v1SideMonsterComponent> _monsterList = new List<Alliance1v1SideMonsterComponent>();
    private List<Alliance1v1SideBuildingComponent> _buildingList = new List<Alliance1v1SideBuildingComponent>();

    /// <summary>
    /// Remembers the last chosen tab so unfolding reopens it; starts on monsters.
    /// </summary>
    private bool _isMonster = true;

    public void Initialize()
    {
        List<Alliance1v1MonsterInfo> infos = ConfigManager.inst.DB_Alliance1v1Monster.GetInfoList();
        // Copying into a new list means later sorting reorders only this panel's list.
        _monsterInfoList = new List<Alliance1v1MonsterInfo>(infos.Count);
        for (int i = 0; i < infos.Count; i++)
        {
            _monsterInfoList.Add(infos[i]);
        }

        for (int i = 0; i < _monsterInfoList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_gridMonster.gameObject, _templateMonster.gameObject);
            Alliance1v1SideMonsterComponent component = obj.GetComponent<Alliance1v1SideMonsterComponent>();
            Alliance1v1MonsterInfo info = _monsterInfoList[i];
            component.Initialize(info);
            _monsterList.Add(component);
        }

        // The template is hidden only after all clones are made, so the clones start active while
        // the template itself stays out of view.
        _templateMonster.gameObject.SetActive(false);
        _gridMonster.Reposition();

        List<Alliance1v1BuildingsInfo> infos2 = ConfigManager.inst.DB_Alliance1v1Buildings.GetInfoList();
        for (int i = 0; i < infos2.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_gridBuilding.gameObject, _templateBuilding.gameObject);
            Alliance1v1SideBuildingComponent component = obj.GetComponent<Alliance1v1SideBuildingComponent>();
            Alliance1v1BuildingsInfo info = infos2[i];
            component.Initialize(info);
            _buildingList.Add(component);
        }
        _templateBuilding.gameObject.SetActive(false);
        _gridBuilding.Reposition();

        _isShow = false;
        _transRoot.localPosition = POS_FOLD;
    }

    public void AddListeners()
    {
        _tabBar.OnSelectedHandler = OnSelectedHandler;
        // The tick is subscribed only if the Oscillator exists, and the same check guards its
        // removal.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }
        Alliance1v1MapManager.Instance.OnCacheRefreshed += OnCacheRefreshed;
        Alliance1v1MapManager.Instance.OnMonsterCDRefreshed += OnMonsterCDRefreshed;
        DBManager.inst.DB_March.onDataChanged += OnMarchDataChanged;
    }

    public void RemoveListeners()
    {
        _tabBar.OnSelectedHandler = null;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
        Alliance1v1MapManager.Instance.OnCacheRefreshed -= OnCacheRefreshed;
        Alliance1v1MapManager.Instance.OnMonsterCDRefreshed -= OnMonsterCDRefreshed;
        DBManager.inst.DB_March.onDataChanged -= OnMarchDataChanged;
    }

    public bool IsShow
    {
        get
        {
            return _isShow;
        }
    }

    /// <summary>
    /// A state of true folds and false unfolds, so _isShow is its inverse and exactly one of the
    /// fold and unfold buttons is visible.
    /// </summary>
    public void Fold(bool state, bool anim)
    {
        _isShow = !state;

        _buttonFold.gameObject.SetActive(!state);
        _buttonUnfold.gameObject.SetActive(state);

        Vector3 target = state ? POS_FOLD : POS_UNFOLD;
        if (anim)
        {
            TweenPosition tween = TweenPosition.Begin(_transRoot.gameObject, DURATION, target);
            // After the slide ends, the first scroll view under this panel is nudged one unit
            // down.
            tween.SetOnFinished(delegate ()
            {
                UIScrollView scrollView = GetComponentInChildren<UIScrollView>();
                if (scrollView != null)
                {
                    scrollView.MoveRelative(Vector3.down);
                }
            });
        }
        else
        {
            _transRoot.localPosition = target;
        }

        if (_isShow)
        {
            // Without push-enter data, the tabs and both lists are hidden behind the loading view,
            // and OnSecond unfolds the panel again once the data arrives.
            if (Alliance1v1MapManager.Instance.IsPushEnterDataReady)
            {
                Utils.SetActive(_goTab, true);
                Utils.SetActive(_goLoading, false);
                // Resetting to -1 first makes the following assignment a change of index even if
                // the same tab was selected before.
                _tabBar.SelectedIndex = -1;
                if (_isMonster)
                {
                    _tabBar.SelectedIndex = 0;
                    // Opening the monster tab also asks the manager to update low monster marches.
                    Alliance1v1MapManager.Instance.UpdateLowMonsterMarch();
                }
                else
                {
                    _tabBar.SelectedIndex = 1;
                }
            }
            else
            {
                Utils.SetActive(_goTab, false);
                Utils.SetActive(_goMonster, false);
                Utils.SetActive(_goBuilding, false);
                Utils.SetActive(_goLoading, true);
                _isLoading = true;
            }
        }
    }

    public void Focus(bool toggleMonster)
    {
        int index = toggleMonster ? 0 : 1;
        _tabBar.SelectedIndex = index;
    }

    private void OnSelectedHandler(int index)
    {
        if (index == 0)
        {
            OnMonsterTabClick();
        }
        else if (index == 1)
        {
            OnBuildingTabClick();
        }
    }

    public void OnFoldClick()
    {
        Fold(true, true);

        // The preference key suffix is the sum of season ID and round ID; for example, season 5
        // round 2 gives a key ending in 7.
        long seasonId = ActivityManager.Instance.alliance1v1Data.SignupData.SeasonId + ActivityManager.Instance.alliance1v1Data.RoundId;
        string key = "alliance_1v1_side_panel_fold_flag" + seasonId;
        PlayerPrefsEx.SetIntByUid(key, PREF_STATE_CLOSE);
    }

    public void OnUnfoldClick()
    {
        Fold(false, true);

        long seasonId = ActivityManager.Instance.alliance1v1Data.SignupData.SeasonId + ActivityManager.Instance.alliance1v1Data.RoundId;
        string key = "alliance_1v1_side_panel_fold_flag" + seasonId;
        PlayerPrefsEx.SetIntByUid(key, PREF_STATE_OPEN);
    }

    private void OnMonsterTabClick()
    {
        _isMonster = true;
        Utils.SetActive(_goMonster, true);
        Utils.SetActive(_goBuilding, false);
        UpdateMonster();
    }

    private void OnBuildingTabClick()
    {
        _isMonster = false;
        Utils.SetActive(_goMonster, false);
        Utils.SetActive(_goBuilding, true);
        UpdateBuilding();
    }

    /// <summary>
    /// Ticks do nothing while folded. While loading, they poll for push-enter data and then unfold
    /// without animation; otherwise only the visible tab's rows refresh their countdowns.
    /// </summary>
    private void OnSecond(int second)
    {
        if (!_isShow)
        {
            return;
        }
        if (!_isLoading)
        {
            if (_isMonster)
            {
                for (int i = 0; i < _monsterList.Count; i++)
                {
                    Alliance1v1SideMonsterComponent component = _monsterList[i];
                    component.OnSecond();
                }
            }
            else
            {
                for (int i = 0; i < _buildingList.Count; i++)
                {
                    Alliance1v1SideBuildingComponent component = _buildingList[i];
                    component.OnSecond();
                }
            }
        }
        else
        {
            if (Alliance1v1MapManager.Instance.IsPushEnterDataReady)
            {
                _isLoading = false;
                Fold(false, false);
            }
        }
    }

    private void OnCacheRefreshed()
    {
        if (_isShow)
        {
            if (_isMonster)
            {
                UpdateMonster();
            }
            else
            {
                UpdateBuilding();
            }
        }
    }

    private void OnMonsterCDRefreshed()
    {
        if (_isShow)
        {
            if (_isMonster)
            {
                UpdateMonster();
            }
            else
            {
                UpdateBuilding();
            }
        }
        else
        {
            // A cooldown refresh while folded may pop the panel open on the monster tab if a
            // medium monster is present.
            ShowMonsterWhenHide();
        }
    }

    private void OnMarchDataChanged(long marchID)
    {
        if (!_isShow)
        {
            return;
        }

        MarchData data = DBManager.inst.DB_March.Get(marchID);
        // Only the player's own marches, and only while the monster tab is showing, trigger a low
        // monster march update whose callback rebuilds the monster rows.
        if (data.ownerUid == PlayerData.inst.uid && _isMonster)
        {
            Alliance1v1MapManager.Instance.UpdateLowMonsterMarch(delegate() {
                UpdateMonster();
            });
        }
    }

    private void UpdateMonster()
    {
        // When a medium monster is present, medium entries get key 0 and sort ahead of the rest,
        // while type decides all other order and breaks ties; for example, types 1, 2 and 5 with a
        // medium type 3 sort as 3, 1, 2, 5.
        bool mediumAppeared = Alliance1v1MapManager.Instance.CurrentMediumMonsterInfo != null;
        _monsterInfoList.Sort(delegate (Alliance1v1MonsterInfo a, Alliance1v1MonsterInfo b) {
            long v1 = mediumAppeared && a.IsMedium ? 0 : a.type;
            long v2 = mediumAppeared && b.IsMedium ? 0 : b.type;
            if (v1 != v2)
            {
                return Math.Sign(v1 - v2);
            }
            return Math.Sign(a.type - b.type);
        });

        // monster
        for (int i = 0; i < _monsterInfoList.Count; i++)
        {
            Alliance1v1MonsterInfo info = _monsterInfoList[i];
            // Rows are reused by index, so each one is reinitialized with its entry's config
            // before SetData and OnSecond, which keeps widget layout in step with the new order.
            Alliance1v1SideMonsterComponent component = _monsterList[i];
            component.Initialize(info);
            component.SetData();
            component.OnSecond();
        }
        _gridMonster.Reposition();
        // The grid is laid out again for the new order and the scroll view is moved back to its
        // start.
        _scrollViewMonster.ResetPosition();
    }

    private void UpdateBuilding()
    {
        // building
        for (int i = 0; i < _buildingList.Count; i++)
        {
            Alliance1v1SideBuildingComponent component = _buildingList[i];
            component.SetData();
            component.OnSecond();
        }
        // Building rows keep their config order; they only refresh state and rate before the grid
        // is laid out again and scrolled back to its start.
        _gridBuilding.Reposition();
        _scrollViewBuilding.ResetPosition();
    }

    public void ShowMonsterWhenHide()
    {
        // Unfolds on the monster tab only when the manager holds a current medium monster;
        // otherwise the panel stays as it is.
        Alliance1v1MonsterInfo info = Alliance1v1MapManager.Instance.CurrentMediumMonsterInfo;
        if (info != null)
        {
            Fold(false, false);
            Focus(true);
        }
    }
}
