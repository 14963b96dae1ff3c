/*
 * Renders a not-enough-resource popup: title, content, one pooled row per needed entry, and one
 * button chosen by the need state. In the all-gold state it also shows the action text and the
 * total gold price.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class NotEnoughResourcePopUpView : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel contentLabel;
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UILabel actionBtnLabel;
    public UILabel needGoldLabel;
    public UIButton actionBtn;
    public UIButton getMoreBtn;
    public UIButton sureBtn;

    private List<NotEnoughResourceItem> _resourceItemList;

    public void SetData(NotEnoughResourcePopUp.OpenParameter openParameter)
    {
        titleLabel.text = openParameter.title;
        contentLabel.text = openParameter.content;
        int length = openParameter.needResourceVOList.Count;
        // The loop after this relies on the pool leaving an item in _resourceItemList for each
        // entry.
        prefabPool.GetSpawnCount(length, ref _resourceItemList, true);
        for (int i = 0; i < length; i++)
        {
            _resourceItemList[i].SetData(openParameter.needResourceVOList[i]);
        }
        grid.Reposition();
        // Each button matches exactly one state, so a state outside these three shows none of
        // them.
        NGUITools.SetActive(actionBtn.gameObject, NeedResourceState.AllCanGold == openParameter.needResourceState);
        NGUITools.SetActive(getMoreBtn.gameObject, NeedResourceState.ExistIAPNotGold == openParameter.needResourceState);
        NGUITools.SetActive(sureBtn.gameObject, NeedResourceState.ExistNotIAPNotGold == openParameter.needResourceState);

        if (openParameter.needResourceState == NeedResourceState.AllCanGold)
        {
            actionBtnLabel.text = openParameter.action;
            double allCost = 0;
            for (int i = 0; i < length; i++)
            {
                allCost += openParameter.needResourceVOList[i].costGold;
            }
            // The total is floored for display: costs 12.4 and 3.9 make 16.3, shown as 16.
            Utils.SetPriceToLabel(needGoldLabel, Mathf.FloorToInt((float)allCost));
        }
    }
}
