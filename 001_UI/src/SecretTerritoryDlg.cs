/*
 * Main event dialog: the card count, a map of layers, and a box that fills with coins. OnOpen
 * subscribes to item, fortune herald and box data changes and to the getBoxCoin reply, then builds
 * the whole UI and sizes the scroll panel; OnClose undoes both, so every handler is live only
 * while the dialog is open. Each data change redraws only what depends on it: item changes redraw
 * the header, box changes the header and box, and herald changes the layer slots and map lines.
 * Claiming sends a request, and the reply handler plays the collect effect.
 */
using UnityEngine;

/// <summary>
/// 秘藏字典主Ui
/// </summary>
public class SecretTerritoryDlg : UI.Dialog
{
    [SerializeField]
    private DiamondPriceItem _diamondPriceItem;
    [SerializeField]
    private UILabel _labelTitle;
    [SerializeField]
    private UITexture _textureProps;
    [SerializeField]
    private UILabel _labelPropsCount;
    [SerializeField]
    private UILabel _labelBoxDescription;
    [SerializeField]
    private UILabel _labelBoxReward;
    [SerializeField]
    private UITexture _textureBoxReward;
    [SerializeField]
    private UITexture _textureBox;
    [SerializeField]
    private UIButton _buttonClaim;
    [SerializeField]
    private UIButton _buttonBuy;
    [SerializeField]
    private UILabel _labelPackageBuy;
    [SerializeField]
    private GameObject _objItemPrefab;
    [SerializeField]
    private UITexture _bgTexture;

    /// <summary>
    /// Spawns layer slots from _objItemPrefab. It is built in UpdateMapUI and read by the
    /// herald-data handler, so the map must exist before herald changes arrive.
    /// </summary>
    private TemplateAutoGenerator _layerAutoGenerator;

    //========================   override  ================================
    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        AddEventHandler();
        UpdateUI();
        FixScrollView();
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

