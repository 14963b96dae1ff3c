/*
 * One step in an artifact upgrade chain. It shows the icon for a config entry, draws an arrow to
 * the next step on every step except the last, marks the entry the hero currently has, and reports
 * clicks with its own index and entry.
 */
using System;
using UI;
using UnityEngine;

public class HeroArtifactMakeItem : ItemStaticInfoComponent {
    [Header("Self")]
    public GameObject rightArrowObj;
    public GameObject currentObj;

    private int _index;
    private ParliamentHeroArtifactInfo _artifactInfo;
    private Action<int, ParliamentHeroArtifactInfo> _onClickMakeItem;

    public void SetData(int index, ParliamentHeroArtifactInfo artifactInfo, ParliamentHeroArtifactInfo curArtifactInfo, int count, Action<int, ParliamentHeroArtifactInfo> onClickMakeItem) {
        _index = index;
        _artifactInfo = artifactInfo;
        _onClickMakeItem = onClickMakeItem;

        SetData(artifactInfo.itemInternalId, 0);

        // With a count of 3, indexes 0 and 1 show the arrow and index 2 does not.
        NGUITools.SetActive(rightArrowObj, index + 1 < count);
        NGUITools.SetActive(currentObj, artifactInfo.internalId == curArtifactInfo.internalId);

        // The icon and its first child are moved back to the origin so the icon sits centred in
        // the slot.
        iconTexture.transform.localPosition = Vector3.zero;
        var tweener = iconTexture.transform.GetChild(0);
        if (null != tweener) {
            tweener.localPosition = Vector3.zero;
        }
    }

    protected override void OnClick() {
        if (_onClickMakeItem != null) {
            _onClickMakeItem(_index, _artifactInfo);
        }
    }

    /// <summary>
    /// Selection is compared by internalId, not by object reference.
    /// </summary>
    public void SetSelected(ParliamentHeroArtifactInfo artifactInfo) {
        NGUITools.SetActive(selectObj, _artifactInfo.internalId == artifactInfo.internalId);
    }
}
