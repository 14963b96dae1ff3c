/*
 * Shows the hero-artifact bag: tab captions, a pooled grid of owned artifact items, an empty-state
 * object and a detail panel for the current selection. SetTab fills captions from parliament
 * entries, and SetData rebuilds the grid and hands the click callback down to each item.
 * SetSelected then shows the selected entry in artifactItemInfo and tells every item which one is
 * selected. It reads the list saved by SetData, so SetData must run before SetSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class HeroArtifactBagView : MonoBehaviour
{
    public List<UILabel> tabLabelList;
    public UIButtonBar tab;
    public UIGrid grid;
    public PrefabPool prafabPool;
    public UIScrollView scrollView;
    public GameObject noArtifactObj;
    public HeroArtifactItemInfo artifactItemInfo;



    private List<HeroArtifactDataVO> _dataVoList;
    private List<HeroArtifactItem> _itemsList;

    private bool _first = true;

    public void SetTab(List<ParliamentInfo> parliamentInfoList)
    {
        for (int i = 0, max = parliamentInfoList.Count; i < max; i++)
        {
            int artifactType = 0;
            // A non-numeric id leaves artifactType at 0, and that value goes through the same
            // lookup as any other.
            int.TryParse(parliamentInfoList[i].id, out artifactType);

            // Each tab owns two adjacent labels (entries i*2 and i*2+1, e.g. tab 2 uses entries 4
            // and 5), probably its two visual states. Both get the same text, so tabLabelList
            // needs at least twice as many entries as parliamentInfoList.
            tabLabelList[i * 2].text = GetStrByArtifactType((HeroArtifactType)artifactType);
            tabLabelList[i * 2 + 1].text = GetStrByArtifactType((HeroArtifactType)artifactType);
        }
    }

    private string GetStrByArtifactType(HeroArtifactType artifactType)
    {
        switch (artifactType)
        {
            // The All tab falls through to the empty-string return, as does any value without a
            // case.
            case HeroArtifactType.All:
                {
                    break;
                }
            case HeroArtifactType.Sword:
                {
                    return Utils.XLAT("hero_weapon_sword");
                }
            case HeroArtifactType.Pike:
                {
                    return Utils.XLAT("hero_weapon_pike");
                }
            case HeroArtifactType.Hammer:
                {
                    return Utils.XLAT("hero_weapon_hammer");
                }
            case HeroArtifactType.Dagger:
                {
                    return Utils.XLAT("hero_weapon_dagger");
                }
            case HeroArtifactType.Bow:
                {
                    return Utils.XLAT("hero_weapon_bow");
                }
            case HeroArtifactType.Staff:
                {
                    return Utils.XLAT("hero_weapon_staff");
                }
            case HeroArtifactType.Axe:
                {
                    return Utils.XLAT("hero_weapon_axe");
                }
            case HeroArtifactType.Halberd:
                {
                    return Utils.XLAT("hero_weapon_halberd");
                }
            default:
                {
                    break;
                }
        }
        return string.Empty;
    }

    public void SetData(List<HeroArtifactDataVO> dataVoList, Action<int, HeroArtifactDataVO> onClickBagItem)
    {
        _dataVoList = dataVoList;
        int max = dataVoList.Count;
        NGUITools.SetActive(noArtifactObj, dataVoList.Count <= 0);

        // Makes _itemsList hold at least max pooled items; the loop below only fills the first
        // max.
        prafabPool.GetSpawnCount<HeroArtifactItem>(max, ref _itemsList, true);

        for (int i = 0; i < max; i++)
        {
            _itemsList[i].SetData(i, dataVoList[i], onClickBagItem);
        }

        grid.Reposition();
        // Resets the scroll after repositioning, so a rebuilt list starts at its top.
        scrollView.ResetPosition();

    }

    public void SetSelected(HeroArtifactDataVO selectDataVO)
    {
        // A null selection hides the detail panel and leaves the items' selection markers as they
        // were.
        NGUITools.SetActive(artifactItemInfo.gameObject, selectDataVO != null);
        if (null == selectDataVO)
        {
            return;
        }
        artifactItemInfo.SetData(selectDataVO);
        // The loop bound comes from _dataVoList, so _itemsList must still match the last SetData
        // call.
        for (int i = 0, max = _dataVoList.Count; i < max; i++)
        {
            _itemsList[i].SetSelected(selectDataVO);
        }
    }
}
