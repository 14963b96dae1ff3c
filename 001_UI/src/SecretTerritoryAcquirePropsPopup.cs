/*
 * Popup listing the ways to earn the event's cards, with a buy shortcut. On open it collects the
 * source indexes from 1 to 11 that should be shown, spawns one slot per index from the item
 * template, and prints the total coins claimed so far. Closing clears the spawned slots.
 */
using UnityEngine;

/// <summary>
/// 秘藏字典获取更多秘藏卡的Ui
/// </summary>
public class SecretTerritoryAcquirePropsPopup : UI.Popup
{
    [SerializeField]
    private GameObject _objItemPrefab;
    [SerializeField]
    private UILabel _labelItemHaveGot;


    private TemplateAutoGenerator _autoGenerator;

    public override void OnOpen(UI.UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        UpdateUI();
    }

    public override void OnClose(UI.UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        if (_autoGenerator != null)
        {
            _autoGenerator.Clear();
        }
    }
    /// <summary>
    /// 点击关闭
    /// </summary>
    public void OnCloseClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }
    /// <summary>
    /// 点击购买
    /// </summary>
    public void OnBuyClick()
    {
        // The popup closes before the purchase dialog opens. The click is logged even when no
        // props item is found.
        OnCloseClick();

        var itemInfo = SecretTerritoryPayload.Instance.GetCurActivityProps();
        if (itemInfo != null)
        {
            IAPSpecialMainDialog.OpenParameter param = new IAPSpecialMainDialog.OpenParameter();
            param.tittle = Utils.XLAT("event_herald_fortune_buy_crystal_title");
            param.itemInternalId = itemInfo.internalId;
            // Limits the purchase dialog to the single "fortune_herald" category.
            param.type = new System.Collections.Generic.List<string>() {
                        "fortune_herald",
                    };
            UI.UIManager.inst.OpenDlg("IAP/IAPSpecialMainDialog", param);
        }

        OperationTrace.TraceClick(ClickArea.FortuneHerald + "BuyPackage", Utils.Hash("click_time", NetServerTime.inst.ServerTimestamp));
    }

    /// <summary>
    /// 刷新Ui
    /// </summary>
    private void UpdateUI()
    {
        System.Collections.Generic.List<int> dataList = new System.Collections.Generic.List<int>();
        // Sources are numbered 1 to 11. Only those that IsSourceShow accepts become slots, in
        // ascending order.
        for (int i = 1; i <= 11; i++)
        {
            if (DB.FortuneHeraldBoxData.CoinSourceData.IsSourceShow(i))
            {
                dataList.Add(i);
            }
        }

        // A new generator is made on each open, under the template's parent. Each slot gets its
        // int index as data, as SecretTerritoryCoinSourceSlot expects.
        _autoGenerator = new TemplateAutoGenerator(null, null, _objItemPrefab, _objItemPrefab.transform.parent.gameObject);
        _autoGenerator.Set(dataList);

        var boxData = DB.DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
        // Shows 0 when the player has no box record.
        _labelItemHaveGot.text = Utils.XLAT("event_herald_fortune_claimed") + (boxData == null ? 0 : boxData.traceData.TotalCoinGotBefore());
    }
}
