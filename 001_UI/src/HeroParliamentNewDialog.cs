/*
 * Hosts the hero parliament screen: a title view and a position-assignment view that replace each
 * other, plus a portrait panel and a portrait-info panel. All four register this dialog as their
 * logic handler. Opening wires the subviews, resets both portrait panels to empty, shows the title
 * view and subscribes to legend card, item and artifact events. Dispose undoes this and runs from
 * both OnClose and OnFinalize. Card changes, hero exp or card chip item changes, and artifact
 * equip or enhance responses each refresh the title view, and a button opens the bonus summary
 * popup.
 */
using System.Linq;
using DB;
using UnityEngine;
using UI;

public class HeroParliamentNewDialog : Dialog
{
	
	#region Param
    public class Parameter : DialogParameter
    {
        public int heroPosition;
    }
	#endregion

	#region Self
	[SerializeField]
    private HeroParliamentTitleView m_titleView;
    [SerializeField]
    private HeroPositionAssignView m_assignView;
    [SerializeField]
    private HeroParliamentPortraitView m_portraitView;
    [SerializeField]
    private HeroParliamentPortraitInfoView m_portraitInfoView;
    [SerializeField]
    private UIButton m_heroParliamentAddition;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        Init();
    }

    private void Init()
    {
        // The dialog object is activated before any subview opens.
        NGUITools.SetActive(this.gameObject, true);
        m_titleView.RegisterLogicHandler(this);
        m_assignView.RegisterLogicHandler(this);
        m_portraitView.RegisterLogicHandler(this);
        m_portraitInfoView.RegisterLogicHandler(this);

        m_titleView.OnOpen();
        m_assignView.OnOpen();
        m_portraitView.OnOpen();
        m_portraitInfoView.OnOpen();
        // Null data puts the portrait in its no-hero state and hides the info panel until a card
        // is shown.
        m_portraitView.SetData(null, null);
        m_portraitInfoView.SetData(null);

        SwitchToTitleView();

        // These subscriptions are removed in Dispose; removing a handler that is not attached does
        // nothing for C# events, so running Dispose from both close and finalize is harmless.
        DBManager.inst.DB_LegendCard.onDataChanged += OnLegendDataChanged;
        DBManager.inst.DB_Item.onDataChanged += OnDBItemDirty;
        HeroArtifactManager.Instance.OnResponseEquipArtifact += OnResponseEquipArtifact;
        HeroArtifactManager.Instance.OnResponseEnhanceArtifact += OnResponseEnhanceArtifact;
        m_heroParliamentAddition.onClick.Clear();
        m_heroParliamentAddition.onClick.Add(new EventDelegate(OnAdditionClicked));
    }

    private void Dispose()
    {
        m_titleView.RegisterLogicHandler(null);
        m_assignView.RegisterLogicHandler(null);
        m_portraitView.RegisterLogicHandler(null);
        m_portraitInfoView.RegisterLogicHandler(this);

        m_titleView.OnClose();
        m_assignView.OnClose();
        m_portraitView.OnClose();
        m_portraitInfoView.OnClose();

        DBManager.inst.DB_LegendCard.onDataChanged -= OnLegendDataChanged;
        DBManager.inst.DB_Item.onDataChanged -= OnDBItemDirty;
        HeroArtifactManager.Instance.OnResponseEquipArtifact -= OnResponseEquipArtifact;
        HeroArtifactManager.Instance.OnResponseEnhanceArtifact -= OnResponseEnhanceArtifact;
        m_heroParliamentAddition.onClick.Clear();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);
        Dispose();
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);
        Dispose();
    }

    public void SwitchToAssignView(int position_)
    {
        ShowAssignView();
        m_assignView.SetData(position_);
    }

    /// <summary>
    /// false rebuilds the title view through SetData; true keeps it and calls RefreshByInfoChanged
    /// instead.
    /// </summary>
    public void SwitchToTitleView(bool forceRefresh_ = false)
    {
        if (!forceRefresh_)
        {
            ShowTitleView();
            m_titleView.SetData();
        }
        else
        {
            ShowTitleView();
            m_titleView.RefreshByInfoChanged();
        }
    }

    private void ShowTitleView()
    {
        m_titleView.ShowSelf();
        m_assignView.HideSelf();
    }

    private void ShowAssignView()
    {
        m_titleView.HideSelf();
        m_assignView.ShowSelf();
    }

    /// <summary>
    /// No weapon is passed, so the weapon portrait hides; the hero spine follows foreceArtQuality_,
    /// or the card's artifact quality when it is -1.
    /// </summary>
    public void ShowPortraitView(LegendCardData legendCardData, long foreceArtQuality_ = -1)
    {
        m_portraitView.SetData(legendCardData, null, foreceArtQuality_);
        m_portraitInfoView.SetData(legendCardData);
    }

    public void OnLegendDataChanged(LegendCardData lengendData)
    {
        m_titleView.RefreshByInfoChanged();
    }

    public void OnDBItemDirty(long itemId)
    {
        // Id 0 is ignored. The title view refreshes when the id belongs to a hero exp item,
        // checked first, or to a hero card chip item; returning after the first match means one
        // refresh per change.
        if (itemId == 0)
        {
            return;
        }

        var heroExpItems = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.parliament_hero_exp);
        if (heroExpItems != null && heroExpItems.Count > 0)
        {
            var itemIdList = heroExpItems.Select(x => { return x.internalId; }).ToList();
            if (itemIdList.Contains(itemId))
            {
                m_titleView.RefreshByInfoChanged();
                return;
            }
        }

        var heroChupItems = ConfigManager.inst.DB_Items.GetItemListByType(ItemBag.ItemType.parliament_hero_card_chip);
        if (heroChupItems != null && heroChupItems.Count > 0)
        {
            var itemIdList = heroChupItems.Select(x => { return x.internalId; }).ToList();
            if (itemIdList.Contains(itemId))
            {
                m_titleView.RefreshByInfoChanged();
                return;
            }
        }
    }

    private void OnAdditionClicked()
    {
        UIManager.inst.OpenPopup("HeroCard/HeroParliamentAdditionPopup", null);
    }

    private void OnResponseEquipArtifact(LegendCardData legendCardData, ParliamentHeroArtifactInfo parliamentHeroArtifactInfo, ParliamentHeroArtifactInfo info2, EquipmentLordDataVO.HandleState handleState)
    {
        // A hidden dialog is briefly shown so the title view refreshes while active, then hidden
        // again, leaving the on-screen state unchanged.
        if (!NGUITools.GetActive(this.gameObject))
        {
            NGUITools.SetActive(this.gameObject, true);
            m_titleView.RefreshByInfoChanged();
            NGUITools.SetActive(this.gameObject, false);
        }
        else
        {
            m_titleView.RefreshByInfoChanged();
        }
    }

    private void OnResponseEnhanceArtifact(LegendCardData legendCardData, ParliamentHeroArtifactInfo parliamentHeroArtifactInfo)
    {
        // Same temporary activation as the equip response.
        if (!NGUITools.GetActive(this.gameObject))
        {
            NGUITools.SetActive(this.gameObject, true);
            m_titleView.RefreshByInfoChanged();
            NGUITools.SetActive(this.gameObject, false);
        }
        else
        {
            m_titleView.RefreshByInfoChanged();
        }
    }
	#endregion
}
