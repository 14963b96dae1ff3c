/*
 * Popup for claiming the special carnival currency earned through recharges. On open it caches the
 * carnival data record, wires its two buttons and subscribes RefreshDynamicUI to the data-updated
 * event, so claim counts and button visibility follow updates while it is open. Closing or
 * finalizing clears the buttons and unsubscribes. The currency icon is built once per opening,
 * while the counts refresh on each update.
 */
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class HolidayCarnivalGetMoreBuyPopup : Popup
{
    [SerializeField]
    public UILabel labelRechargeTip;

    [Header("Recharge")]
    [SerializeField]
    public  UITexture texRechargeItem;
    [SerializeField]
    public UILabel labelClaimNum;
    [SerializeField]
    public UILabel labelCanClaimNum;
    [SerializeField]
    public UIButton buttonRechargeGoto;
    [SerializeField]
    public UIButton buttonRechargeClaim;

    private DB.HolidayCarnivalData _dbData;

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        _dbData = DBManager.inst.DB_HolidayCarnival.GetHolidayCarnivalData();

        Init();
        RefreshUI();
    }

    private void Init()
    {
        // The button handlers are cleared before they are added, so reopening the popup does not
        // stack duplicate handlers.
        buttonRechargeGoto.onClick.Clear();
        buttonRechargeClaim.onClick.Clear();

        EventDelegate.Add(buttonRechargeGoto.onClick, OnRechargeGotoClick);
        EventDelegate.Add(buttonRechargeClaim.onClick, OnRechargeClaimClick);

        DBManager.inst.DB_HolidayCarnival.OnDataUpdated += RefreshDynamicUI;
    }

    private void Dispose()
    {
        buttonRechargeGoto.onClick.Clear();
        buttonRechargeClaim.onClick.Clear();
        DBManager.inst.DB_HolidayCarnival.OnDataUpdated -= RefreshDynamicUI;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Dispose();
    }

    public override void OnFinalize(UIControler.UIParameter orgParam = null)
    {
        base.OnFinalize(orgParam);
        Dispose();
    }

    private void RefreshUI()
    {
        RefreshStaticUI();
        RefreshDynamicUI();
    }

    private void RefreshStaticUI()
    {
        long internalId = HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_specialCurrencyInternalId;
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
        BuilderFactory.Instance.HandyBuild(texRechargeItem, itemStaticInfo.ImagePath);
    }

    private void RefreshDynamicUI()
    {
        long val = _dbData.GetNonReceivedSpecialCurrencyAmount();
        // Exactly one of the two buttons is shown. With 5 unclaimed the claim button appears; with
        // 0 the go-to-store button appears instead.
        bool canClaim = val > 0;
        Utils.SetActive(buttonRechargeGoto.gameObject, !canClaim);
        Utils.SetActive(buttonRechargeClaim.gameObject, canClaim);

        // The tip fills two placeholders with the gold amount and the special currency amount that
        // the manager reports for after a charge.
        labelRechargeTip.text = Utils.XLAT("tavern_destiny_get_for_gold_description", "0",
            HolidayCarnivalManager.Instance.GetGoldAmountAfterCharge(), "1", HolidayCarnivalManager.Instance.GetSpecialCurrencyAmountAfterCharge());
        labelClaimNum.text = Utils.XLAT("event_lucky_draw_draws_taken","0", _dbData.GetReceivedSpecialCurrencyAmount());
        labelCanClaimNum.text = Utils.XLAT("event_lucky_draw_draws_remaining", "0", val);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void OnRechargeGotoClick()
    {
        UIManager.inst.ClosePopup(ID);
        UIManager.inst.OpenDlg(UIManager.DialogType.IAPStoreDialog);
    }

    private void OnRechargeClaimClick()
    {
        // Requests the whole unclaimed amount as read at the moment of the click, not the number
        // last shown on the label.
        HolidayCarnivalManager.Instance.SendRequestClaimSpecialCurrency(_dbData.GetNonReceivedSpecialCurrencyAmount());
    }

}
