/*
 * Payment wrapper that sells products for in-game diamonds through a server request instead of a
 * store. SetGameObject names the receiver, and StartHelper must run after it: it builds the
 * product list from config tables, or from a built-in price table when that yields nothing, and
 * broadcasts the list as JSON to the receiver. Buy with a server id checks the cargo string, sends
 * the diamond purchase request and broadcasts success or error to the same receiver. Subscriptions
 * are reported as unavailable and purchases as always possible.
 */
using Ixnelix;
using Ixnelix.Abstract;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DiamondPaymentAndroid : BasePaymentWrapper
{
    /// <summary>
    /// Method names invoked by BroadcastMessage on the receiver GameObject and its children.
    /// </summary>
    const string FUNC_PAYMENT_INITIALIZE_SUCCESS="OnPaymentInitializeSuccess";
    const string FUNC_PAYMENT_INITIALIZE_ERROR="OnPaymentInitializeError";
    const string FUNC_NAME_PURCHASE_ERROR = "OnPaymentPurchaseError";
    const string FUNC_NAME_PAYMENT_PURCHASE_SUCCESS = "OnPaymentPurchaseSuccess";
    /// <summary>
    /// Fixed error payload broadcast for every failed server purchase, whatever the server's
    /// reason.
    /// </summary>
    const string ERROR_MESSAGE = "{errorCode:9999, errorMsg:\"\", errorLocalizedMsg:\"\"}";

    private static readonly object locker = new object(); 
    /// <summary>
    /// Created on first access of Instance; nothing in this class resets it.
    /// </summary>
    private static DiamondPaymentAndroid _instance;
    
    private string _targetGameObjectName;
    private GameObject _targetGameObject;

    /// <summary>
    /// One dictionary per product with the keys productId, title, description, price_currency_code,
    /// price, price_amount and price_amount_micros, in the shape StartHelper serializes for the
    /// receiver.
    /// </summary>
    private List<Dictionary<string, object>> _allProductData = new List<Dictionary<string, object>>();

	private void Log (string log)
	{
		Debug.Log(log);
	}


	/// <summary>
	/// Linear search returning the first entry whose productId matches, or null when none does or
	/// the list is empty.
	/// </summary>
	private Dictionary<string, object> GetProductData(string productId)
	{
		foreach (var pdata in _allProductData)
		{
			if(pdata.ContainsKey("productId") && pdata["productId"].ToString() == productId)
			{
				return pdata;
			}
		}
		return null;
	}
    public override void RestoreIAPCompletedTransactions()
    {
    }
    public static DiamondPaymentAndroid Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (locker) {                
                    _instance = new DiamondPaymentAndroid();
                }
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Finds the receiver by name on first use and again whenever the cached object has been
    /// destroyed, since Unity objects compare false once destroyed; returns null while no object of
    /// that name exists.
    /// </summary>
    private GameObject TargetGameObject
    {
        get
        {
            if(!_targetGameObject)
            {
                _targetGameObject = GameObject.Find(_targetGameObjectName);
            }
            return _targetGameObject;
        }
    }

    public override void SetGameObject(string gameObjectName)
    {
        _targetGameObjectName = gameObjectName;
    }

    public override void SetCurrencyWhitelist(string whitelist)
    {

    }

    public override bool CanMakePurchases ()
	{
		return true;
	}
    
	/// <summary>
    /// 这个方法需要在游戏初始化时调用. 使用gameObjectName方法指定了回调的GameObject名字之后,调用这个方法.
    /// </summary>

	public override void StartHelper()
	{
		Log(string.Format("StartHelper"));
        if(IxnelixSdk.Instance.Environment == "sandbox")
        {
        }

        // The config tables win; the built-in table is used only when a required file is missing
        // or no configured product had a price.
        if(!BuildProductListFromConfigFiles())
        {
            BuildProductListFromCode();
        }
        
        string productsJson = HSMiniJSON.Json.Serialize(_allProductData);
        // TargetGameObject must resolve here, otherwise this call throws before the list is
        // logged.
        TargetGameObject.BroadcastMessage(FUNC_PAYMENT_INITIALIZE_SUCCESS, productsJson);
        
        Log("diamond pay product list: " + productsJson);
	}
    
    private bool BuildProductListFromConfigFiles()
    {
        Log("BuildProductListFromConfigFiles");
        //using config files
        if (File.Exists(NetApi.inst.BuildLocalPath("iap_platform.json")) && File.Exists(NetApi.inst.BuildLocalPath("iap_price_default.json")))
        {
            _allProductData = new List<Dictionary<string, object>>();

            // With merged config, each platform entry resolves its product id for the current
            // project; otherwise only entries of the alipay table are read.
            if(PaymentManager.Instance.IsOpenConfigMerge)
            {
                var iapPlatformInfos = ConfigManager.inst.DB_IAPPlatform_New.GetAll();
                foreach (var info in iapPlatformInfos)
                {
                    string project = PaymentManager.Instance.Project;

                    string productId = info.GetProductID(project);

                    var iapPriceDefault = ConfigManager.inst.DB_IAPPrice.Get(productId);

            
                    // Products without a default price are logged and left out rather than
                    // aborting the whole list.
                    if (iapPriceDefault == null)
                    {
                        Debug.LogError(string.Format("cannot find product default price : {0}", productId));

                        continue;
                    }


                    double price = iapPriceDefault.cny;

                    // Micros are the yuan price times one million, truncated toward zero: a price
                    // of 6 gives 6000000.
                    long price_long = (long)(price * 1000000L);


                    Dictionary<string, object> pdata = new Dictionary<string, object>
                    {
                        {"productId", productId },
                        {"title", string.Empty},
                        {"description" , string.Empty},
                        {"price_currency_code" , "CNY"},
                        //price是给警视看
                        {"price",string.Format("CNY {0}",price)},
                        //price_amount是元的话
                        {"price_amount",price.ToString()},
                        //price_amount_micros是微分
                        {"price_amount_micros" , price_long}
                        
                    };
                    _allProductData.Add(pdata);
                }
            }
            else
            {
                List<IAPPlatformInfo> allIapPlatformInfos = ConfigManager.inst.DB_IAPPlatform.GetAll("alipay");
                foreach (var info in allIapPlatformInfos)
                {
                    //因为没有钻石支付，但是用户看到的显示价格需要和金币价格同步，因此这套程序从gold/cny进行读表
                    ConfigIAPFakePriceInfo iapPriceDefault = ConfigManager.inst.DB_IAPPrice.Get(info.product_id);

            
                    if (iapPriceDefault == null)
                    {
                        Debug.LogError(string.Format("cannot find product default price : {0}", info.product_id));
                        continue;
                    }


                    double price = iapPriceDefault.cny;

                    long price_long = (long)(price * 1000000L);


                    Dictionary<string, object> pdata = new Dictionary<string, object>
                    {
                        {"productId", info.product_id },
                        {"title", string.Empty},
                        {"description" , string.Empty},
                        {"price_currency_code" , "CNY"},
                        //price是给警视看
                        {"price",string.Format("CNY {0}",price)},
                        //price_amount是元的话
                        {"price_amount",price.ToString()},
                        //price_amount_micros是微分
                        {"price_amount_micros" , price_long}
                        
                    };
                    _allProductData.Add(pdata);
                }
            }
            
            // An empty result counts as failure so StartHelper falls back to the built-in table.
            return _allProductData.Count > 0;
        }
        else
        {
            return false;
        }
    }
    

    private void BuildProductListFromCode()
    {
        Log("BuildProductListFromCode");
        _allProductData = new List<Dictionary<string, object>>();
        // Fallback price list in yuan; each entry becomes the same seven-key dictionary as the
        // config path.
        Dictionary<string, double> allProducts = new Dictionary<string, double>()
        {
            {"com.ixnelix.koa.gold0",6},
            {"com.ixnelix.koa.gold1",30},
            {"com.ixnelix.koa.gold2",68},
            {"com.ixnelix.koa.gold3",128},
            {"com.ixnelix.koa.gold4",328},
            {"com.ixnelix.koa.gold5",648},
            {"com.ixnelix.koa.month0",30},
            {"com.ixnelix.koa.month1",68},
            {"com.ixnelix.koa.month2",128},
            {"com.ixnelix.koa.dailyrecharge",6},
            {"com.ixnelix.koa.dailyrecharge0",30},
            {"com.ixnelix.koa.dailyrecharge1",68},
            {"com.ixnelix.koa.dailyrecharge2",128},
            {"com.ixnelix.koa.limitedspecial0",68},
        };
        
        foreach (var pair in allProducts)
        {
            // For example the 648 entry yields price "CNY 648", price_amount "648" and
            // price_amount_micros 648000000.
            Dictionary<string, object> pdata = new Dictionary<string, object>
            {
                {"productId", pair.Key },
                {"title", string.Empty},
                {"description" , string.Empty},
                {"price_currency_code" , "CNY"},
                {"price",string.Format("CNY {0}",pair.Value)},
                {"price_amount",pair.Value.ToString()},
                {"price_amount_micros" , (long)(1000000L * pair.Value)}
                
            };
            _allProductData.Add(pdata);
        }
    }
    
    #region 直购


    /// <summary>
    /// 支付钻石
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="throughCargo"></param>
    public override void Buy (string productId, string throughCargo)
    {
        UnityEngine.Debug.LogError("have not implement");
    }
    public override void Buy (string productId, string serverId, string throughCargo)
    {
        Log(string.Format("Buy {0} {1} {2}", productId, serverId, throughCargo));

        //通透数据拆解一下确定物品合法性
        string[] ss = throughCargo.Split('|');
        if(ss.Length >= 4)
        {
            Hashtable param = new Hashtable();
            param.Add("through_cargo", throughCargo);
            param.Add("product_id", productId);
            // The callback broadcasts only if the receiver still exists, so a destroyed receiver
            // drops the result without notice.
            RequestManager.inst.SendRequest("Player:buyUseDiamond", param, (bool result, object data) => 
            {
                if(TargetGameObject)
                {
                    if(result)
                    {
                        // On success the receiver gets a JSON object echoing product_id and
                        // through_cargo.
                        var resultJson = new Dictionary<string, object>
                        {
                            {"product_id", productId},
                            {"through_cargo", throughCargo}
                        };
                        string finalJsonStr = HSMiniJSON.Json.Serialize(resultJson);
                        TargetGameObject.BroadcastMessage(FUNC_NAME_PAYMENT_PURCHASE_SUCCESS, finalJsonStr);
                    }
                    else
                    {
                        TargetGameObject.BroadcastMessage(FUNC_NAME_PURCHASE_ERROR, ERROR_MESSAGE);
                    }
                }
            }, true);
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("invalid throughcargo: {0}", throughCargo));
        }
    }
    
    /// <summary>
    /// Diamond purchases report no subscription state: nothing renews and subscriptions cannot be
    /// checked.
    /// </summary>
    public override bool GetSubsRenewing(string productId)
    {
        return false;
    }

    public override bool CanCheckSubs()
    {
        return false;
    }
    #endregion
}
