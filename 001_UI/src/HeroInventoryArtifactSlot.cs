// 精灵王英雄 武器显示slot

using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// 精灵王英雄  武器显示slot.
/// </summary>
public class HeroInventoryArtifactSlot : TemplateBaseUI {

    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private GameObject _itemPrefab;

    [SerializeField]
    private UILabel _labelTitle;

    private TemplateAutoGenerator _autoGenerator;

    /// <summary>
    /// Tier shown by this row; SetData unboxes it directly, so the data must be a boxed long, and a
    /// boxed int would throw InvalidCastException.
    /// </summary>
    private long _stage;

    public Action<int, object> OnArtifactSlotClick;

    public override void SetData(int index, object data) {
        base.SetData(index, data);

        _stage = (long)data;
        _labelTitle.text = Utils.XLAT("help_weapon_quality_tier", "0", _stage);
    }

    /// <summary>
    /// Empties the generated children and drops the click event so that a rebuild in UpdateUI does
    /// not register OnArtifactClick a second time.
    /// </summary>
    public override void ClearData() {
        if (_autoGenerator != null) {
            _autoGenerator.Clear();
            _autoGenerator.RemoveEvent("OnArtifactClick");
        }
    }

    /// <summary>
    /// Updates the user interface.
    /// </summary>
    public void UpdateUI(long legendId) {
        ClearData();

        List<ParliamentHeroArtifactInfo> dataList = ConfigManager.inst.DB_ParliamentHeroArtifact.GetArtifactInfoListByHeroInternalId(legendId);
        if (dataList != null) {
            // Keeps only this row's tier; FindAll returns a new list, which is empty rather than
            // null when nothing matches.
            dataList = dataList.FindAll(x => x.stage == _stage);
            if (dataList != null) {
                // Sorts by quality in descending order, so qualities 1, 3, 2 come out as 3, 2, 1.
                dataList.Sort((x, y) => y.quality.CompareTo(x.quality));
            }

            _autoGenerator = new TemplateAutoGenerator(null, _grid, _itemPrefab);
            _autoGenerator.Set(dataList);
            _autoGenerator.AddEvent("OnArtifactClick", OnArtifactClick);
        }

        _autoGenerator.RepositionScroll();
    }

    /// <summary>
    /// 点击子节点
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="data">Data.</param>
    private void OnArtifactClick(int index, object data) {

        // Searches from the parent so that every tier row's sub slots are cleared;
        // HeroInventoryArtifactSubSlot.OnClick raises its callback before calling
        // SetPickStatus(true), which leaves only the clicked item highlighted.
        HeroInventoryArtifactSubSlot[] artifactSubSlotList = transform.parent.GetComponentsInChildren<HeroInventoryArtifactSubSlot>();
        if (artifactSubSlotList != null) {
            for (int i = 0; i < artifactSubSlotList.Length; i++) {
                artifactSubSlotList[i].SetPickStatus(false);
            }
        }

        // 分发事件
        if (OnArtifactSlotClick != null) {
            // Forwards this row's own index together with the clicked artifact data, not the sub
            // slot's index.
            OnArtifactSlotClick(this.Index, data);
        }
    }
}