        RemoveEventHandler();
        // Slots are cleared only after the handlers are removed, so no change event reaches a
        // cleared map.
        ClearData();
    }

    //=======================================================================
    private void ClearData()
    {
        if (_layerAutoGenerator != null)
        {
            _layerAutoGenerator.Clear();
        }
    }

    private void AddEventHandler()
    {
        DB.DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        DB.DBManager.inst.DB_FortuneHerald.onDataChanged += OnFortuneHeraldDataChanged;
        DB.DBManager.inst.DB_FortuneHeraldBox.onDataChanged += OnFortuneHeraldBoxDataChanged;
        MessageHub.inst.GetPortByAction("FortuneHerald:getBoxCoin").AddEvent(OnBoxCoinClaimed);
    }

    private void RemoveEventHandler()
    {
        DB.DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DB.DBManager.inst.DB_FortuneHerald.onDataChanged -= OnFortuneHeraldDataChanged;
        DB.DBManager.inst.DB_FortuneHeraldBox.onDataChanged -= OnFortuneHeraldBoxDataChanged;
        // Must name the same port and handler as AddEventHandler, or the reply handler stays
        // registered after close.
        MessageHub.inst.GetPortByAction("FortuneHerald:getBoxCoin").RemoveEvent(OnBoxCoinClaimed);
    }

    private void OnItemDataChanged(long itemId)
    {
        UpdateMainUI();
    }

    private void OnFortuneHeraldBoxDataChanged(DB.FortuneHeraldBoxData data)
    {
        UpdateMainUI();
        UpdateBoxUI();
    }

    private void OnFortuneHeraldDataChanged(DB.FortuneHeraldData data)
    {
        var parent = _objItemPrefab.transform.parent.gameObject;
        // Layer markers are found among the children of the template's parent. Each marker's layer
        // number minus one is its slot index, because the slots follow the ascending layer order
        // set in UpdateMapUI.
        var slots = parent.GetComponentsInChildren<SecretTerritoryLayer>();

        if (slots != null)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                var currentSlot = _layerAutoGenerator.GetSlotByIndex(slots[i].layer - 1);
                if (currentSlot)
                {
                    (currentSlot as SecretTerritorySlot).UpdateUI();
                }
            }
        }

        // Map lines are refreshed after the slots on every herald data change.
        UpdateMapLine();
    }

    /// <summary>
    /// 更新Ui
    /// </summary>
    private void UpdateUI()
    {
        // Runs header, map, box and then lines; the lines are found among the children the map
        // step has just built.
        UpdateMainUI();
        UpdateMapUI();
        UpdateBoxUI();
        UpdateMapLine();
    }

    /// <summary>
    /// 更新基础数据Ui
    /// </summary>
    private void UpdateMainUI()
    {
        _labelTitle.text = Utils.XLAT("event_herald_fortune");

        BuilderFactory.Instance.HandyBuild(_textureProps, SecretTerritoryPayload.Instance.PropsImagePath);
        // The owned card count is shown with thousands separators.
        _labelPropsCount.text = Utils.FormatThousands(SecretTerritoryPayload.Instance.PropsCount.ToString());
    }

    /// <summary>
    /// 更新地图Ui
    /// </summary>
    private void UpdateMapUI()
    {
        // Any earlier slots are cleared before a new generator is made.
        ClearData();

        var dataList = ConfigManager.inst.DB_FortuneHeraldLayer.GetAllLayerInfo(SecretTerritoryPayload.Instance.GetCurGroupIdStr());
        // 确保列表顺序
        if (dataList != null)
        {
            // Sorting ascending by layer makes slot index layer - 1 match the markers' layer
            // numbers; for example, layer 1 is slot 0.
            dataList.Sort((a, b) =>
            {
                return a.layer.CompareTo(b.layer);
            });
        }

        var parent = _objItemPrefab.transform.parent.gameObject;
        _layerAutoGenerator = new TemplateAutoGenerator(null, null, _objItemPrefab, parent);
        _layerAutoGenerator.Set(dataList);

        var slots = parent.GetComponentsInChildren<SecretTerritoryLayer>();
        if (slots != null)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Each slot is moved to the position of its layer marker.
                var currentSlot = _layerAutoGenerator.GetSlotByIndex(slots[i].layer - 1);
                if (currentSlot)
                {
                    (currentSlot as SecretTerritorySlot).UpdatePosition(slots[i]);
                }
            }
        }
    }

    /// <summary>
    /// 更新箱子Ui
    /// </summary>
    private void UpdateBoxUI()
    {
        // Texts are blanked first so they stay empty when the group config is missing.
        _labelBoxDescription.text = string.Empty;
        _labelBoxReward.text = string.Empty;
        BuilderFactory.Instance.HandyBuild(_textureBoxReward, SecretTerritoryPayload.Instance.PropsImagePath);

        var groupIdStr = SecretTerritoryPayload.Instance.GetCurGroupIdStr();
        var groupInfo = ConfigManager.inst.DB_FortuneHeraldGroup.GetData(groupIdStr);
        if (groupInfo != null)
        {
            // The rate is a fraction shown as a percent: 0.15 becomes "15%".
            _labelBoxDescription.text = Utils.XLAT("item_event_herald_fortune_description", "0", string.Format("{0}%", groupInfo.ticketExtraCoinRate * 100));
            var boxData = DB.DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
            if (boxData != null)
            {
                _labelBoxReward.text = Utils.XLAT("event_herald_fortune_num") + boxData.amount;
            }
            else
            {
                _labelBoxReward.text = Utils.XLAT("event_herald_fortune_num") + 0;
            }

            // Claiming needs a box with more than zero coins. With no group config, the button
            // keeps its previous state.
            _buttonClaim.isEnabled = boxData != null && boxData.amount > 0;
        }

        // A bought package shows the claim button; otherwise the buy button is shown.
        NGUITools.SetActive(_buttonBuy.gameObject, !SecretTerritoryPayload.Instance.IsSpecialPackageBoughtBefore());
        NGUITools.SetActive(_buttonClaim.gameObject, SecretTerritoryPayload.Instance.IsSpecialPackageBoughtBefore());

        var specialPackage = SecretTerritoryPayload.Instance.GetBoxSpecialPackage();
        if (specialPackage != null)
        {
            _labelPackageBuy.text = Utils.XLAT("event_herald_fortune_open_button") + PaymentManager.Instance.GetFormattedPrice(specialPackage.ProductId, specialPackage.payId);

            if (!SecretTerritoryPayload.Instance.IsSpecialPackageBoughtBefore())
            {
                // Runs after the toggle above: when diamonds are enabled, the diamond price item
                // replaces the buy button and calls OnBoxBuyClick.
                _buttonBuy.gameObject.SetActive(!CustomDefine.IsDiamondEnabled);
                _diamondPriceItem.gameObject.SetActive(CustomDefine.IsDiamondEnabled);
                if (CustomDefine.IsDiamondEnabled)
                {
                    _diamondPriceItem.SetData(specialPackage.payId, OnBoxBuyClick);
                }
            }
        }

        UpdateBoxStatus();
    }

    /// <summary>
    /// 更新箱子状态
    /// </summary>
    private void UpdateBoxStatus()
    {
        // Particles on the box's first child are stopped up front, so only the fullest image
        // leaves them playing.
        Utils.StopParticles(_textureBox.transform.GetChild(0).gameObject, true);

        long value = 0;
        long totalMaxValue = DB.FortuneHeraldBoxData.CoinSourceData.GetTotalSourceMaxValue();
        var boxData = DB.DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
        if (boxData != null)
        {
            value = boxData.amount;
        }

        // A zero total max is handled here as well, which keeps the division below from dividing
        // by zero.
        if (value == 0 || totalMaxValue == 0)
        {
            BuilderFactory.Instance.HandyBuild(_textureBox, "Texture/Alliance/secret_card_1");
        }
        else
        {
            // The fill ratio picks the image: up to 0.1 gives card 2, up to 0.2 gives card 3, and
            // above that card 4 with particles. For example, 15 coins out of 100 gives 0.15 and
            // card 3.
            var mod = (float)value / totalMaxValue;
            if (mod <= 0.1f)
            {
                BuilderFactory.Instance.HandyBuild(_textureBox, "Texture/Alliance/secret_card_2");
            }
            else if (mod <= 0.2f)
            {
                BuilderFactory.Instance.HandyBuild(_textureBox, "Texture/Alliance/secret_card_3");
            }
            else 
            {
                BuilderFactory.Instance.HandyBuild(_textureBox, "Texture/Alliance/secret_card_4");
                Utils.PlayParticles(_textureBox.transform.GetChild(0).gameObject);
            }
        }
    }

    private void UpdateMapLine()
    {
        var parent = _objItemPrefab.transform.parent.gameObject;
        // Every line under the layer container redraws itself.
        var lines = parent.GetComponentsInChildren<SecretTerritoryLine>();

        if (lines != null)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].UpdateLine();
            }
        }
    }

    //===============================  按鈕处理 ==========================
    public void OnBoxBuyClick()
    {
        var specialPackage = SecretTerritoryPayload.Instance.GetBoxSpecialPackage();
        // The unlock popup opens only when both the package and its item exist, and the click is
        // logged only in that case.
        if (specialPackage != null && specialPackage.ItemInfo != null)
        {
            DragonPhantomUsePopup.Parameter param = new DragonPhantomUsePopup.Parameter();
            param.iapInfo = specialPackage;
            param.title = Utils.XLAT("event_herald_fortune_unlock_crystal_title");
            param.description = Utils.XLAT("event_herald_fortune_unlock_crystal_description", "0", specialPackage.ItemCount);
            UI.UIManager.inst.OpenPopup("Dragon/DragonPhantomUsePopup", param);
            
            #region Logging
            OperationTrace.TraceClick(ClickArea.FortuneHerald + "BuyTicket", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
            #endregion
        }
    }

    public void OnBoxClaimClick()
    {
        var boxData = DB.DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
        // Without a box or coins, this shows a join hint for 3 seconds and sends nothing.
        if (boxData == null || boxData.amount <= 0)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_herald_fortune_join_event"), null, 3f, true);
            return;
        }
        MessageHub.inst.GetPortByAction("FortuneHerald:getBoxCoin").SendRequest(null, null, true);

        #region Logging
        OperationTrace.TraceClick(ClickArea.FortuneHerald + "ClaimCoin", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
        #endregion
    }

    private void OnBoxCoinClaimed(object data)
    {
        // The reply is expected as a Hashtable with item_id and item_num, both defaulting to 0.
        // The effect plays only for a known item with a positive count.
        var claimedData = data as System.Collections.Hashtable;
        if (claimedData != null)
        {
            long itemId = 0;
            long itemNumber = 0;

            DB.DatabaseTools.UpdateData(claimedData, "item_id", ref itemId);
            DB.DatabaseTools.UpdateData(claimedData, "item_num", ref itemNumber);

            var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
            if (itemInfo != null && itemNumber > 0)
            {
                ValhallaPayload.Instance.ShowCollectEffect(itemInfo.ImagePath, itemNumber);
            }
        }
    }

    public void OnIntroduceClick()
    {
        Utils.OpenGeneralPlotPopup("event_alliance_fight_story_title", "event_herald_fortune_story_description", "Texture/GUI_Textures/secret_territory_banner");
    }

    public void OnGetMoreClick()
    {
        UI.UIManager.inst.OpenPopup("FortuneHerald/SecretTerritoryAcquirePropsPopup");

        #region Logging
        OperationTrace.TraceClick(ClickArea.FortuneHerald + "GetMore", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
        #endregion
    }

    private void FixScrollView()
    {
        var mainSplitScrollView = transform.GetComponentInChildren<UIScrollView>();
        if (mainSplitScrollView)
        {
            // The panel rect is set to the window size, and the background is moved left by half
            // the window width.
            var size = mainSplitScrollView.panel.GetWindowSize();
            mainSplitScrollView.panel.SetRect(0, 0, size.x, size.y);
            _bgTexture.transform.localPosition = new Vector3(-size.x / 2, 0, 0);
        }
    }
}
