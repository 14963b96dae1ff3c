/*
 * Shows the parliament title slots on the left and, on the right, details of the hero assigned to
 * the selected slot. OnOpen builds one pooled slot item per parliament config entry, sorted by
 * priority, and wires both tab bars to their selection handlers; it also resets both selection
 * indexes to -1. SetData then refreshes the left column and puts both tab bars on index 0. Every
 * refresh first builds a position-to-hero map from the player's legend cards, and it does nothing
 * when two cards claim the same position. The selected slot index is used directly to index
 * parliamentInfoList, which maps it to a position.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class HeroParliamentTitleView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField]
    private GameObject m_leftRoot;
    [SerializeField]
    private UIGrid m_titleSlotTable;
    [SerializeField]
    private PrefabPool m_titleSlotPool;
    [SerializeField]
    private UIButtonBar m_titleSlotTab;
    [SerializeField]
    private UIButton m_appointBtn;
    [SerializeField]
    private UILabel m_appointBtnTxt;
    [SerializeField]
    private GameObject m_appointBtnRedDot;

    [SerializeField]
    private GameObject m_rightRoot;
    [SerializeField]
    private GameObject m_noHeroRoot;
    [SerializeField]
    private UILabel m_noHeroDescLbl;

    [SerializeField]
    private GameObject m_benefitsAndWeaponRoot;
    [SerializeField]
    private UIButtonBar m_benefitAndWeaponTab;

    [SerializeField]
    private GameObject m_benefitsRoot;
    [SerializeField]
    private HeroBenefitView m_benefitsView;

    [SerializeField]
    private GameObject m_weaponRoot;
    [SerializeField]
    private HeroWeaponView m_weaponView;

    [SerializeField]
    private UIButton m_goToEquipmentBtn;
    [SerializeField]
    private UILabel m_goToEquipmentBtnTxt;
    [SerializeField]
    private GameObject[] m_goToEquipmentRedDot;

    [SerializeField]
    private UIButton m_goToHeroBtn;
    [SerializeField]
    private GameObject[] m_goToHeroBtnRedDot;

    [SerializeField]
    private TweenAlpha m_detailAlphaTween;

    /// <summary>
    /// Pooled slot items; entry i is fed from parliamentInfoList[i], so both lists share one order.
    /// </summary>
    protected List<HeroParliamentTitleItem> parliamentItemList;
    /// <summary>
    /// Parliament config entries sorted by ascending priority; a slot index is turned into a
    /// position through GetPosition.
    /// </summary>
    protected List<ParliamentInfo> parliamentInfoList;

    /// <summary>
    /// Which right-hand panel shows for an occupied slot; E_None only comes from a tab index other
    /// than 0 or 1, and RefreshRightMiddleUI treats it as Benefit.
    /// </summary>
    enum EnumRightViewState
    {
        E_None,
        E_Benefit,
        E_Weapon,
    }

    /// <summary>
    /// -1 means no slot is selected; RefreshLeftAppointBtnName and RefreshLeftBetterAppointRedDot
    /// check for it, but OnAssignClicked, the go-to handlers and RefreshRightMiddleUI need a slot
    /// selected first.
    /// </summary>
    private int m_selectedSlotIdx;
    /// <summary>
    /// Stays -1 until the first tab selection; the benefit/weapon handler uses that -1 to tell the
    /// first selection apart from a real switch.
    /// </summary>
    private int m_selectedBenefitAndWeaponIdx;
    EnumRightViewState m_benefitOrWeaponTabState;

    //View的生命周期
    public override void OnOpen()
    {
        base.OnOpen();
        m_benefitsView.OnOpen();
        m_weaponView.OnOpen();
        //这个view的事件被它父类维护了，所以他的事件都由父类传进来
        m_benefitsView.RegisterLogicHandler(GetLogicHandler());
        m_weaponView.RegisterLogicHandler(GetLogicHandler());
        // Benefit is the default panel, so the first slot selection draws the benefit view even
        // before the tab handler has run.
        m_benefitOrWeaponTabState = EnumRightViewState.E_Benefit;
        // Starting at -1 makes the SetData selection of index 0 count as a change in both
        // handlers.
        m_selectedSlotIdx = -1;
        m_selectedBenefitAndWeaponIdx = -1;

        //生成政党的插槽
        InitTitleSlot();
    }
    public override void OnClose()
    {
        m_benefitsView.OnClose();
        m_weaponView.OnClose();
        // Clearing the handler on close stops the child views from reaching the dialog's logic
        // handler after this view is gone.
        m_benefitsView.RegisterLogicHandler(null);
        m_weaponView.RegisterLogicHandler(null);
        base.OnClose();
    }

    public void ShowSelf()
    {
        NGUITools.SetActive(m_leftRoot, true);
        NGUITools.SetActive(m_rightRoot, true);
    }

    /// <summary>
    /// Only the right column is hidden; the left slot list stays visible, while ShowSelf turns both
    /// back on.
    /// </summary>
    public void HideSelf()
    {
        NGUITools.SetActive(m_rightRoot, false);
    }

    public void SetData()
    {
        // Called without a map, so RefreshLeftUI builds its own and stops on duplicate positions.
        RefreshLeftUI();
        //这里没有重复，因为会改变 selectidx
        m_titleSlotTab.SelectedIndex = 0;
        m_benefitAndWeaponTab.SelectedIndex = 0;
    }

    private void InitTitleSlot()
    {
        InitParliamentInfoList();
        // A null config list counts as zero slots, and the slot table is hidden in that case.
        int titleCount = parliamentInfoList == null ? 0 : parliamentInfoList.Count;
        NGUITools.SetActive(m_titleSlotTable.gameObject, titleCount > 0);
        if(titleCount > 0)
        {
            // The pool fills parliamentItemList through ref, reusing earlier items, so each item
            // must be fed fresh data below.
            m_titleSlotPool.GetSpawnCount<HeroParliamentTitleItem>(titleCount, ref parliamentItemList, true);
            for (int i = 0; i < titleCount; ++i)
            {
                parliamentItemList[i].FeedData(new HeroParliamentTitleItemData(parliamentInfoList[i]));
            }
        }

        m_titleSlotTable.Reposition();
        //这里必须重新排一下因为 item是复用的
        InitTitleSlotTab();
        InitBenefitOrWeaponTab();
    }
    /// <summary>
    /// Builds the tab bar's button array in pairs: slot i puts its UnSelectedFrame at 2i and its
    /// SelectedFrame at 2i+1, so 3 slots give 6 entries and slot 1 uses entries 2 and 3.
    /// </summary>
    private void InitTitleSlotTab()
    {
        int count = parliamentItemList.Count;
        m_titleSlotTab.buttons = new GameObject[count * 2];
        for(int i = 0; i < count; ++i)
        {
            GameObject unSelectedBtn = parliamentItemList[i].transform.FindChild("UnSelectedFrame").gameObject;
            GameObject selectedBtn = parliamentItemList[i].transform.FindChild("SelectedFrame").gameObject;
            m_titleSlotTab.buttons[2 * i] = unSelectedBtn;
            m_titleSlotTab.buttons[2 * i + 1] = selectedBtn;
        }
        m_titleSlotTab.OnSelectedHandler = OnSlotSelectedHandler;
    }
    /// <summary>
    /// Same pairing for the benefit/weapon bar, taken from its direct children in hierarchy order;
    /// child 0 must be the benefit tab and child 1 the weapon tab to match the switch in
    /// OnBenefitOrWeaponSelectedHandler.
    /// </summary>
    private void InitBenefitOrWeaponTab()
    {
        List<Transform> tabChilds = new List<Transform>();
        for(int i = 0; i < m_benefitAndWeaponTab.transform.childCount; ++i)
        {
            tabChilds.Add(m_benefitAndWeaponTab.transform.GetChild(i));
        }
        int count = tabChilds.Count * 2;
        m_benefitAndWeaponTab.buttons = new GameObject[count];
        for(int i = 0; i < tabChilds.Count; ++i)
        {
            GameObject unSelectedBtn = tabChilds[i].transform.FindChild("Label").gameObject;
            GameObject selectedBtn = tabChilds[i].transform.FindChild("Pressed").gameObject;
            m_benefitAndWeaponTab.buttons[2 * i] = unSelectedBtn;
            m_benefitAndWeaponTab.buttons[2 * i + 1] = selectedBtn;
        }
        m_benefitAndWeaponTab.OnSelectedHandler = OnBenefitOrWeaponSelectedHandler;
    }

    /// <summary>
    /// Selecting the slot that is already selected is ignored; any other index is stored and both
    /// columns are redrawn.
    /// </summary>
    private void OnSlotSelectedHandler(int index)
    {
        bool needUpdate = m_selectedSlotIdx == index ? false : true;
        if(needUpdate)
        {
            m_selectedSlotIdx = index;
            RefreshByInfoChanged();
        }
    }
    /// <summary>
    /// Builds the position map once and hands the same map to both refreshes, so the left and right
    /// columns see the same data; nothing is redrawn when the map reports a duplicate position.
    /// </summary>
    public void RefreshByInfoChanged()
    {
        bool isInDataNormal = false;
        var position2HeroDict = GetPosition2HeroDict(out isInDataNormal);
        if (!isInDataNormal)
            return;
        RefreshLeftUI(position2HeroDict);
        RefreshRightMiddleUI(position2HeroDict);
    }

    private void RefreshRightGotoEquipBtnText(DB.LegendCardData legendCardData)
    {
        //有穿装备显示立即更换
        var equipInfo = legendCardData.ArtifactInfo;
        // An empty artifact slot gets the equip text, and an equipped hero gets the roster text.
        if (equipInfo == null)
        {
            m_goToEquipmentBtnTxt.text = Utils.XLAT("hero_weapon_click_equip");
        }
        else
        {
            m_goToEquipmentBtnTxt.text = Utils.XLAT("hero_weapon_roster");
        }

        
    }

    private void RefreshRightGotoHeroBtnRedDot(DB.LegendCardData legendCardData)
    {
        // All red dots on the go-to-hero button share one state: shown when the hero can level up
        // or gain a star.
        bool shouldShow = HeroCardUtils.CanLevelOrStarLevelUp(legendCardData.LegendId);
        foreach (var item in m_goToHeroBtnRedDot)
        {
            NGUITools.SetActive(item, shouldShow);
        }
    }

    private void OnBenefitOrWeaponSelectedHandler(int index)
    {
        bool selectChanged = m_selectedBenefitAndWeaponIdx == index ? false : true;
        // Read before the index is stored, so it is true only on the first selection after OnOpen.
        bool selectedIndexInvalid = m_selectedBenefitAndWeaponIdx == -1 ? true : false;
        if(selectChanged)
        {
            m_selectedBenefitAndWeaponIdx = index;

            switch (index)
            {
                case 0:
                    m_benefitOrWeaponTabState = EnumRightViewState.E_Benefit;
                    break;
                case 1:
                    m_benefitOrWeaponTabState = EnumRightViewState.E_Weapon;
                    break;
                default:
                    m_benefitOrWeaponTabState = EnumRightViewState.E_None;
                    break;
            }
            //这里是含有选中改变的情况
            if (!selectedIndexInvalid)
            {
                bool isInDataNormal = false;
                var position2HeroDict = GetPosition2HeroDict(out isInDataNormal);
                if (!isInDataNormal)
                    return;
                RefreshRightMiddleUI(position2HeroDict);
            }
            //如果无效 说明是三个 Tab被复用了 在select组件被初始化时first调用了这个
            //任何hiearchy连的东西 start中 select第一个 然后被动调用
        }
    }

    //任命
    public void OnAssignClicked()
    {
        //需要知道 position
        int slotPosition = parliamentInfoList[m_selectedSlotIdx].GetPosition();
        GetLogicHandler().SwitchToAssignView(slotPosition);
    }
    //跳转装备
    public void OnGoToEquipmentClicked()
    {
        // An occupied position opens the artifact dialog filtered to the hero's artifact type, and
        // an empty one opens it with all types; a duplicate-position map opens nothing.
        int slotPosition = parliamentInfoList[m_selectedSlotIdx].GetPosition();
        bool isInDataNomal = false;
        var position2HeroDict = GetPosition2HeroDict(out isInDataNomal);
        if (!isInDataNomal)
            return;
        if (position2HeroDict.ContainsKey(slotPosition))
        {
            HeroArtifactMainDialog.OpenParamter param = new HeroArtifactMainDialog.OpenParamter();
            param.artifactType = position2HeroDict[slotPosition].HeroArtifactType;
            UIManager.inst.OpenDlg("HeroCard/HeroArtifactMainDialog", param, true, true, true);
        }
        else
        {
            //没有英雄情况下 跳转到自己背包里 【当前装备无】
            HeroArtifactMainDialog.OpenParamter param = new HeroArtifactMainDialog.OpenParamter();
            param.artifactType = HeroArtifactType.All;
            UIManager.inst.OpenDlg("HeroCard/HeroArtifactMainDialog", param, true, true, true);
        }
    }
    //跳转 英雄界面
    public void OnGoToHeroClicked()
    {
        // Only an occupied position opens the hero detail popup; clicking on an empty slot does
        // nothing.
        int slotPosition = parliamentInfoList[m_selectedSlotIdx].GetPosition();
        bool isInDataNomal = false;
        var position2HeroDict = GetPosition2HeroDict(out isInDataNomal);
        if (!isInDataNomal)
            return;
        if (position2HeroDict.ContainsKey(slotPosition))
        {
            //打开英雄详情界面
            UIManager.inst.OpenPopup("HeroCard/HeroInventoryDetailPopup", new HeroInventoryDetailPopup.Parameter() { legendId = position2HeroDict[slotPosition].LegendId });
        }
    }

    /// <summary>
    /// Accepts a prebuilt map so RefreshByInfoChanged does not build it twice; when null, a new map
    /// is built here.
    /// </summary>
    public void RefreshLeftUI(Dictionary<long, DB.LegendCardData> heroDic_ = null)
    {
        Dictionary<long, DB.LegendCardData> heroDic = null;
        if (heroDic_ == null)
        {
            bool isInDataNomal = false;
            heroDic = GetPosition2HeroDict(out isInDataNomal);
            if (!isInDataNomal)
                return;
        }
        else
        {
            heroDic = heroDic_;
        }

        // Slot data must be set first, because RefreshLeftBetterAppointRedDot reads each item's
        // legendCardData.
        RefreshLeftTitleSlot(heroDic);
        RefreshLeftAppointBtnName(heroDic);
        // The reset clears the appoint button dot and each item's assigned red point before the
        // next call turns on only the ones that apply.
        ResetLeftRedDot();
        RefreshLeftBetterAppointRedDot(heroDic);
        RefreshLeftBetterEuipRedDot();
        RefreshLeftHeroLvlUpRedDot();

    }
    private void ResetLeftRedDot()
    {
        NGUITools.SetActive(m_appointBtnRedDot, false);
        foreach (var parliamItem in parliamentItemList)
        {
            parliamItem.UpdateAssignedRedPoint();
        }
    }
    //任命按钮的红点如果要考虑用户体验，其实就只剩两种状态没有处理 architech在任命 2 探索官在任命
    //我傻了啊 不用考虑这种情况 因为按钮里英雄没有是不会显示红点的啊
    private void RefreshLeftBetterAppointRedDot(Dictionary<long, DB.LegendCardData> heroDic)
    {
        // For each slot, cards are tried until UpdateAssignedRedPoint returns true, and then that
        // slot stops; the appoint button dot is shown only when such a slot holds the same hero as
        // the selected slot. Example: the selected slot holds hero 12 and the item holding hero 12
        // reports a card, so the dot turns on.
        var legendCardDatas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);

        bool shouldShowSelectedBtnRedPoint = false;
        // Stays -1 when no slot is selected or the selected slot is empty, so no item can match
        // it.
        long selectedHeroId = -1;
        if (m_selectedSlotIdx != -1)
        {
            int position = parliamentInfoList[m_selectedSlotIdx].GetPosition();
            if (heroDic.ContainsKey(position))
            {
                selectedHeroId = heroDic[position].LegendId;
            }
        }
        foreach (var parliamItem in parliamentItemList)
        {
            foreach (var card in legendCardDatas)
            {
                if (parliamItem.UpdateAssignedRedPoint(card))
                {
                    if(parliamItem.legendCardData != null && selectedHeroId == parliamItem.legendCardData.LegendId)
                    {
                        shouldShowSelectedBtnRedPoint = true;
                    }
                    break;
                }
            }
        }

        NGUITools.SetActive(m_appointBtnRedDot, shouldShowSelectedBtnRedPoint);
        
    }
    //左侧任命按钮Text的修正
    private void RefreshLeftAppointBtnName(Dictionary<long, DB.LegendCardData> heroDic)
    {
        // With no slot selected, the button keeps its current text.
        if (m_selectedSlotIdx == -1)
        {
            return;
        }
        int position = parliamentInfoList[m_selectedSlotIdx].GetPosition();
        // An occupied position shows the swap text, and an empty one shows the assign text.
        if (heroDic.ContainsKey(position))
        {
            m_appointBtnTxt.text = Utils.XLAT("hero_weapon_swap_button");
        }
        else
        {
            m_appointBtnTxt.text = Utils.XLAT("hero_weapon_assign_button");
        }
    }
    private void RefreshLeftBetterEuipRedDot()
    {
        foreach (var parliamItem in parliamentItemList)
        {
            parliamItem.UpdateEuipedArtRedPoint();
        }
    }
    private void RefreshLeftHeroLvlUpRedDot()
    {
        foreach (var parliamItem in parliamentItemList)
        {
            parliamItem.UpdateLvlUpRedPoint();
        }
    }
    //从刷新左侧UI整合的逻辑，获得数据库里有position的英雄
    private Dictionary<long, DB.LegendCardData> GetPosition2HeroDict(out bool ret)
    {
        // Only cards with PositionAssigned enter the map, keyed by Position. If two cards share a
        // position, the first is kept, the later one is dropped, and ret becomes false. Example:
        // cards A and B both at position 3 give a map holding A with ret false, and every caller
        // in this class then returns without using it.
        ret = true;

        var legendCardDatas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);

        Dictionary<long, DB.LegendCardData> position2HeroDict = new Dictionary<long, DB.LegendCardData>();
        foreach (var card in legendCardDatas)
        {
            //这里有数据出错可能和黑名单上的英雄有关
            if (card.PositionAssigned)
            {
                if (position2HeroDict.ContainsKey(card.Position))
                {
                    ret = false;
                }
                else
                {
                    position2HeroDict.Add(card.Position, card);
                }
            }
        }
        return position2HeroDict;
    }
    private void RefreshLeftTitleSlot(Dictionary<long, DB.LegendCardData> heroDic)
    {
        foreach (var parliamItem in parliamentItemList)
        {
            DB.LegendCardData legendCardData = null;
            // A slot whose position has no entry receives null, which clears any hero it showed
            // before.
            if (heroDic.ContainsKey(parliamItem.GetTitlePosition()))
            {
                legendCardData = heroDic[parliamItem.GetTitlePosition()];
            }
            parliamItem.UpdateAssignedData(legendCardData);
        }
    }

    private void RefreshRightMiddleUI(Dictionary<long, DB.LegendCardData> heroDic)
    {
        // The fade restarts on every call, so each slot or tab change plays it from the start.
        m_detailAlphaTween.ResetToBeginning();
        m_detailAlphaTween.PlayForward();

        int position = parliamentInfoList[m_selectedSlotIdx].GetPosition();
        // Occupancy is decided by the assigned Position in the map, while the empty branch below
        // looks at OriginPosition to see whether any hero belongs to this seat.
        if (heroDic.ContainsKey(position))
        {
            NGUITools.SetActive(m_benefitsAndWeaponRoot, true);

            switch (m_benefitOrWeaponTabState)
            {
                case EnumRightViewState.E_None:
                    //第一次没有值 可以选择从数据库拿 或者就 none状态
                    m_benefitOrWeaponTabState = EnumRightViewState.E_Benefit;
                    NGUITools.SetActive(m_noHeroRoot, false);
                    NGUITools.SetActive(m_benefitsRoot, true);
                    NGUITools.SetActive(m_weaponRoot, false);
                    m_benefitsView.SetData(heroDic[position]);
                    break;
                case EnumRightViewState.E_Benefit:
                    NGUITools.SetActive(m_noHeroRoot, false);
                    NGUITools.SetActive(m_benefitsRoot, true);
                    NGUITools.SetActive(m_weaponRoot, false);
                    m_benefitsView.SetData(heroDic[position]);
                    break;
                case EnumRightViewState.E_Weapon:
                    NGUITools.SetActive(m_noHeroRoot, false);
                    NGUITools.SetActive(m_benefitsRoot, false);
                    NGUITools.SetActive(m_weaponRoot, true);
                    m_weaponView.SetData(heroDic[position]);
                    break;

            }
            RefreshRightGoToEquipmentBtnRedDot(heroDic[position]);
            RefreshRightGotoEquipBtnText(heroDic[position]);
            RefreshRightGotoHeroBtnRedDot(heroDic[position]);

            //给 portraitView发送通知
            GetLogicHandler().ShowPortraitView(heroDic[position], -1);
        }
        else
        {
            NGUITools.SetActive(m_noHeroRoot, true);
            List<DB.LegendCardData> legendCardDatas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
            // Any card whose origin is this position, assigned or not, selects the assign hint;
            // with none, the text says that the position is empty.
            DB.LegendCardData originPosHero = legendCardDatas.Find(e =>
            {
                return e.OriginPosition == position;
            });

            if (originPosHero != null)
            {
                m_noHeroDescLbl.text = Utils.XLAT("hero_council_assign");
            }
            else
            {
                m_noHeroDescLbl.text = Utils.XLAT("hero_council_empty_position");
            }
            NGUITools.SetActive(m_benefitsAndWeaponRoot, false);
            // Passing null clears the portrait when the slot is empty.
            GetLogicHandler().ShowPortraitView(null, -1);
        }


    }

    private void RefreshRightGoToEquipmentBtnRedDot(DB.LegendCardData legendCardData)
    {
        //如果没有英雄的话，要无红点显示。
        if(legendCardData == null)
        {
            foreach (var item in m_goToEquipmentRedDot)
            {
                NGUITools.SetActive(item, false);
            }

            return;
        }

        // The non-short-circuit | always evaluates both the equip check and the level-up check.
        bool haveBetter = HeroArtifactManager.Instance.HaveArtifactCanEquip(legendCardData) | HeroArtifactManager.Instance.HaveArtifactCanLevelUp(legendCardData.ArtifactInfo);

        foreach (var item in m_goToEquipmentRedDot)
        {
            NGUITools.SetActive(item, haveBetter);
        }
    }

    private void InitParliamentInfoList()
    {
        // Sorts the returned config list in place by ascending priority; List.Sort is unstable, so
        // entries with equal priority may come out in any order.
        parliamentInfoList = ConfigManager.inst.DB_Parliament.GetParliamentInfoList();
        parliamentInfoList.Sort(delegate (ParliamentInfo x, ParliamentInfo y)
        {
            return x.priority.CompareTo(y.priority);
        });
    }

}
