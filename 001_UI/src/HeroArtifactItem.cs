/*
 * Bag cell for one artifact. It shows the item icon from the base component, an equipped marker, a
 * red point and a not-owned mask, and it reports clicks with its index and data.
 */
using System;

using UnityEngine;

public class HeroArtifactItem : ItemStaticInfoComponent
{
    [HeaderAttribute("Self")]
    public GameObject isEquipedObj;

    public GameObject redObj;
    public GameObject maskObj;

    private int _index;
    private HeroArtifactDataVO _dataVO;
    private Action<int, HeroArtifactDataVO> _onClickItem;

    /// <summary>
    /// 设置拥有的神器
    /// </summary>
    public void SetData(int index, HeroArtifactDataVO dataVO, Action<int, HeroArtifactDataVO> onClickItem)
    {
        _index = index;
        _dataVO = dataVO;
        _onClickItem = onClickItem;

        // The base component draws the icon from the item id of the resolved config.
        SetData(dataVO.HeroArtifactInfo.itemInternalId);
        NGUITools.SetActive(isEquipedObj, dataVO.IsEquiped);
        NGUITools.SetActive(redObj, dataVO.RedPoint);
        // The mask covers artifacts the player does not own, i.e. config-built entries with no
        // item found.
        NGUITools.SetActive(maskObj, dataVO.GetItemData() == null);
    }
    protected override void OnClick()
    {
        if (_onClickItem != null)
        {
            _onClickItem(_index, _dataVO);
        }
    }

    public void SetSelected(HeroArtifactDataVO dataVO)
    {
        // Uses HeroArtifactDataVO's overloaded ==, so selection matches on config id and index,
        // not on reference.
        NGUITools.SetActive(selectObj, _dataVO == dataVO);
    }
}
