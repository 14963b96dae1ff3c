/*
 * Shows the result of appointing, dismissing or swapping heroes. OnOpen reads an OpenParameter and
 * picks one of three refresh paths. Each path switches between a single-card layout and a two-card
 * layout, fills the card widgets and sets localized labels. OnOpen then binds both buttons to
 * close the popup, and OnClose unbinds them, so each open starts with one handler per button.
 */
using I2.Loc;
using UI;
using UnityEngine;

/// <summary>
///     Hero appoint / dismiss / swap result popup
/// </summary>
public class HeroAppointmentPopup : Popup
{
       /// <summary>
       ///     open parameters
       /// </summary>
       /// <remarks>
       ///     弹窗入参类
       /// </remarks>
    public class OpenParameter : Popup.PopupParameter
    {
        /// <summary>
        /// The hero shown by the appoint and dismiss layouts, and the first card of a swap.
        /// </summary>
        public DB.LegendCardData legendCardData1;
        /// <summary>
        /// The second card of a swap; when null and not dismissing, the popup shows the single-card
        /// appoint layout instead.
        /// </summary>
        public DB.LegendCardData legendCardData2;
        /// <summary>
        /// When true, legendCardData2 is ignored and the dismiss text is shown for the first card.
        /// </summary>
        public bool M_isDismiss;
    }

    [SerializeField] private UIButton m_closeBtn;
    [SerializeField] private UIButton m_okBtn;

    [SerializeField] private GameObject m_appointRoot;
    [SerializeField] private ParliamentHeroCard m_appointParliamentHeroCard;
    [SerializeField] private HeroInventorySlotEx m_appointParliamentCardEx;

    [SerializeField] private GameObject m_exchangeRoot;
    [SerializeField] private ParliamentHeroCard m_exchangeParliamentHeroCard1;
    [SerializeField] private HeroInventorySlotEx m_exchangeParliamentCardEx1;
    [SerializeField] private ParliamentHeroCard m_exchangeParliamentHeroCard2;
    [SerializeField] private HeroInventorySlotEx m_exchangeParliamentCardEx2;

    [SerializeField] private UILabel m_titleText;
    [SerializeField] private UILabel m_text;
    [SerializeField] private UILabel m_tipsText;

    private DB.LegendCardData _legendCardData;

    /// <summary>
    /// 属性生效颜色
    /// </summary>
    private Color _benefitActiveColor = new Color(0.21f, 0.67f, 0.12f);

    /// <summary>
    /// On open
    /// </summary>
    /// <remarks>
    /// 打开界面
    /// </remarks>
    /// <param name="orgParam">入参</param>
    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);
        // Any other parameter type, or none, returns before the refresh and the button binding, so
        // labels and layout keep their earlier values.
        var param = orgParam as OpenParameter;
        if (param == null)
            return;

        // Dismiss wins over the card count: with M_isDismiss set, a pair of cards still shows only
        // the first card in the single-card layout.
        if (param.M_isDismiss)
        {
            RefreshDismiss(param.legendCardData1);
        }
        else
        {
            if (param.legendCardData2 == null)
            {
                RefreshAppoint(param.legendCardData1);
            }
            else
            {
                RefreshExchange(param.legendCardData1, param.legendCardData2);
            }
        }

        // Clearing before Add keeps repeated opens from stacking callbacks; both buttons lead to
        // the same close call.
        m_closeBtn.onClick.Clear();
        EventDelegate.Add(m_closeBtn.onClick, new EventDelegate.Callback(OnCloseClicked));
        m_okBtn.onClick.Clear();
        EventDelegate.Add(m_okBtn.onClick, new EventDelegate.Callback(OnCloseClicked));
    }

    /// <summary>
    /// On close
    /// </summary>
    /// <remarks>
    /// 关闭界面
    /// </remarks>
    /// <param name="orgParam">入参</param>
    public override void OnClose(UIControler.UIParameter orgParam)
    {
        // Clearing here pairs with the binding in OnOpen, so a closed popup no longer reacts to
        // clicks.
        base.OnClose(orgParam);
        m_closeBtn.onClick.Clear();
        m_okBtn.onClick.Clear();
    }

    /// <summary>
    /// Refresh
    /// </summary>
    /// <remarks>
    /// 任命英雄
    /// </remarks>
    private void RefreshAppoint(DB.LegendCardData legendCardData_)
    {
        // Appoint and dismiss share the single-card root and widgets and differ only in their
        // localization keys.
        NGUITools.SetActive(m_appointRoot, true);
        NGUITools.SetActive(m_exchangeRoot, false);
        m_appointParliamentHeroCard.SetData(legendCardData_);
        m_appointParliamentCardEx.SetData(legendCardData_);

        m_titleText.text = Utils.XLAT("hero_weapon_assign_title");
        m_text.text = Utils.XLAT("hero_weapon_assign_title");
        m_tipsText.text = Utils.XLAT("hero_weapon_equip_current_hero");
    }
    
    /// <summary>
    /// Refresh
    /// </summary>
    /// <remarks>
    /// 解雇英雄
    /// </remarks>
    private void RefreshDismiss(DB.LegendCardData legendCardData_)
    {
        NGUITools.SetActive(m_appointRoot, true);
        NGUITools.SetActive(m_exchangeRoot, false);
        m_appointParliamentHeroCard.SetData(legendCardData_);
        m_appointParliamentCardEx.SetData(legendCardData_);

        m_titleText.text = Utils.XLAT("hero_weapon_resign_title");
        m_text.text = Utils.XLAT("hero_weapon_resign_title");
        m_tipsText.text = Utils.XLAT("hero_weapon_equip_requirement");
    }

    /// <summary>
    /// Refresh
    /// </summary>
    /// <remarks>
    /// 英雄交换
    /// </remarks>
    private void RefreshExchange(DB.LegendCardData legendCardData1_, DB.LegendCardData legendCardData2_)
    {
        // Each side of the swap gets its own hero card and slot widget, in the same order as the
        // parameters.
        NGUITools.SetActive(m_appointRoot, false);
        NGUITools.SetActive(m_exchangeRoot, true);
        m_exchangeParliamentHeroCard1.SetData(legendCardData1_);
        m_exchangeParliamentCardEx1.SetData(legendCardData1_);
        m_exchangeParliamentHeroCard2.SetData(legendCardData2_);
        m_exchangeParliamentCardEx2.SetData(legendCardData2_);

        m_titleText.text = Utils.XLAT("hero_weapon_hero_swap_title");
        m_text.text = Utils.XLAT("hero_weapon_hero_swap_title");
        m_tipsText.text = Utils.XLAT("hero_weapon_auto_swap");
    }

    /// <summary>
    ///     Close Click callback
    /// </summary>
    /// <remarks>
    ///     关闭按钮点击回调
    /// </remarks>
    public void OnCloseClicked()
    {
        //直接关闭
        UIManager.inst.ClosePopup(ID);
    }
}
