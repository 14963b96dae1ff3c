/*
 * Lists the player's heroes whose OriginPosition matches one parliament position, lets the player
 * pick one, and appoints or dismisses that hero. SetData stores the position, shows its name, and
 * rebuilds the hero items from a GameObjectPool. It then clicks the first item's frame and sets
 * the buttons. Frame presses flow through OnHeroFramePressed into _legendCardData, which the
 * buttons, benefit view and portrait all read. Appoint and resign callbacks refresh this view in
 * place and open a result popup, and the left panel slides through two tweens found in InitTween.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class HeroPositionAssignView : BaseHandlerView<HeroParliamentNewDialog>
{
    [SerializeField]
    private GameObject m_leftRoot;
    [SerializeField] private UIScrollView _heroScrollView;
    [SerializeField] private UIGrid _heroTable;
    [SerializeField]
    private PrefabPool m_heroPool;
    [SerializeField] private GameObject _heroItemPrefab;
    [SerializeField] private GameObject _heroItemRoot;
    [SerializeField]
    private UIButtonBar m_heroTab;

    [SerializeField]
    private GameObject m_rightRoot;
    [SerializeField]
    private GameObject m_benifitsRoot;
    [SerializeField]
    private GameObject m_noHeroRoot;
    [SerializeField]
    private HeroBenefitView m_benefitsView;

    //这个是政党的
    [SerializeField] private GameObject _noHeroHintNode;
    
    [SerializeField] private UILabel _heroPositionName;

    [SerializeField] private UIButton _assignButton;
    [SerializeField] private UIButton _removeButton;
    [SerializeField] private UILabel _assignButtonText;
    [SerializeField]
    private UIButton m_toMagicBtn;

    /// <summary>
    /// Set only by InitTween, which needs exactly two TweenPosition components under the left root.
    /// </summary>
    private TweenPosition m_showTween;
    private TweenPosition m_hideTween;

    /// <summary>
    /// Item wrappers in the same order as m_legendCardDataList; UpdateHeroInfo relies on index i
    /// matching in both lists.
    /// </summary>
    protected List<ParliamentHeroItemWrapper> m_parliamentHeroList;

    /// <summary>
    /// Position passed to SetData; used as the OriginPosition filter and as the config key for the
    /// position name.
    /// </summary>
    private int _heroPosition;
	/// <summary>
	/// The hero currently picked in the list, or null when none is; ClearData resets it.
	/// </summary>
	private DB.LegendCardData _legendCardData;

    /// <summary>
    /// Hero item objects are taken from this pool in CreateItemRenderer and returned to it in
    /// ClearData.
    /// </summary>
    private GameObjectPool _itemPool = new GameObjectPool();
    private List<DB.LegendCardData> m_legendCardDataList = new List<DB.LegendCardData>();

    private Color _benefitActiveColor = new Color(0.21f, 0.67f, 0.12f);
    private int m_selectedSlotIdx;
    //生命周期
    public override void OnOpen()
    {
        base.OnOpen();
        m_benefitsView.OnOpen();
        m_benefitsView.RegisterLogicHandler(GetLogicHandler());
        m_selectedSlotIdx = -1;
        InitTween();
    }
    public override void OnClose()
    {
        base.OnClose();
        m_benefitsView.OnClose();
        m_benefitsView.RegisterLogicHandler(null);
        // Clearing the finish callbacks keeps Reposition from running on a closed view.
        if (m_showTween)
        {
            m_showTween.onFinished.Clear();
        }
        // ClearData nulls the selection, which makes a late appoint callback return early.
        ClearData();
    }
    //界面显示与隐藏
    public void ShowSelf()
    {
        NGUITools.SetActive(m_leftRoot, true);
        // Rewinding first lets the slide-in replay each time the view is shown.
        m_showTween.ResetToBeginning();
        m_showTween.PlayForward();
        NGUITools.SetActive(m_rightRoot, true);
    }
    public void HideSelf()
    {
        // The hide tween plays only while its transform sits right of x = -10, so a panel already
        // slid out is not moved again.
        if(m_hideTween.transform.localPosition.x > -10.0f)
        {
            m_hideTween.ResetToBeginning();
            m_hideTween.PlayForward();
        }
        NGUITools.SetActive(m_rightRoot, false);
    }

    private void InitTween()
    {
        TweenPosition[] tweenPositions = m_leftRoot.GetComponentsInChildren<TweenPosition>();
        if (tweenPositions.Length != 2)
            return;
        // The tween that starts from x near 0 is the hide tween, because it leaves the shown
        // position; the other one is the show tween. Mathf.Approximately absorbs tiny float error
        // around 0.
        if (Mathf.Approximately(0.0f, tweenPositions[0].@from.x))
        {
            m_hideTween = tweenPositions[0];
            m_showTween = tweenPositions[1];
        }
        else
        {
            m_hideTween = tweenPositions[1];
            m_showTween = tweenPositions[0];
        }
        // Clearing before adding keeps repeated OnOpen calls from stacking several Reposition
        // callbacks.
        m_showTween.onFinished.Clear();
        EventDelegate.Add(m_showTween.onFinished, Reposition);
    }

    //下面是数据处理

    public void SetData(int position_)
    {
        _heroPosition = position_;

        // UpdateUI has to run before UpdateAssignButtonStatus, because it picks the first hero and
        // so sets _legendCardData.
        UpdatePanelInfo();
        UpdateUI();
        UpdateAssignButtonStatus();
        //手动挡开关模式
        //出现预览之后，需要保证里面的tween播放
        m_heroTab.SelectedIndex = m_selectedSlotIdx = 0;
    }

    public void OnAssignButtonClicked()
    {
        if (_legendCardData != null)
        {
            // The current holder of the position is read before the request, so the popup can show
            // the swap from the old hero to the new one.
            DB.LegendCardData oldHero = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataByPosition(_legendCardData.OriginPosition);

            HeroCardUtils.AppointPosition(PlayerData.inst.uid, _legendCardData.LegendId, _legendCardData.OriginPosition, (bool ret, object data) =>
                {
                    if (ret)
                    {
                        // The callback can arrive after the view is closed or destroyed; a closed
                        // view has no selected hero, and Unity's null comparison on a destroyed
                        // object stops the refresh.
                        if (base.gameObject == null || _legendCardData == null)
                        {
                            return;
                        }
                        // Resets the per-hero new flag stored under a key built from the hero id.
                        PlayerPrefsEx.SetInt("hero_card_is_new_" + _legendCardData.LegendId.ToString(), 0);
                        AudioManager.Instance.StopAndPlaySound("sfx_city_hero_appoint");
                        UpdateHeroInfo();
                        UpdateAssignButtonStatus();
                        UpdateBenefitView();

                        HeroAppointmentPopup.OpenParameter param = new HeroAppointmentPopup.OpenParameter();
                        // A fresh appointment shows one card; a replacement shows the old hero
                        // first and the new one second.
                        if (oldHero == null)
                        {
                            param.legendCardData1 = _legendCardData;
                        }
                        else
                        {
                            param.legendCardData1 = oldHero;
                            param.legendCardData2 = _legendCardData;
                        }
                        param.M_isDismiss = false;
                        UIManager.inst.OpenPopup("HeroCard/HeroAppointmentPopup", param);
                    }
                }
            );
        }
    }

    public void OnDismissButtonClicked()
    {
        if (_legendCardData != null)
        {
            // Resigning works by position; on success the same hero is shown in the popup with the
            // dismiss flag set.
            HeroCardUtils.ResignPosition(PlayerData.inst.uid, _legendCardData.OriginPosition, (bool ret, object data) =>
                {
                    if (ret)
                    {
                        if (base.gameObject == null)
                        {
                            return;
                        }
                        AudioManager.Instance.StopAndPlaySound("sfx_city_hero_dismiss");
                        UpdateHeroInfo();
                        UpdateAssignButtonStatus();
                        UpdateBenefitView();
                        HeroAppointmentPopup.OpenParameter param = new HeroAppointmentPopup.OpenParameter();
                        param.legendCardData1 = _legendCardData;
                        param.M_isDismiss = true;
                        UIManager.inst.OpenPopup("HeroCard/HeroAppointmentPopup", param);
                    }
                }
            );
        }
    }
    public void OnGoToMagicClicked()
    {
        //政党界面加政党，再加英雄界面。就如双螺旋一样跳跃
        UIManager.inst.OpenDlg("HeroCard/HeroRecruitDlg", null, true, true, true);
    }

    public void OnBackViewClicked()
    {
        GetLogicHandler().SwitchToTitleView(true);
    }

    /// <summary>
    /// Re-reads each listed hero by LegendId and replaces both the cached card and its item data at
    /// the same index; a hero no longer found keeps its old data.
    /// </summary>
    private void UpdateHeroInfo()
    {
        List<DB.LegendCardData> datas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        if (datas != null)
        {
            for (int i = 0; i < m_legendCardDataList.Count; ++i)
            {
                DB.LegendCardData data = datas.Find((DB.LegendCardData x) =>
                {
                    return x.LegendId == m_legendCardDataList[i].LegendId;
                }
                );
                if (data != null)
                {
                    //empty hero没有刷新
                    m_legendCardDataList[i] = data;
                    m_parliamentHeroList[i].SetData(data);
                }
            }
        }
    }


    //中属性界面
    //这里改过收直接clear了保证还会有一个绑定
    private void UpdateUI()
    {
        // Returns the previous items to the pool and unsubscribes them before new ones are made,
        // so old items do not keep firing OnHeroFramePressed.
        ClearData();
        List<DB.LegendCardData> datas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);

        if (datas != null && datas.Count > 0)
        {
            NGUITools.SetActive(_noHeroHintNode, false);
            NGUITools.SetActive(m_benifitsRoot, true);
            NGUITools.SetActive(m_noHeroRoot, false);
            NGUITools.SetActive(_heroTable.gameObject, true);
            // The candidates are the heroes whose OriginPosition equals this position, assigned or
            // not; for position 5 and cards with origins 5, 5 and 2, two items are built.
            m_legendCardDataList = datas.FindAll((DB.LegendCardData x) =>
            {
                return x.OriginPosition == _heroPosition;
            }
            );

            if (m_legendCardDataList != null && m_legendCardDataList.Count > 0)
            {
                m_parliamentHeroList = new List<ParliamentHeroItemWrapper>();

                for (int i = 0; i < m_legendCardDataList.Count; ++i)
                {
                    ParliamentHeroItemWrapper wrapper = CreateItemRenderer(m_legendCardDataList[i]);
                    m_parliamentHeroList.Add(wrapper);
                }
                if (m_legendCardDataList.Count > 0)
                {
                    _assignButton.isEnabled = true;
                    // Clicking the first frame makes the first hero the selection, so the buttons
                    // and benefit view have data.
                    m_parliamentHeroList[0].OnHeroFrameClicked();
                }
                RefreshHeroTab();
            }
            else
            {
                // With no candidate heroes, the list and benefits are hidden, the hint shows, and
                // assigning is disabled.
                NGUITools.SetActive(_noHeroHintNode, true);
                NGUITools.SetActive(_heroTable.gameObject, false);
                NGUITools.SetActive(m_benifitsRoot, false);
                NGUITools.SetActive(m_noHeroRoot, true);
                _assignButton.isEnabled = false;
            }
        }
        else
        {
            NGUITools.SetActive(_noHeroHintNode, true);
            NGUITools.SetActive(_heroTable.gameObject, false);
            NGUITools.SetActive(m_benifitsRoot, false);
            NGUITools.SetActive(m_noHeroRoot, true);
            _assignButton.isEnabled = false;
        }
    }

    private void RefreshHeroTab()
    {
        int uiIndex;
    }

    private void OnHeroSelectedHandler(int index)
    {
        bool needUpdate = m_selectedSlotIdx == index ? false : true;
        if (needUpdate)
        {
            m_selectedSlotIdx = index;
            _legendCardData = m_legendCardDataList[index];
            UpdateAssignButtonStatus();
            UpdateBenefitView();

        }
    }

    private void OnHeroFramePressed(DB.LegendCardData legendCardData)
    {
        // Pressing the hero that is already selected does nothing.
        if (_legendCardData != null && _legendCardData.LegendId == legendCardData.LegendId)
        {
            return;
        }
        // Every item gets the pressed card, so each can redraw its selected state.
        foreach (var item in m_parliamentHeroList)
        {
            item.RefreshUI(legendCardData);
        }
        _legendCardData = legendCardData;
        UpdateAssignButtonStatus();
        UpdateBenefitView();
        //给 portraitView发送通知
        GetLogicHandler().ShowPortraitView(_legendCardData, -1);
    }

    private void UpdatePanelInfo()
    {
        // The config is keyed by the position's string form; if no entry is found, the name label
        // keeps its old text.
        ParliamentInfo positionInfo = ConfigManager.inst.DB_Parliament.Get(_heroPosition.ToString());
        if (positionInfo != null)
        {
            _heroPositionName.text = positionInfo.Name;
        }
    }

    private void ClearData()
    {
        _legendCardData = null;

        if (m_parliamentHeroList != null)
        {
            foreach (var item in m_parliamentHeroList)
            {
                // The handler is removed before release, so a reused pooled object does not call
                // this view twice.
                item.OnHeroFramePressed -= OnHeroFramePressed;
                var go = item.gameObject;
                go.SetActive(false);
                _itemPool.Release(go);
            }
            m_parliamentHeroList.Clear();
        }
        _itemPool.Clear();
    }

    private void Reposition()
    {
        _heroTable.Reposition();
        // For now, NGUI scroll view need reset postion after reposition.
        _heroScrollView.ResetPosition();
        _heroScrollView.gameObject.SetActive(false);
        _heroScrollView.gameObject.SetActive(true);
    }

    private ParliamentHeroItem CreateItemRenderer(ParliamentHeroItem item, DB.LegendCardData legendCardData)
    {
        item.SetData(legendCardData, true);
        ParliamentHeroInfo heroInfo = ConfigManager.inst.DB_ParliamentHero.Get(legendCardData.LegendId);
        if (heroInfo != null)
        {
            item.SetGrey(heroInfo.quality, false);
        }
        return item;
    }

    private ParliamentHeroItemWrapper CreateItemRenderer(DB.LegendCardData legendCardData)
    {
        // Each item is spawned under the hero table, scaled to 0.65, and subscribed to frame
        // presses; ClearData undoes the subscription.
        _itemPool.Initialize(_heroItemPrefab, _heroItemRoot);
        GameObject go = _itemPool.AddChild(_heroTable.gameObject);
        go.transform.localScale = Vector3.one * 0.65f;
        go.SetActive(true);
        ParliamentHeroItemWrapper wrapper = go.GetComponent<ParliamentHeroItemWrapper>();
        wrapper.SetData(legendCardData);
        wrapper.OnHeroFramePressed += OnHeroFramePressed;
        return wrapper;
    }

    private void UpdateBenefitView()
    {
        // The benefit panel is hidden while no hero is selected.
        NGUITools.SetActive(m_benifitsRoot, _legendCardData != null);
        if (_legendCardData == null)
            return;

        m_benefitsView.SetData(_legendCardData);
    }

    /// <summary>
    /// With no hero selected, only the button to the recruit dialog shows. An assigned hero shows
    /// the remove button. An unassigned hero shows the assign button, whose text becomes the
    /// replace text when another hero already holds that origin position.
    /// </summary>
    private void UpdateAssignButtonStatus()
    {
        _assignButtonText.text = Utils.XLAT("hero_council_position_appoint");
        if (_legendCardData == null)
        {
            NGUITools.SetActive(_assignButton.gameObject, false);
            NGUITools.SetActive(_removeButton.gameObject, false);
            NGUITools.SetActive(m_toMagicBtn.gameObject, true);
            return;
        }
        NGUITools.SetActive(m_toMagicBtn.gameObject, false);
        NGUITools.SetActive(_assignButton.gameObject, !_legendCardData.PositionAssigned);
        NGUITools.SetActive(_removeButton.gameObject, _legendCardData.PositionAssigned);
        if (!_legendCardData.PositionAssigned)
        {
            _assignButtonText.text = HasPositionAssigned(_legendCardData.OriginPosition) ? Utils.XLAT("hero_council_position_replace") : Utils.XLAT("hero_council_position_appoint");
        }
    }

    /// <summary>
    /// True when any of the player's cards has this origin position and is assigned, for example
    /// another hero already seated at position 5.
    /// </summary>
    private bool HasPositionAssigned(int position)
    {
        List<DB.LegendCardData> legendCardDatas = DB.DBManager.inst.DB_LegendCard.GetLegendCardDataListByUid(PlayerData.inst.uid);
        if (legendCardDatas != null)
        {
            return legendCardDatas.Find((DB.LegendCardData x) =>
            {
                return (x.OriginPosition == position && x.PositionAssigned == true);
            }
            ) != null;
        }
        return false;
    }
}
