// 精灵王英雄 手册 武器显示界面

using System.Collections.Generic;
using System;

using UI;
using UnityEngine;

/// <summary>
/// 精灵王英雄 手册 武器显示界面
/// </summary>
public class HeroInventoryArtifactView : MonoBehaviour {

    [SerializeField]
    private UIScrollView _scrollView;

    [SerializeField]
    private UITable _table;

    [SerializeField]
    private GameObject _itemPrefab;

    [SerializeField]
    private GameObject _objNoHint;

    private TemplateAutoGenerator _autoGenerator;

    private long _legendId;

    /// <summary>
    /// Set at the end of UpdateUI so that LateUpdate repositions the container once, after the rows
    /// have laid out.
    /// </summary>
    private bool _lateClickFlag;

    /// <summary>
    /// Supplied by Show and cleared by Hide; artifact clicks from every row are routed to it.
    /// </summary>
    public Action<int, object> _onArtifactClick;

    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show(long legendId, Action<int, object> callback = null) {
        // The view is activated before it is built because GetComponentsInChildren skips inactive
        // objects by default; the default-selection search in UpdateUI needs the sub slots to be
        // active.
        NGUITools.SetActive(this.gameObject, true);
        this._legendId = legendId;
        this._onArtifactClick = callback;
        this.UpdateUI();
    }

    public void Hide() {
        NGUITools.SetActive(this.gameObject, false);
        ClearData();
        this._onArtifactClick = null;
    }

    private void ClearData() {
        if (_autoGenerator != null) {
            _autoGenerator.Clear();
            _autoGenerator.RemoveEvent("OnArtifactSlotClick");
        }
    }

    /// <summary>
    /// Keeps only artifacts whose quality maps to a non-empty spine animation that differs from the
    /// hero's default. For example, with default "A", a quality mapped to "A" is dropped and one
    /// mapped to "B" is kept. Returns an empty list, never null, when the input or the hero config
    /// is missing.
    /// </summary>
    private List<ParliamentHeroArtifactInfo> FilterArtifactList(List<ParliamentHeroArtifactInfo> artifactList) {
        List<ParliamentHeroArtifactInfo> newList = new List<ParliamentHeroArtifactInfo>();
        if (artifactList != null) {
            ParliamentHeroInfo parliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_legendId);
            if (parliamentHeroInfo != null) {
                for (int i = 0; i < artifactList.Count; i++) {
                    string spineAnimation = parliamentHeroInfo.GetSpineAnimationByQuality(artifactList[i].quality);
                    if (!string.IsNullOrEmpty(spineAnimation)) {
                        if (string.IsNullOrEmpty(parliamentHeroInfo.spineAnimationDefault) || !parliamentHeroInfo.spineAnimationDefault.Equals(spineAnimation)) {
                            newList.Add(artifactList[i]);
                        }
                    }
                }
            }
        }
        return newList;
    }

    /// <summary>
    /// Updates the user interface.
    /// </summary>
    private void UpdateUI() {
        List<long> stageList = new List<long>();
        // 精灵王英雄武器表内武器数据
        List<ParliamentHeroArtifactInfo> artifactList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetArtifactInfoListByHeroInternalId(_legendId);

        // 过滤掉默认动画
        artifactList = FilterArtifactList(artifactList);

        // 筛选出等级列表
        if(artifactList != null) {
            // Collects distinct tiers: stages 2, 1, 2, 3 become 2, 1, 3, and the sort below turns
            // that into 1, 2, 3.
            for (int i = 0; i < artifactList.Count; i++) {
                if (!stageList.Contains(artifactList[i].stage))
                    stageList.Add(artifactList[i].stage);
            }
        }

        stageList.Sort((long a,long b) => a.CompareTo(b));

        ClearData();
        // 显示无武器界面
        NGUITools.SetActive(_objNoHint, artifactList == null || artifactList.Count <= 0);

        // One HeroInventoryArtifactSlot row is created per tier, each receiving its stage as data.
        _autoGenerator = new TemplateAutoGenerator(_scrollView, _table, _itemPrefab);
		_autoGenerator.Set(stageList);
        _autoGenerator.AddEvent("OnArtifactSlotClick", OnArtifactSlotClick);

        _autoGenerator.RepositionScroll();

        var childrenDict = _autoGenerator.GetSlotDict();
        // Each row loads the hero's artifacts itself and keeps only its own tier.
        foreach (var item in childrenDict) {
            (item.Value as HeroInventoryArtifactSlot).UpdateUI(_legendId);
        }

        // 默认选中第一个武器
        HeroInventoryArtifactSubSlot[] artifactSubSlotList = transform.parent.GetComponentsInChildren<HeroInventoryArtifactSubSlot>();
        if (artifactSubSlotList != null) {
            for (int i = 0; i < artifactSubSlotList.Length; i++) {
                // The break means only the first sub slot found receives the deferred click; that
                // click highlights it and reaches _onArtifactClick, giving a default selection.
                artifactSubSlotList[i].SetLateClick();
                break;
            }
        }

        this._lateClickFlag = true;
    }

    /// <summary>
    /// Repositions the container after the layout is built.
    /// </summary>
    private void LateUpdate() {
        if (_lateClickFlag) {
            _lateClickFlag = false;
            _autoGenerator.RepositionContainer();
        }
    }

    /// <summary>
    /// On the artifact slot click.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="data">Data.</param>
    private void OnArtifactSlotClick(int index, object data) {
        // 分发事件
        if (this._onArtifactClick != null) {
            this._onArtifactClick(index, data);
        }
    }

    /// <summary>
    /// When the stronghold-level check fails, the method returns silently and leaves all popups
    /// open.
    /// </summary>
    public void OnArtifactButtonClick() {
        // 判断当前城堡等级是否满足
        if (!HeroArtifactManager.Instance.IsStrongHoldLevel()) {
            return;
        }
        // 关闭已经打开的弹窗
        UIManager.inst.CloseAllPopup();
        UIManager.inst.OpenDlg("HeroCard/HeroArtifactMainDialog", null);
    }
}
