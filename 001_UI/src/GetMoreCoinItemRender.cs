/*
 * Displays one entry: FeedData stores it and fills the label and icon, and a button click passes
 * that stored entry to GetMoreCoinEvent's subscribers.
 */
using UnityEngine;
using System;

public class GetMoreCoinItemRender : MonoBehaviour {

    public UILabel m_itemTitle;
    public UITexture m_itemIcon;

    public Action<GetMoreCoinItemRenderData> GetMoreCoinEvent;

    GetMoreCoinItemRenderData data;

    public void FeedData(GetMoreCoinItemRenderData data)
    {
        this.data = data;
        UpdateUI();
    }

    void UpdateUI()
    {
        m_itemTitle.text = data.name;
        BuilderFactory.Instance.HandyBuild(m_itemIcon, data.iconPath, null, true, false, string.Empty);
    }


    public void OnGetMoreBtnClicked()
    {
        // With no subscriber the click does nothing; a click before FeedData passes null.
        if (GetMoreCoinEvent != null)
        {
            GetMoreCoinEvent(data);
        }
    }
}
