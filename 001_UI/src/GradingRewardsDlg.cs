/*
 * Shows a browsable list of magic ladder gradings and, for the picked one, its icon, effect, name
 * and cup threshold, plus one of two tabs with rewards or productivity. Opening builds one item
 * per config row, then selects the player's current grading or the first one, and centers the list
 * on it. Every selection goes through OnItemSelected, which refreshes the header and rebuilds
 * whichever tab the button bar currently shows; tab switches reuse the stored selection. Closing
 * unsubscribes, destroys every item and the effect, and stops a pending centering.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UI;

public class GradingRewardsDlg : UI.Dialog
{
    public UITexture _gradingImage;
    public UILabel _gradingName;
    public UILabel _cupCount;
    public UIScrollView _scrollView;
    public UIGrid _grid;
    public GameObject _gradingTemplate;
    public GradingRewardsTab _rewardsTab;
    public GradingProductivityTab _productivityTab;
    public UIButtonBar _uiButtonBar;
    public UILabel _rewardSelectedTabName;
    public UILabel _rewardUnSelectedTabName;
    public UILabel _productivitySelectedName;
    public UILabel _productivityUnSelectedName;
    public UICenterOnChild _uiCenterOnChild;

    /// <summary>
    /// Grading whose details are shown; null until the first selection and afterwards only replaced
    /// by another selection.
    /// </summary>
    private GradingItemRender _currentSelected;
    /// <summary>
    /// Button bar index last chosen: 0 means the rewards tab, any other value the productivity tab;
    /// starts at 0.
    /// </summary>
    private int _currentIndex;

    /// <summary>
    /// Items created by InitAllGradings in config order; ClearData destroys them and empties the
    /// list.
    /// </summary>
    private List<GradingItemRender> _renders = new List<GradingItemRender>();

    /// <summary>
    /// Instantiated effect parented under the grading image; at most one exists at a time because
    /// UpdateGradingInfo deletes it before making a new one.
    /// </summary>
    private GameObject _selectedVfx;

    /// <summary>
    /// Render waiting for the delayed centering; LateCenterOn clears it so the centering happens
    /// only once.
    /// </summary>
    private GradingItemRender _currentCentered;

    private Coroutine _moveCoroutine;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // The template stays hidden; only its clones are shown in the grid.
        _gradingTemplate.SetActive(false);
        AddEventHandler();
        InitAllGradings();
        // Runs after InitAllGradings because choosing a default item needs the renders already
        // built.
        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        RemoveEventHandler();
        ClearData();
        // A pending delayed centering is stopped so LateCenterOn does not run against items that
        // ClearData has just destroyed.
        if(null != _moveCoroutine)
        {
            Utils.StopCoroutine(_moveCoroutine);
        }
    }

    private void AddEventHandler()
    {
        _uiButtonBar.OnSelectedHandler += OnSelectChanged;
    }

    private void RemoveEventHandler()
    {
        _uiButtonBar.OnSelectedHandler -= OnSelectChanged;
    }

    /// <summary>
    /// Keeps only the chosen tab alive: the other one is disposed and hidden, then the chosen one
    /// is rebuilt for the current selection.
    /// </summary>
    private void OnSelectChanged(int index)
    {
        _currentIndex = index;
        if(0 == index)
        {
            _productivityTab.DisposeTab();
            _rewardsTab.InitTab(_currentSelected);
        }
        else
        {
            _rewardsTab.DisposeTab();
            _productivityTab.InitTab(_currentSelected);
        }
    }

    private void UpdateUI()
    {
        _uiButtonBar.SelectedIndex = 0;
        SelectDefaultItem();
    }

    private void InitAllGradings()
    {
        var infoList = ConfigManager.inst.DB_MagicEnergyLadder.GetDatas();
        for (int i = 0; i < infoList.Count; i++)
        {
            // Each clone is parented to the grid with reset local position and scale; the
            // Reposition call after the loop lays them out.
            var go = GameObject.Instantiate(_gradingTemplate);
            go.transform.parent = _grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            var render = go.GetComponent<GradingItemRender>();
            // Every item reports clicks back here; ClearData removes this handler before
            // destroying the item.
            render.ItemSelectEvent += OnItemSelected;
            GradingItemRender.GradingItemRenderData data = new GradingItemRender.GradingItemRenderData();
            data.magicLadderInfo = infoList[i];
            render.FeedData(data);
            _renders.Add(render);
        }

        _grid.Reposition();

        _scrollView.ResetPosition();
    }

    private void SelectDefaultItem()
    {
        GradingItemRender defaultItem = null;
        
        // The player's ladder record gives a grading rank, which is mapped to a config row and
        // then to the item with the same internalId.
        var ladderData = DB.DBManager.inst.DB_MagicLadder.Get(PlayerData.inst.uid);
        if (null != ladderData)
        {
            var ladderInfo = ConfigManager.inst.DB_MagicEnergyLadder.GetByRank(ladderData.Grading);
            if (null != ladderInfo)
            {
                for (int i = 0; i < _renders.Count; i++)
                {
                    // Non-matching items have their current-grade marker hidden; the match shows
                    // it only while the season is open.
                    if (_renders[i].Data.magicLadderInfo.internalId == ladderInfo.internalId)
                    {
                        defaultItem = _renders[i];
                    }
                    else
                    {
                        _renders[i].ShowCurrentGrade(false);
                    }
                }
                // If the rank has no config row or no matching item, nothing is selected and the
                // tabs stay empty.
                if (null != defaultItem)
                {
                    OnItemSelected(defaultItem);
                    PositionScrollView(defaultItem);
                    if (MagicLadderManager.Instance.IsSeasonOpened)
                    {
                        defaultItem.ShowCurrentGrade(true);
                    }
                    else
                    {
                        defaultItem.ShowCurrentGrade(false);
                    }
                }
            }
        }
        else
        {
            // With no ladder record the first item becomes the default, so this branch needs the
            // config table to have at least one row.
            defaultItem = _renders[0];
            OnItemSelected(defaultItem);
            PositionScrollView(defaultItem);
        }
    }

    private void PositionScrollView(GradingItemRender render)
    {
        // OnItemSelected already centers at once; this schedules a second centering 0.05 seconds
        // later. If called again before it fires, the field is overwritten, so the later render is
        // the one centered.
        _currentCentered = render;
        _moveCoroutine = Utils.ExecuteInSecs(0.05f, LateCenterOn);
        
    }

    private void LateCenterOn()
    {
        if (null != _currentCentered)
        {
            _uiCenterOnChild.CenterOn(_currentCentered.transform);
            _currentCentered = null;
        }
    }

    /// <summary>
    /// Picking the item that is already selected skips the refresh and only re-centers; any other
    /// item clears the old highlight, sets the new one and refreshes header and tab.
    /// </summary>
    private void OnItemSelected(GradingItemRender obj)
    {
        if (null == _currentSelected)
        {
            _currentSelected = obj;
            _currentSelected.Selected = true;
            RefreshCurrentGradingInfo(_currentSelected);
        }
        else if (_currentSelected != obj)
        {
            _currentSelected.Selected = false;
            _currentSelected = obj;
            _currentSelected.Selected = true;
            RefreshCurrentGradingInfo(_currentSelected);
        }
        _uiCenterOnChild.CenterOn(_currentSelected.transform);
    }

    private void RefreshCurrentGradingInfo(GradingItemRender obj)
    {
        if (null != obj)
        {
            UpdateGradingInfo(obj);
            UpdateGradingRewards(obj);
            UpdateGradingProductivity(obj);
        }
    }

    private void SetVFX(GradingItemRender obj)
    {
        if (null == _selectedVfx)
        {
            // HandyLoad returns the effect prefab, which is then replaced in the same field by its
            // instance; when nothing loads, the field stays falsy and no effect is shown.
            _selectedVfx = AssetManager.Instance.HandyLoad(obj.Data.magicLadderInfo.VfxPath, typeof(GameObject)) as GameObject;
            if (_selectedVfx)
            {
                _selectedVfx = GameObject.Instantiate(_selectedVfx);
                _selectedVfx.transform.parent = _gradingImage.transform;
                _selectedVfx.transform.localPosition = Vector3.zero;
                _selectedVfx.transform.localScale = Vector3.one;
                _selectedVfx.SetActive(true);
                ParticleScaler scaler = _selectedVfx.GetComponent<ParticleScaler>();
                // The effect's particles are drawn at twice their scale inside the grading image.
                scaler.particleScale = 2f;

            }
        }
    }

    private void DeleteVFX()
    {
        if (null != _selectedVfx)
        {
            GameObject.Destroy(_selectedVfx);
            _selectedVfx = null;
        }
    }

    private void UpdateGradingInfo(GradingItemRender obj)
    {
        // DeleteVFX must run before SetVFX, because SetVFX does nothing while an effect already
        // exists.
        BuilderFactory.Instance.HandyBuild(_gradingImage, obj.Data.magicLadderInfo.GradingIcon, null, true, false, string.Empty);
        DeleteVFX();
        SetVFX(obj);

        _gradingName.text = obj.Data.magicLadderInfo.GradingLocName;
        // For example, a minCupCount of 1200 shows as ">=1200".
        _cupCount.text = ">=" + obj.Data.magicLadderInfo.minCupCount.ToString();
    }

    private void UpdateGradingRewards(GradingItemRender obj)
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        // The localized text takes the grading name as its parameter "0"; the selected and
        // unselected tab labels get the same string.
        para.Add("0", obj.Data.magicLadderInfo.GradingLocName);
        _rewardUnSelectedTabName.text = _rewardSelectedTabName.text = ScriptLocalization.GetWithPara("event_magic_tower_rank_rewards", para, true);

        // The rewards tab is rebuilt only while it is the visible one; otherwise OnSelectChanged
        // builds it when the user switches to it.
        if (0 == _currentIndex)
        {
            _rewardsTab.DisposeTab();
            _rewardsTab.InitTab(_currentSelected);
        }
    }

    private void UpdateGradingProductivity(GradingItemRender obj)
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        para.Add("0", obj.Data.magicLadderInfo.GradingLocName);
        _productivityUnSelectedName.text = _productivitySelectedName.text = ScriptLocalization.GetWithPara("event_magic_tower_production", para, true); 
        // The same rule holds for the productivity tab, shown at index 1.
        if(1 == _currentIndex)
        {
            _productivityTab.DisposeTab();
            _productivityTab.InitTab(_currentSelected);
        }
    }

    public void OnLeftArrowClicked()
    {
    }

    public void OnRightArrowClicked()
    {
    }

    private void ClearData()
    {
        for (int i = 0; i < _renders.Count; i++)
        {
            // Each item is detached from the grid, hidden, unsubscribed and disposed before being
            // destroyed, and the list is emptied once the loop ends so the next open starts from
            // nothing.
            _renders[i].transform.parent = null;
            _renders[i].gameObject.SetActive(false);
            _renders[i].ItemSelectEvent -= OnItemSelected;
            _renders[i].Dispose();
            GameObject.Destroy(_renders[i].gameObject);
        }
        _renders.Clear();
        DeleteVFX();
    }
}
