/*
 * Bridges the game and the CMS content SDK, exposed as a lazily created singleton. Initialize
 * subscribes to server message ports, native notifications and user and city data changes, and
 * Dispose clears the notification flags and removes the same handlers. Incoming notices are
 * dropped while the "is_cms_info_center" switch is off; otherwise a flag may be set and a C# event
 * is raised for the HUDs, which then read the public flags back. Outgoing data (gold, city level,
 * product lists, purchase results, alerts) goes through SendMessageToCMS as a JSON method call.
 * Purchases requested by the CMS go through BuyProduct to the IAP payload, and BI events are
 * traced only outside the editor when the SDK is installed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// Payload for the CMS BI event, serialized to JSON as it stands; the methods here fill d_c1 to
/// d_c3 and m1, the activity event also fills m2, and d_c4 and d_c5 are never set.
/// </summary>
public class CMSBI
{
    public IAPPackagePurchaseBICell d_c1;
    public IAPPackagePurchaseBICell d_c2;
    public IAPPackagePurchaseBICell d_c3;
    public IAPPackagePurchaseBICell d_c4;
    public IAPPackagePurchaseBICell d_c5;

    public IAPPackagePurchaseBICell m1;
    public IAPPackagePurchaseBICell m2;
}

public class CMSManager
{
    public enum CMSEntryType
    {
        Center,
        Bubble,
        Gift
    }

    /// <summary>
    /// Separator string for CMS cargo values; it has no use in this file.
    /// </summary>
    public const string CMS_THROUGH_CARGO_SPLITTER = "-";

    private static CMSManager _instance;

    #region Notification

    /// <summary>
    /// Badge flags read by the HUDs; Reset clears all five, and only NotifyPushNews and
    /// NotifyPushShare are set to true in this class.
    /// </summary>
    public bool NotifyNews;
    public bool NotifyShare;
    public bool NotifyGift;
    public bool NotifyPushNews;
    public bool NotifyPushShare;

    #endregion

    /// <summary>
    /// Payment channel chosen by the CMS for the last purchase; it is assigned only in CN builds,
    /// inside BuyProduct.
    /// </summary>
    public IapPaymentModePopup.PaymentMode CN_PaymentMode
    {
        private set;
        get;
    }

    /// <summary>
    /// Set through SetShowWindow and consumed by ShowWindow to decide whether the CMS popup is
    /// requested.
    /// </summary>
    private bool _needShowWindow;
    private bool _readyToShowWindow;

    public static CMSManager Instance
    {
        get
        {
            // Created on the first access, so any read of Instance, even from OnEnable of a HUD,
            // produces a manager; its handlers are still only attached once Initialize runs.
            if (_instance == null)
            {
                _instance = new CMSManager();
            }
            return _instance;
        }
    }

    public event System.Action OnCMS;
    public event System.Action OnCMSShare;
    public event System.Action OnNewsNotify;
    public event System.Action OnShareNotify;
    public event System.Action OnGiftNotify;

    #region Initiliaze

    public void Initialize()
    {
        // Each subscription made here has a matching removal in Dispose, so the two must stay in
        // step or a handler stays attached after Dispose.
        MessageHub.inst.GetPortByAction("CMS").AddEvent(OnCMSRecived);
        MessageHub.inst.GetPortByAction("cms_share").AddEvent(OnCMSShareRecived);
        MessageHub.inst.GetPortByAction("cms_payment_success").AddEvent(OnCMSPaymentSuccess);
        MessageHub.inst.GetPortByAction("cms_operation_quest_update_level").AddEvent(OnCMSActivityUpdated);

        NativeManager.inst.AddListener(NativeEvent.CMS_NEWS_NOTIFY, OnNewsNotifyReceived);
        NativeManager.inst.AddListener(NativeEvent.CMS_SHARE_NOTIFY, OnShareNotifyReceived);
        NativeManager.inst.AddListener(NativeEvent.CMS_GIFT_NOTIFY, OnGiftNotifyReceived);

        DB.DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
        DB.DBManager.inst.DB_City.onDataChanged += OnCityDataChanged;
    }

    public void Dispose()
    {
        // The flags are cleared before the handlers are detached, so the HUDs read all badges as
        // off afterwards.
        Reset();
        MessageHub.inst.GetPortByAction("CMS").RemoveEvent(OnCMSRecived);
        MessageHub.inst.GetPortByAction("cms_share").RemoveEvent(OnCMSShareRecived);
        MessageHub.inst.GetPortByAction("cms_payment_success").RemoveEvent(OnCMSPaymentSuccess);
        MessageHub.inst.GetPortByAction("cms_operation_quest_update_level").RemoveEvent(OnCMSActivityUpdated);

        NativeManager.inst.RemoveListener(NativeEvent.CMS_NEWS_NOTIFY, OnNewsNotifyReceived);
        NativeManager.inst.RemoveListener(NativeEvent.CMS_SHARE_NOTIFY, OnShareNotifyReceived);
        NativeManager.inst.RemoveListener(NativeEvent.CMS_GIFT_NOTIFY, OnGiftNotifyReceived);

        DB.DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
        DB.DBManager.inst.DB_City.onDataChanged -= OnCityDataChanged;
    }

    private void Reset()
    {
        NotifyNews = false;
        NotifyShare = false;
        NotifyGift = false;
        NotifyPushNews = false;
        NotifyPushShare = false;
    }

    private void OnNewsNotifyReceived()
    {
        // Native notices are forwarded as plain events without changing any flag; the subscribers
        // decide what to show from the current flags.
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        if (OnNewsNotify != null)
            OnNewsNotify();
    }

    private void OnShareNotifyReceived()
    {
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        if (OnShareNotify != null)
            OnShareNotify();
    }

    private void OnGiftNotifyReceived()
    {
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        if (OnGiftNotify != null)
            OnGiftNotify();
    }

    private void OnCMSPaymentSuccess(object obj)
    {
        // The payload is forwarded under "cmsPaySuccess" as received; if it is not a Hashtable,
        // null is sent as the parameters.
        Hashtable finalData = obj as Hashtable;

        SendMessageToCMS("cmsPaySuccess", finalData);

        AccountManager.Instance.ShowBindPop();
    }

    private void OnCMSActivityUpdated(object obj)
    {
        SendMessageToCMS("setGameActivityRedPoint", null);
    }

    private void OnUserDataChanged(long uid)
    {
        // Only changes to the local player's user record push a new gold count to the CMS.
        if (PlayerData.inst.uid == uid)
        {
            SetGold();
        }
    }

    private void OnCityDataChanged(long cityID)
    {
        // The city id is compared with the player's uid, and only a match triggers SetCityLevel.
        if (PlayerData.inst.uid == cityID)
        {
            SetCityLevel();
        }
    }

    #endregion

    /// <summary>
    /// 收到新消息
    /// </summary>
    public void OnCMSRecived(object data)
    {
        // A server "CMS" message sets the push-news flag before raising OnCMS, so subscribers that
        // read the flags already see it set.
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        NotifyPushNews = true;
        if (OnCMS != null)
            OnCMS();
    }

    /// <summary>
    /// 收到新的分享数据
    /// </summary>
    public void OnCMSShareRecived(object data)
    {
        if (!SwitchManager.Instance.GetSwitch("is_cms_info_center")) return;

        NotifyPushShare = true;
        if (OnCMSShare != null)
            OnCMSShare();
    }

    /// <summary>
    /// 设置是否需要打开公告窗口
    /// </summary>
    public void SetShowWindow(bool state)
    {
        _needShowWindow = state;
    }

    /// <summary>
    /// Returns true only when the popup request was actually sent; the flag is not cleared here, so
    /// later calls send it again until SetShowWindow(false).
    /// </summary>
    public bool ShowWindow()
    {
        if (_needShowWindow)
        {
            SendMessageToCMS("showCMSPopWindow", null);
            return true;
        }
        return false;
    }

    private void SendMessageToCMS(string method, object param)
    {
        // Every call to the SDK is wrapped as {"method": name, "parameters": param}; with a null
        // param the parameters entry carries null.
        string jsonString = Utils.Object2Json(
            new Hashtable
            {
                {"method", method},
                {"parameters", param}
            }
        );

        D.Log("[CMSManager]client to cms sdk\n" + jsonString);

        Ixnelix.IxnelixSdkUtils.Instance.sendMessageToCmsSDK(jsonString);
    }

    public void SetGold()
    {
        // Gold is sent as a string that has already been formatted by FormatThousands, not as a
        // number.
        string gold = Utils.FormatThousands(PlayerData.inst.userData.currency.gold.ToString());
        Hashtable data = new Hashtable();
        data["goldCount"] = gold;
        SendMessageToCMS("setGoldCount", data);
    }

    public void BuyProduct(Hashtable data)
    {
        // Each optional key falls back to an empty string when it is absent, so a request that
        // lacks "pay_id" looks up the product id with an empty ccpid.
        string windowId = string.Empty;
        if (data.ContainsKey("windowId"))
        {
            windowId = data["windowId"].ToString();
        }

        string cmsProductId = string.Empty;
        if (data.ContainsKey("cmsProductId"))
        {
            cmsProductId = data["cmsProductId"].ToString();
        }

        string iapId = string.Empty;
        if (data.ContainsKey("iapId"))
        {
            iapId = data["iapId"].ToString();
        }

        string ccpid = string.Empty;
        if (data.ContainsKey("pay_id"))
        {
            ccpid = data["pay_id"].ToString();
        }

        string group = string.Empty;
        if (data.ContainsKey("groupName"))
        {
            group = data["groupName"].ToString();
        }

        string productId = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(ccpid);

        // This block runs only in CN builds: it maps "wechat" or "alipay" to a payment mode, and
        // any other or missing value maps to None.
        if (CustomDefine.IsCNDefine())
        {
            string payChannel = string.Empty;
            if (data.ContainsKey("payChannel"))
            {
                payChannel = data["payChannel"].ToString();
            }

            if (payChannel == "wechat")
            {
                CN_PaymentMode = IapPaymentModePopup.PaymentMode.Wechat;
            }
            else if (payChannel == "alipay")
            {
                CN_PaymentMode = IapPaymentModePopup.PaymentMode.Alipay;
            }
            else
            {
                CN_PaymentMode = IapPaymentModePopup.PaymentMode.None;
            }


            bool isCN = CustomDefine.IsCNDefine();
            bool isWechatPayment = (CN_PaymentMode == IapPaymentModePopup.PaymentMode.Wechat);
            bool installed = WechatPayAndroid.Instance.CallWechatIsPaymentSupported();

            // If WeChat was chosen but WeChat payment is not supported on the device, the CMS is
            // told "notInstalledWechat" and no purchase starts.
            if (isCN && isWechatPayment && !installed)
            {
                //没有安装微信
                SendMessageToCMS("notInstalledWechat", null);
                return;
            }
        }

        // The purchase itself runs in the IAP payload; failure comes back through
        // OnCMSPaymentFailed, and success arrives later on the "cms_payment_success" message port.
        IAPStorePackagePayload.Instance.BuyCMSProduct(iapId, productId, group, windowId, cmsProductId, OnCMSPaymentFailed);
    }

    private void OnCMSPaymentFailed()
    {
        SendMessageToCMS("cmsPayFailed", null);
    }

    /// <summary>
    /// 发送本地配置产品列表到CMS
    /// </summary>
    public void SetDefaultProductList()
    {
        // Builds the product list from the local price config, for use before store prices are
        // available.
        List<ConfigIAPFakePriceInfo> iapFakePriceInfos = ConfigManager.inst.DB_IAPPrice.GetPriceInfos();
        ArrayList productList = new ArrayList();
        for (int i = 0; i < iapFakePriceInfos.Count; i++)
        {
            ConfigIAPFakePriceInfo info = iapFakePriceInfos[i];

            string id = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(info.id);
            // Config entries that have no platform product id are left out of the list.
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }

            Hashtable iapInfo = new Hashtable();
            iapInfo["product_id"] = id;
            // Price is sent as a string in millionths of the unit, truncated toward zero; for
            // example, 2.5 becomes "2500000".
            iapInfo["price"] = ((long)(info.price * 1000000)).ToString();
            iapInfo["currency"] = PaymentManager.Instance.GetCurrencyCode(info.id, info.id);
            iapInfo["formattedPrice"] = PaymentManager.Instance.GetFormattedPrice(id, info.id);

            productList.Add(iapInfo);
        }

        // Nothing is sent when every entry was skipped; the case is only logged.
        if (productList.Count > 0)
        {
            Hashtable data = new Hashtable();
            data["iapConfig"] = productList;
            SendMessageToCMS("setDefaultIapList", data);
        }
        else
        {
            D.Log("[CMSManager]default product list is empty!");
        }
    }

    public void SetProductList()
    {
        // Uses the products reported by the store through PaymentManager, and sends the price as
        // the store gave it instead of scaling it.
        List<Ixnelix.IxnelixProduct> productList = PaymentManager.Instance.ProductList;
        ArrayList list = new ArrayList();
        for (int i = 0; i < productList.Count; i++)
        {
            Ixnelix.IxnelixProduct iapInfo = productList[i];
            if (string.IsNullOrEmpty(iapInfo.ProductId))
                continue;

            Hashtable info = new Hashtable();
            info["product_id"] = iapInfo.ProductId;
            info["price"] = iapInfo.Price;
            info["currency"] = iapInfo.PriceCurrencyCode;
            info["formattedPrice"] = PaymentManager.Instance.GetFormattedPrice(iapInfo.ProductId, string.Empty);

            list.Add(info);
        }

        if (list.Count > 0)
        {
            Hashtable data = new Hashtable();
            data["iapConfig"] = list;
            SendMessageToCMS("setAppStoreIapList", data);
        }
        else
        {
            D.Log("[CMSManager]product list is empty!");
        }
    }

    public void ShowAlert(string title, string message, string buttonText, string buttonColor)
    {
        Hashtable data = new Hashtable();
        data["title"] = title;
        data["message"] = message;
        data["button1Text"] = buttonText;
        data["button1Color"] = buttonColor;
        SendMessageToCMS("showAlert", data);
    }

    /// <summary>
    /// The entry type's name becomes the "position" value, so renaming an enum member changes the
    /// reported data.
    /// </summary>
    public void SendEntryBI(CMSEntryType entryType)
    {
        Hashtable para = new Hashtable();

        CMSBI eventMap = new CMSBI();

        eventMap.d_c1 = new IAPPackagePurchaseBICell();
        eventMap.d_c1.key = "datafrom";
        eventMap.d_c1.value = "Server";
        eventMap.d_c2 = new IAPPackagePurchaseBICell();
        eventMap.d_c2.key = "position";
        eventMap.d_c2.value = entryType.ToString();
        eventMap.d_c3 = new IAPPackagePurchaseBICell();
        eventMap.d_c3.key = "action";
        eventMap.d_c3.value = "Entry";

        eventMap.m1 = new IAPPackagePurchaseBICell();
        eventMap.m1.key = "uid";
        eventMap.m1.value = PlayerData.inst.uid.ToString();

        string biData = Utils.Object2Json(eventMap);

        // In the editor the event is only logged and never traced; on a device it is traced only
        // when the SDK reports that it is installed.
        if (Application.isEditor)
        {
            D.Log("[CMSManager]CMS BI: " + biData);
            return;
        }

        if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
        {
            Ixnelix.IxnelixBi.Instance.TraceEvent("CMS", biData);
        }
    }

    /// <summary>
    /// Same shape as SendEntryBI, with the position fixed to "Share".
    /// </summary>
    public void SendShareBI()
    {
        Hashtable para = new Hashtable();

        CMSBI eventMap = new CMSBI();

        eventMap.d_c1 = new IAPPackagePurchaseBICell();
        eventMap.d_c1.key = "datafrom";
        eventMap.d_c1.value = "Server";
        eventMap.d_c2 = new IAPPackagePurchaseBICell();
        eventMap.d_c2.key = "position";
        eventMap.d_c2.value = "Share";
        eventMap.d_c3 = new IAPPackagePurchaseBICell();
        eventMap.d_c3.key = "action";
        eventMap.d_c3.value = "Entry";

        eventMap.m1 = new IAPPackagePurchaseBICell();
        eventMap.m1.key = "uid";
        eventMap.m1.value = PlayerData.inst.uid.ToString();

        string biData = Utils.Object2Json(eventMap);

        if (Application.isEditor)
        {
            D.Log("[CMSManager]CMS BI: " + biData);
            return;
        }

        if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
        {
            Ixnelix.IxnelixBi.Instance.TraceEvent("CMS", biData);
        }
    }

    /// <summary>
    /// Differs from the other BI events: datafrom is "Front", the action is "Click" at
    /// "MessageBall", and m2 carries the activity key under "Entry".
    /// </summary>
    public void SendActivityEntryBI(string activityKey)
    {
        Hashtable para = new Hashtable();

        CMSBI eventMap = new CMSBI();

        eventMap.d_c1 = new IAPPackagePurchaseBICell();
        eventMap.d_c1.key = "datafrom";
        eventMap.d_c1.value = "Front";
        eventMap.d_c2 = new IAPPackagePurchaseBICell();
        eventMap.d_c2.key = "position";
        eventMap.d_c2.value = "MessageBall";
        eventMap.d_c3 = new IAPPackagePurchaseBICell();
        eventMap.d_c3.key = "action";
        eventMap.d_c3.value = "Click";

        eventMap.m1 = new IAPPackagePurchaseBICell();
        eventMap.m1.key = "uid";
        eventMap.m1.value = PlayerData.inst.uid.ToString();
        eventMap.m2 = new IAPPackagePurchaseBICell();
        eventMap.m2.key = "Entry";
        eventMap.m2.value = activityKey;

        string biData = Utils.Object2Json(eventMap);

        if (Application.isEditor)
        {
            D.Log("[CMSManager]CMS BI: " + biData);
            return;
        }

        if (Ixnelix.IxnelixSdk.Instance.IsSdkInstalled())
        {
            Ixnelix.IxnelixBi.Instance.TraceEvent("CMS", biData);
        }
    }

    private void SetCityLevel()
    {
        Hashtable data = new Hashtable();
        // The level goes out as the raw value, not as a formatted string.
        data["cityLevel"] = PlayerData.inst.playerCityData.level;
        SendMessageToCMS("setCityLevel", data);
    }

}
