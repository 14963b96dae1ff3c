/*
 * Lists the possible drops of a season ticket chest in two sections, a jackpot section and an
 * advance reward section. OnOpen fills the description with the name of the season's learning item
 * and asks SeasonTicketManager for the chest's drop ids and amounts. For each section, it either
 * hides the section's root when there are no entries, or spawns one pooled item view per drop,
 * sets each view, repositions the grid and resets its scroll view.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;


public class SeasonTicketRewardDetailsPopup : Popup
{
    public class OpenParameter : Popup.PopupParameter
    {
        public long m_chestInternalID;
    }

    public UIButton m_closeBtn;
    public UILabel m_titleLabel;
    public UILabel m_descLabel;
    public GameObject m_bigRoot;
    public UILabel m_bigTitle;
    public UIScrollView m_bigScrollView;
    public UIGrid m_bigGrid;
    public PrefabPool m_bigPool;
    private List<ItemStaticInfoComponent> m_bigItemViewList;

    public GameObject m_middleRoot;
    public UILabel m_middleTitle;
    public UIScrollView m_middleScrollView;
    public UIGrid m_middleGrid;
    public PrefabPool m_middlePool;
    private List<ItemStaticInfoComponent> m_middleItemViewList;

    private SeasonTicketActivityInfo _activityInfo;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        NGUITools.SetActive(this.gameObject,true);

        _activityInfo = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        var honInfo = ConfigManager.inst.DB_HonorPassSeason.GetData( _activityInfo.seasonId);
        var itemName = ConfigManager.inst.DB_Items.GetItem(honInfo.learningItemInternalId).LocName;
        m_descLabel.text = Utils.XLAT("event_season_pass_open_chest_reward_description",0, itemName);
        m_bigTitle.text = Utils.XLAT("event_season_pass_open_chest_jackpot");
        m_middleTitle.text = Utils.XLAT("event_season_pass_open_chest_advance_reward");
        
        // Callers must open this popup with an OpenParameter carrying the chest's internal id,
        // because param is read directly below.
        var param = orgParam as OpenParameter;
        
        long[] bigIds, middleIds, bigNums, middleNums;
        SeasonTicketManager.Instance.GetAllDropItemIDs(param.m_chestInternalID, false, out bigIds, out middleIds, out middleNums, out bigNums);
        // A null id array counts as zero entries and hides that section.
        int bigCount = bigIds == null ? 0 : bigIds.Length;
        int middleCount = middleIds == null ? 0 : middleIds.Length;
        int count = bigCount;
        NGUITools.SetActive(m_bigRoot, count > 0);
        if (count > 0)
        {
            m_bigPool.GetSpawnCount(count, ref m_bigItemViewList);

            var dropItems = new List<SeasonTicketComposeAndUseInfo.DropItem>();
            // Each id is paired with the amount at the same index, so the amount array must be at
            // least as long as the id array.
            for (int i = 0; i < bigIds.Length; i++)
            {
                dropItems.Add(new SeasonTicketComposeAndUseInfo.DropItem()
                {
                        internalId_ = bigIds[i],
                        amount_ = bigNums[i]
                });
            }
            for (int i = 0; i < count; i++)
            {
                m_bigItemViewList[i].SetData(dropItems[i].internalId_, dropItems[i].amount_);
            }

            m_bigGrid.Reposition();
            // Repositioning after every view is set lays out the final list, and ResetPosition
            // scrolls back to the start.
            m_bigScrollView.ResetPosition();
        }

        count = middleCount;
        // The advance reward section follows the same steps as the jackpot section, using its own
        // pool, grid and view list.
        NGUITools.SetActive(m_middleRoot.gameObject, count > 0);
        if (count > 0)
        {
            m_middlePool.GetSpawnCount(count, ref m_middleItemViewList);

            var dropItems = new List<SeasonTicketComposeAndUseInfo.DropItem>();
            for (int i = 0; i < middleIds.Length; i++)
            {
                dropItems.Add(new SeasonTicketComposeAndUseInfo.DropItem()
                {
                        internalId_ = middleIds[i],
                        amount_ = middleNums[i]
                });
            }
            for (int i = 0; i < count; i++)
            {
                m_middleItemViewList[i].SetData(dropItems[i].internalId_, dropItems[i].amount_);
            }
            
            m_middleGrid.Reposition();
            m_middleScrollView.ResetPosition();
        }
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
    }
}
