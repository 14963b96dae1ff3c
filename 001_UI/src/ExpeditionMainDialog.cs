/*
 * Shows one expedition layer: its title, the player's progress, a background texture and a
 * horizontal row of cities and chests built from the layer's level list. It also has buttons to
 * move to the neighbouring layers and to upgrade the chests. OnShow reads the layer and level list
 * from the parameter and binds the two component lists to per-index callbacks. It then subscribes
 * to activity-close, expedition-data, item-data and per-second events, refreshes everything and
 * scrolls to the current level. OnHide removes those subscriptions and disposes the lists. Every
 * list callback indexes into _levelInfoList, so that list must be set before any refresh.
 */
using DB;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ExpeditionMainDialog : Dialog
{
    /// <summary>
    /// OnShow reads LayerID to load the layer record and its level list, and copies LevelID into
    /// _currentLevelID.
    /// </summary>
    public class Parameter : UI.Dialog.DialogParameter
    {
        public long LayerID;
        public long LevelID;
        public bool Focus;
    }

    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UILabel _labelLevel;
    [SerializeField]
    private UILabel _labelRemainTime;
    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIComponentList _cityComponentList;
    [SerializeField]
    private UIComponentList _chestComponentList;
    [SerializeField]
    private ExpeditionLines _lines;
    [SerializeField]
    private UIButton _buttonPrev;
    [SerializeField]
    private GameObject _goPrevNotify;
    [SerializeField]
    private GameObject _goPrevVFX;
    [SerializeField]
    private UIButton _buttonNext;
    [SerializeField]
    private GameObject _goNextNotify;
    [SerializeField]
    private GameObject _goNextVFX;
    [SerializeField]
    private UITexture _texBackground;
    [SerializeField]
    private UIButton _buttonUpgrade;
    [SerializeField]
    private GameObject _goUpgradeEffect;
    [SerializeField]
    private UILabel _labelUpgrade;
    /// <summary>
    /// Horizontal distance between neighbouring cities. Chests sit half of it to the right of each
    /// city, and both margins are also handed to the connecting lines.
    /// </summary>
    [SerializeField]
    private float MARGIN_X = 400f;
    /// <summary>
    /// Vertical span of the city row: cities are placed at plus or minus half of this value.
    /// </summary>
    [SerializeField]
    private float MARGIN_Y = 400f;

    private bool _isOpen = true;
    /// <summary>
    /// Seeded from the parameter and replaced whenever a city reports a selection through
    /// OnSelectCity.
    /// </summary>
    private long _currentLevelID;
    private ExpeditionLayerInfo _currentLayerInfo;
    private List<ExpeditionLayerInfo> _layerInfoList;
    private List<ExpeditionMainInfo> _levelInfoList;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        _isOpen = true;
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        Parameter content = orgParam as Parameter;

        _labelTitle.text = Utils.XLAT(ExpeditionManager.Instance.GroupInfo.Title);

        // When the parameter is not a Parameter, the layer fields keep the values from the
        // previous show.
        if (content != null)
        {
            _currentLevelID = content.LevelID;
            _currentLayerInfo = ConfigManager.inst.DB_Expedition_Layer.GetData(content.LayerID);
            _layerInfoList = ExpeditionManager.Instance.GetLayerListMyGroup();
            _levelInfoList = ExpeditionManager.Instance.GetLevelListByLayer(content.LayerID);
        }

        // SetCity binds level data by index, while InitializeCity and DisposeCity run once per
        // spawned object. The reposition callbacks lay the items out along the row.
        _cityComponentList.Initialize(SetCity, InitializeCity, DisposeCity);
        _cityComponentList.SetReposition(OnRepositionCity);

        _chestComponentList.Initialize(SetChest);
        _chestComponentList.SetReposition(OnRepositionChest);

        // Each of these handlers is removed again in OnHide, so showing the dialog twice does not
        // double the callbacks.
        ExpeditionManager.Instance.OnActivityClose += ActivityCloseHandler;
        DBManager.inst.DB_Expedition.onDataChanged += RequestCombatHandler;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;

        // The per-second event is only attached when the oscillator exists, and OnHide checks the
        // same condition before detaching.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent += OnSecond;
        }

        // The content is filled before the panel rect is set and Focus runs, so the lists already
        // hold children to scroll to.
        UpdateUI();

        // Resets the scroll panel's clip rectangle to its own window size, anchored at the origin.
        Vector2 viewSize = _scrollView.panel.GetWindowSize();
        _scrollView.panel.SetRect(0, 0, viewSize.x, viewSize.y);

        Focus();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);

        // Clears the shared static selection so that a later background click cannot act on a city
        // from this hidden dialog.
        ExpeditionCityComponent.Current = null;

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }

        ExpeditionManager.Instance.OnActivityClose -= ActivityCloseHandler;
        DBManager.inst.DB_Expedition.onDataChanged -= RequestCombatHandler;
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;

        _cityComponentList.Dispose();
        _chestComponentList.Dispose();
    }

    public override void OnBackButtonPress()
    {
        // The base back behaviour runs only once the cloud covers the screen, and the cloud is
        // poked away first.
        UIManager.inst.Cloud.CoverCloud(() =>
        {
            UIManager.inst.Cloud.PokeCloud(null);
            base.OnBackButtonPress();
        });
    }

    public override void OnCloseButtonPress()
    {
        UIManager.inst.Cloud.CoverCloud(() =>
        {
            UIManager.inst.Cloud.PokeCloud(null);
            base.OnCloseButtonPress();
        });
    }

    private void OnSecond(int second)
    {
        // Time left until the end of today in UTC. It drives the countdown, turns red below 1800
        // and leaves the dialog when it reaches zero.
        long ticks = NetServerTime.inst.TodayLeftTimeUTC();

        string time = Utils.FormatTime(ticks, false, false, true);
        // The "0" placeholder in the localized text is replaced by the formatted remaining time.
        _labelRemainTime.text = Utils.XLAT("event_hero_crucible_reset_remaining", "0", time);
        _labelRemainTime.color = ticks < 1800L ? ColorConstant.Red : ColorConstant.Green;

        // For example, a value of 1799 shows the label in red, and a value of 0 or less returns to
        // the previous dialog.
        if (ticks <= 0L)
        {
            UIManager.inst.BackToPreDlg(null, null);
        }
    }

    /// <summary>
    /// Does nothing when there is no next layer, and shows a toast instead of switching when that
    /// layer is locked. Unlike UpdateUI, the switch does not call OnSecond.
    /// </summary>
    public void OnNextClick()
    {
        ExpeditionLayerInfo nextLayerInfo = ExpeditionManager.Instance.GetNextLayerInfo(_currentLayerInfo.internalId);

        if (nextLayerInfo != null)
        {
            if (!ExpeditionManager.Instance.CheckLayerUnlocked(nextLayerInfo.internalId))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_hero_crucible_complete_previous_challenge"), null, 3f, false);
                return;
            }
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                UIManager.inst.Cloud.PokeCloud(null);

                // The layer and level list are swapped inside the cloud callback, so the redraw
                // happens while the screen is covered.
                _currentLayerInfo = nextLayerInfo;
                _levelInfoList = ExpeditionManager.Instance.GetLevelListByLayer(_currentLayerInfo.internalId);
                UpdateContent();
                UpdateButtons();
                UpdateUpgradeEffect();

                Focus();
            });
        }
    }

    public void OnPrevClick()
    {
        // Mirrors OnNextClick for the previous layer, with the same lock check and cloud
        // transition.
        ExpeditionLayerInfo prevLayerInfo = ExpeditionManager.Instance.GetPrevLayerInfo(_currentLayerInfo.internalId);

        if (prevLayerInfo != null)
        {
            if (!ExpeditionManager.Instance.CheckLayerUnlocked(prevLayerInfo.internalId))
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_hero_crucible_complete_previous_challenge"), null, 3f, false);
                return;
            }
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                UIManager.inst.Cloud.PokeCloud(null);

                _currentLayerInfo = prevLayerInfo;
                _levelInfoList = ExpeditionManager.Instance.GetLevelListByLayer(_currentLayerInfo.internalId);
                UpdateContent();
                UpdateButtons();
                UpdateUpgradeEffect();

                Focus();
            });
        }
    }

    public void OnUpgradeClick()
    {
        // Removes the hint that FocusUpgrade mounts on this button before opening the upgrade
        // popup for the current layer.
        LinkerHub.Instance.DisposeHint(_buttonUpgrade.transform);
        UIManager.inst.OpenPopup("Expedition/ExpeditionChestUpgradePopup", new ExpeditionChestUpgradePopup.Parameter
        {
            LayerID = _currentLayerInfo.internalId
        });
    }

    public void OnBenefitClick()
    {
        UIManager.inst.OpenPopup("Expedition/ExpeditionBenefitPopup", null);
    }

    public void OnBackgroundClick()
    {
        // A click on empty map deselects whichever city is currently selected, if any.
        if (ExpeditionCityComponent.Current != null)
        {
            ExpeditionCityComponent.Current.Select(false);
        }
    }

    public void ActivityCloseHandler()
    {
        // Closes all popups first and then this dialog once the activity ends.
        UIManager.inst.CloseAllPopup(null);
        UIManager.inst.CloseDlg();
    }

    private void RequestCombatHandler(ExpeditionData data)
    {
        // Any change to expedition data triggers a full redraw of the content, buttons and upgrade
        // state.
        UpdateUI();
    }

    private void OnItemDataChanged(long itemID)
    {
        UpdateUpgradeEffect();
    }

    private void UpdateUI()
    {
        UpdateContent();
        UpdateButtons();
        UpdateUpgradeEffect();
        // Updates the countdown immediately instead of waiting for the next second tick.
        OnSecond(0);
    }

    private void UpdateContent()
    {
        string progressString = string.Empty;
        // When the layer is not passed, the progress comes from the manager's CurrentLevel rather
        // than from this layer's list. For example, Level 3 with 10 levels shows "(2/10)", and
        // with no current level it shows "(0/10)".
        bool passed = ExpeditionManager.Instance.CheckLayerPassed(_currentLayerInfo.internalId);

        if (!passed)
        {
            ExpeditionMainInfo levelInfo = ExpeditionManager.Instance.CurrentLevel;
            long index = levelInfo != null ? levelInfo.Level - 1 : 0;
            progressString = string.Format("({0}/{1})", index.ToString(), _levelInfoList.Count.ToString());
        }
        else
        {
            progressString = " " + Utils.XLAT("id_chapter_completed");
        }

        _labelLevel.text = Utils.XLAT("trial_current_stage_level", "0", _currentLayerInfo.Layer.ToString()) + " " + progressString;

        BuilderFactory.Instance.HandyBuild(_texBackground, "Texture/Expedition/" + _currentLayerInfo.Background, null);

        // Both lists are sized to the level count, so city i, chest i and line point i all
        // describe _levelInfoList[i].
        _cityComponentList.SetData(_levelInfoList.Count, false);
        _chestComponentList.SetData(_levelInfoList.Count, false);
        _lines.SetData(MARGIN_X, MARGIN_Y, _levelInfoList);
    }

    private void UpdateButtons()
    {
        // A neighbour button is hidden when no neighbour layer exists, and grayed without its VFX
        // when that layer is locked. The notify dot is only updated while its button is shown.
        ExpeditionLayerInfo prevLayerInfo = ExpeditionManager.Instance.GetPrevLayerInfo(_currentLayerInfo.internalId);
        ExpeditionLayerInfo nextLayerInfo = ExpeditionManager.Instance.GetNextLayerInfo(_currentLayerInfo.internalId);
        bool showPrev = prevLayerInfo != null;
        bool showNext = nextLayerInfo != null;
        Utils.SetActive(_buttonPrev.gameObject, showPrev);
        Utils.SetActive(_buttonNext.gameObject, showNext);

        bool prevUnlock = prevLayerInfo != null && ExpeditionManager.Instance.CheckLayerUnlocked(prevLayerInfo.internalId);
        bool nextUnlock = nextLayerInfo != null && ExpeditionManager.Instance.CheckLayerUnlocked(nextLayerInfo.internalId);
        _buttonPrev.GetComponent<UIButtonGray>().SetGray(!prevUnlock, false);
        _buttonNext.GetComponent<UIButtonGray>().SetGray(!nextUnlock, false);

        Utils.SetActive(_goPrevVFX, prevUnlock);
        Utils.SetActive(_goNextVFX, nextUnlock);

        if (showPrev)
        {
            bool showPrevNotify = ExpeditionManager.Instance.CheckLayerNotify(true, prevLayerInfo);
            Utils.SetActive(_goPrevNotify, showPrevNotify);
        }

        if (showNext)
        {
            bool showNextNotify = ExpeditionManager.Instance.CheckLayerNotify(false, nextLayerInfo);
            Utils.SetActive(_goNextNotify, showNextNotify);
        }
    }

    private void UpdateUpgradeEffect()
    {
        // The upgrade button appears only while the layer is NotUpgraded. Its effect and label
        // switch according to whether an upgrade is possible right now.
        ExpeditionData.LayerState state = ExpeditionManager.Instance.GetLayerState(_currentLayerInfo.internalId);

        if (state == ExpeditionData.LayerState.NotUpgraded)
        {
            _buttonUpgrade.gameObject.SetActive(true);
            if (ExpeditionManager.Instance.CheckCanUpgrade(_currentLayerInfo.internalId))
            {
                _goUpgradeEffect.SetActive(true);
                _labelUpgrade.text = Utils.XLAT("event_hero_crucible_chest_can_upgrade");
            }
            else
            {
                _goUpgradeEffect.SetActive(false);
                _labelUpgrade.text = Utils.XLAT("event_hero_crucible_upgrade_button");
            }
        }
        else
        {
            _buttonUpgrade.gameObject.SetActive(false);
        }
    }

    private void InitializeCity(int index, GameObject go)
    {
        ExpeditionCityComponent cityComponent = go.GetComponent<ExpeditionCityComponent>();
        cityComponent.Initialize(OnSelectCity);
    }

    private void DisposeCity(int index, GameObject go)
    {
        ExpeditionCityComponent cityComponent = go.GetComponent<ExpeditionCityComponent>();
        cityComponent.Dispose();
    }

    private void SetCity(int index, GameObject go)
    {
        ExpeditionMainInfo levelInfo = _levelInfoList[index];
        ExpeditionCityComponent cityComponent = go.GetComponent<ExpeditionCityComponent>();
        cityComponent.SetData(levelInfo);
    }

    private void SetChest(int index, GameObject go)
    {
        ExpeditionMainInfo levelInfo = _levelInfoList[index];
        ExpeditionChestComponent chestComponent = go.GetComponent<ExpeditionChestComponent>();
        chestComponent.SetData(levelInfo);
    }

    /// <summary>
    /// A null level is ignored and keeps the previous selection.
    /// </summary>
    private void OnSelectCity(ExpeditionMainInfo levelInfo)
    {
        if (levelInfo != null)
        {
            _currentLevelID = levelInfo.internalId;
        }
    }

    /// <summary>
    /// Cities alternate sides by their Y field. With both margins at 400, index 0 with Y 0 lands at
    /// (0, 200), and index 1 with any other Y lands at (400, -200).
    /// </summary>
    private void OnRepositionCity(int index, Transform trans)
    {
        ExpeditionMainInfo mainInfo = _levelInfoList[index];
        float offset = mainInfo.Y == 0L ? 1 : -1;
        trans.localPosition = new Vector3(MARGIN_X * index, MARGIN_Y * 0.5f * offset, 0f);
        trans.localScale = Vector3.one;
    }

    private void OnRepositionChest(int index, Transform trans)
    {
        ExpeditionMainInfo mainInfo = _levelInfoList[index];
        // With MARGIN_X 400, chest i lands at (200 + 400i, 0), midway between city i and city i+1.
        trans.localPosition = new Vector3(MARGIN_X * 0.5f + MARGIN_X * index, 0f, 0f);
        trans.localScale = Vector3.one;
    }

    /// <summary>
    /// On an unfinished layer, the view scrolls to the manager's current level without selecting
    /// it. On a passed layer, it scrolls to the last city. If the current level is not in this
    /// layer's list, FocusCity finds no index and nothing scrolls.
    /// </summary>
    private void Focus()
    {
        bool passed = ExpeditionManager.Instance.CheckLayerPassed(_currentLayerInfo.internalId);
        if (!passed)
        {
            ExpeditionMainInfo levelInfo = ExpeditionManager.Instance.CurrentLevel;
            FocusCity(levelInfo.internalId, false);
        }
        else
        {
            _cityComponentList.FocusChild(_levelInfoList.Count - 1);
        }
    }

    /// <summary>
    /// Linear search by internalId. An unknown id does nothing; otherwise the list scrolls to that
    /// child and, when select is true, selects its city component.
    /// </summary>
    public void FocusCity(long levelID, bool select = true)
    {
        int index = -1;
        for (int i = 0; i < _levelInfoList.Count; ++i)
        {
            ExpeditionMainInfo info = _levelInfoList[i];
            if (info.internalId == levelID)
            {
                index = i;
                break;
            }
        }

        if (index >= 0)
        {
            _cityComponentList.FocusChild(index);

            if (select)
            {
                GameObject go = _cityComponentList.GetChild(index);
                ExpeditionCityComponent cityComponent = go.GetComponent<ExpeditionCityComponent>();
                cityComponent.Select(true);
            }
        }
    }

    public void FocusUpgrade()
    {
        // Mounts a hint on the upgrade button, which OnUpgradeClick later removes.
        LinkerHub.Instance.MountHint(_buttonUpgrade.transform, 3, null);
    }
}
