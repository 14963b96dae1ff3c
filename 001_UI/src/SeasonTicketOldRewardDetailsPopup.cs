/*
 * Popup that previews a chest's possible drops under two tabs. Tab 0 lists the free rewards. Any
 * other tab lists the key rewards in a high section and a middle section. Each tab selection asks
 * the season ticket manager for the id and count arrays, then fills the pooled item views for each
 * section and hides the sections of the other tab.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// 高级宝箱奖励,小宝箱奖励 预览
/// </summary>
public class SeasonTicketOldRewardDetailsPopup : Popup
{
    public UIButton m_closeBtn;

    public UILabel m_titleLabel;
    public UILabel m_descLabel;

    public GameObject m_bigRoot;
    public UIScrollView m_bigScrollView;
    public UIGrid m_bigGrid;
    public PrefabPool m_bigPool;
    private List<ItemStaticInfoComponent> m_bigItemViewList;

    public GameObject m_middleRoot;
    public UIScrollView m_middleScrollView;
    public UIGrid m_middleGrid;
    public PrefabPool m_middlePool;
    private List<ItemStaticInfoComponent> m_middleItemViewList;

    public UIButtonBar _tabBar;


    private OpenParameter m_openParam;
    /// <summary>
    /// OnTabSelected reads m_chestInternalID from this, so the popup must be opened with an
    /// OpenParameter.
    /// </summary>
    public class OpenParameter : Popup.PopupParameter
    {
        public long m_chestInternalID; 
    }

    //大小宝箱
    private long[] _highRewardItems;
    /// <summary>
    /// Filled by both tab queries and shown only by KeyOpen; each query overwrites it.
    /// </summary>
    private long[] _middleRewardItmes;
    private long[] _highDropItemCounts;
    private long[] _middleDropItemCounts;

    public PrefabPool m_freePool;
    public GameObject m_freeRoot;
    private List<ItemStaticInfoComponent> m_freeItemViewList;
    public UIScrollView m_freeScrollView;
    public UIGrid m_freeGrid;
    private long[] _freeRewardItems;
    private long[] _freeDropItemCounts;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        m_openParam = orgParam as OpenParameter;
        NGUITools.SetActive(gameObject, true);

        // Data loads only in OnTabSelected, so nothing shows until the tab bar invokes this
        // handler.
        _tabBar.OnSelectedHandler = this.OnTabSelected;
        _tabBar.InvokeWithSameIndex = true;
        _tabBar.SelectedIndex = 0;
    }
    /// <summary>
    /// Hides both key sections. A null or empty free array hides the free section too.
    /// </summary>
    private void FreeOpen()
    {
        NGUITools.SetActive(m_bigRoot, false);
        NGUITools.SetActive(m_middleRoot, false);

        int freeRewardCount = _freeRewardItems == null ? 0 : _freeRewardItems.Length;
        NGUITools.SetActive(m_freeRoot, freeRewardCount > 0);
        if (freeRewardCount > 0)
        {
            m_freePool.GetSpawnCount(freeRewardCount, ref m_freeItemViewList, true);
            // Pairs ids with counts by index, so _freeDropItemCounts needs at least as many
            // entries as _freeRewardItems.
            List<SeasonTicketComposeAndUseInfo.DropItem> totalFreeList = new List<SeasonTicketComposeAndUseInfo.DropItem>();
            for (int i = 0; i < _freeRewardItems.Length; ++i)
            {
                totalFreeList.Add(new SeasonTicketComposeAndUseInfo.DropItem()
                {
                    internalId_ = _freeRewardItems[i],
                    amount_ = _freeDropItemCounts[i],
                });
            }
            for (int index = 0; index < freeRewardCount; ++index)
            {
                m_freeItemViewList[index].SetData(totalFreeList[index].internalId_, totalFreeList[index].amount_, null);
            }

            // The grid is laid out before the scroll view is reset, so the reset uses the final
            // item positions.
            m_freeGrid.Reposition();
            m_freeScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// The high and middle sections are filled independently, and each is hidden when its array is
    /// null or empty.
    /// </summary>
    private void KeyOpen()
    {
        NGUITools.SetActive(m_freeRoot, false);

        int highRewardCount = _highRewardItems == null ? 0 : _highRewardItems.Length;
        int middleRewardCount = _middleRewardItmes == null ? 0 : _middleRewardItmes.Length;

        // count is reused for the middle section below.
        int count = highRewardCount;
        NGUITools.SetActive(m_bigRoot, count > 0);
        if (count > 0)
        {
            m_bigPool.GetSpawnCount(count, ref m_bigItemViewList, true);
            List<SeasonTicketComposeAndUseInfo.DropItem> totalFreeList = new List<SeasonTicketComposeAndUseInfo.DropItem>();
            // Pairs each high id with the count at the same index in _highDropItemCounts.
            for (int i = 0; i < _highRewardItems.Length; ++i)
            {
                totalFreeList.Add(new SeasonTicketComposeAndUseInfo.DropItem()
                {
                    internalId_ = _highRewardItems[i],
                    amount_ = _highDropItemCounts[i],
                });
            }
            for (int index = 0; index < count; ++index)
            {
                m_bigItemViewList[index].SetData(totalFreeList[index].internalId_, totalFreeList[index].amount_, null);
            }

            m_bigGrid.Reposition();
            m_bigScrollView.ResetPosition();
        }

        count = middleRewardCount;
        NGUITools.SetActive(m_middleRoot.gameObject, count > 0);
        if (count > 0)
        {
            m_middlePool.GetSpawnCount(count, ref m_middleItemViewList, true);
            List<SeasonTicketComposeAndUseInfo.DropItem> middleList = new List<SeasonTicketComposeAndUseInfo.DropItem>();
            // Pairs each middle id with the count at the same index in _middleDropItemCounts.
            for (int i = 0; i < _middleRewardItmes.Length; ++i)
            {
                middleList.Add(new SeasonTicketComposeAndUseInfo.DropItem()
                {
                    internalId_ = _middleRewardItmes[i],
                    amount_ = _middleDropItemCounts[i],
                });
            }
            for (int index = 0; index < count; ++index)
            {
                m_middleItemViewList[index].SetData(middleList[index].internalId_, middleList[index].amount_, null);
            }

            m_middleGrid.Reposition();
            m_middleScrollView.ResetPosition();
        }
    }

    #region UI相关
    /// <summary>
    /// Index 0 asks for free drops; any other index asks for key drops. Every selection queries
    /// again rather than reusing earlier arrays.
    /// </summary>
    private void OnTabSelected(int index)
    {
        if (index == 0)
        {
            // With true, the first and third out arrays hold the free ids and counts; the middle
            // arrays are filled as well but not shown on this tab.
            SeasonTicketManager.Instance.GetAllDropItemIDs(m_openParam.m_chestInternalID, true, out _freeRewardItems, out _middleRewardItmes, out _freeDropItemCounts, out _middleDropItemCounts);
            this.FreeOpen();
        }
        else
        {
            SeasonTicketManager.Instance.GetAllDropItemIDs(m_openParam.m_chestInternalID, false, out _highRewardItems, out _middleRewardItmes,  out _highDropItemCounts, out _middleDropItemCounts);
            this.KeyOpen();
        }

    }
    #endregion

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
