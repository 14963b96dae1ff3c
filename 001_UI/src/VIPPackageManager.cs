/*
 * Singleton created lazily on first Instance access. Initialize registers a handler for the
 * activity-closed push and Dispose removes it. The handler decodes an endTime of 0 into the shared
 * activity data and then raises OnActivityClosed. Lookups read level configs and purchase state
 * from the current activity data, and BuyPackage starts a special-product purchase tagged with
 * PACKAGE_NAME.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// vip等级限时礼包管理类.
/// </summary>
public class VIPPackageManager
{
    /// <summary>
    /// The package name.
    /// </summary>
    public const string PACKAGE_NAME = "vip_time_limit_package";

    private static VIPPackageManager _instance;
    /// <summary>
    /// 获取实例.
    /// </summary>
    public static VIPPackageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VIPPackageManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The on activity closed.
    /// </summary>
    public Action OnActivityClosed;

    /// <summary>
    /// 初始化.
    /// </summary>
    public void Initialize()
    {
        MessageHub.inst.GetPortByAction("vip_time_limit_package_activity_closed").AddEvent(OnPushActivityClosed);
    }

    /// <summary>
    /// 析构.
    /// </summary>
    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("vip_time_limit_package_activity_closed").RemoveEvent(OnPushActivityClosed);
    }

    /// <summary>推送活动关闭.</summary>
    /// <param name="obj">Object.</param>
    private void OnPushActivityClosed(object obj)
    {
        // 活动结束
        Hashtable hashtable = new Hashtable();
        // Decode receives a table that holds only endTime, set to 0.
        hashtable["endTime"] = 0;
        ActivityManager.Instance.vipPackageData.Decode(hashtable);
        // Raised after Decode, so listeners read the already updated activity data.
        if (OnActivityClosed != null)
        {
            OnActivityClosed();
        }
    }

    /// <summary>
    /// 根据VIP等级获取配置.
    /// </summary>
    /// <returns>The config.</returns>
    /// <param name="vipLevel">Vip level.</param>
    public VIPPackageLevelConfig GetConfig(long vipLevel)
    {
        List<VIPPackageLevelConfig> config = ActivityManager.Instance.vipPackageData.ConfigList;
        // Returns the first config whose Level equals vipLevel, or the default value when none
        // matches.
        return config.Find((VIPPackageLevelConfig package) => { return package.Level == vipLevel; });
    }

    /// <summary>
    /// 根据VIP等级获取购买状态信息.
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="vipLevel">Vip level.</param>
    public DB.VIPPackageData GetData(long vipLevel)
    {
        long activityID = ActivityManager.Instance.vipPackageData.ActivityID;
        // Purchase state is keyed by both the current activity id and the level.
        return DB.DBManager.inst.DB_VIPPackage.GetData(activityID, vipLevel);
    }

    /// <summary>
    /// 购买等级礼包.
    /// </summary>
    /// <param name="config">Config.</param>
    public void BuyPackage(VIPPackageLevelConfig config, Action complete = null)
    {
        // Maps the config's PayID to the platform product id.
        string pid = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(config.PayID);
        IAPStorePackagePayload.Instance.BuySpecialProduct(
            config.Level,
            pid,
            config.Level.ToString(),
            PACKAGE_NAME,
            () =>
            {
                // complete is optional and runs from the purchase callback.
                if (complete != null)
                {
                    complete();
                }
            });
    }
}
