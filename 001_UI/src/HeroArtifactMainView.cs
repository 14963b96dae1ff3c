/*
 * Holds the artifact screen's two panels and its two material counters. Each SetData overload
 * shows one panel, hides the other and passes the data down, and SetSelected sends a selection to
 * the panel that matches the tab index given.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class HeroArtifactMainView : MonoBehaviour {

    public UIButtonBar tab;
    public UITexture iconTexture0;
    public UILabel amount0;
    public UITexture iconTexture1;
    public UILabel amount1;

    public HeroArtifactBagView bagView;
    public HeroArtifactMakeView makeView;

    /// <summary>
    /// Shows the icon and owned count for the normal and rare materials, with counts shortened by
    /// FormatShortThousandsLong. If a material's config entry is missing, its widgets are left as
    /// they were.
    /// </summary>
    public void SetData() {
        var itemInfo = ConfigManager.inst.DB_Items.GetItem("item_parliament_hero_artifact_material_nomral_1");
        if (itemInfo != null) {
            BuilderFactory.Instance.Build(iconTexture0, itemInfo.ImagePath, null, true, true);
            amount0.text = Utils.FormatShortThousandsLong(ItemBag.Instance.GetItemCount(itemInfo.internalId));
        }

        itemInfo = ConfigManager.inst.DB_Items.GetItem("item_parliament_hero_artifact_material_rare_1");
        if (itemInfo != null) {
            BuilderFactory.Instance.Build(iconTexture1, itemInfo.ImagePath, null, true, true);
            amount1.text = Utils.FormatShortThousandsLong(ItemBag.Instance.GetItemCount(itemInfo.internalId));
        }
    }

    public void SetData(List<HeroArtifactDataVO> _dataVOList, Action<int, HeroArtifactDataVO> onClickBagItem) {
        NGUITools.SetActive(bagView.gameObject, true);
        NGUITools.SetActive(makeView.gameObject, false);

        bagView.SetData(_dataVOList, onClickBagItem);
    }

    public void SetData(Dictionary<string, List<HeroArtifactGroupVO>> groupVODicBySuitName, Action<Transform, HeroArtifactDataVO> onClickGroupItem) {
        NGUITools.SetActive(bagView.gameObject, false);
        NGUITools.SetActive(makeView.gameObject, true);

        makeView.SetData(groupVODicBySuitName, onClickGroupItem);
    }

    /// <summary>
    /// first only affects the make panel. Any tab index other than 0 or 1 is ignored.
    /// </summary>
    public void SetSelected(int curTabIndex, HeroArtifactDataVO selectDataVO, bool first = false) {
        switch (curTabIndex) {
            case 0:
                bagView.SetSelected(selectDataVO);
                break;
            case 1:
                makeView.SetSelected(selectDataVO, first);
                break;
        }
    }
}
