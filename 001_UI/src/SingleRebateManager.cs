/*
 * Tracks a purchase rebate activity: its open window and, for each rebate entry, the purchase
 * count limit and the reward list the server sends. Initialize requests the activity data and
 * registers handlers on three message ports. The checkActivity reply fills the start and end times
 * and rebuilds the entry list through ActivityConfigData.Decode; an open notice requests the data
 * again, and a close notice zeroes the end time. Each entry reads its remaining and claimable
 * counts from the player's rebate record in DBManager on every access, and derives its pay id,
 * product id and price from config tables the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class SingleRebateManager
{
    /// <summary>
    /// One rebate entry. Only the id, the total count and the rewards are stored; every other value
    /// is looked up again each time it is read.
    /// </summary>
    public class ActivityConfigData
    {
        private long _internalId;
        private long _totalTimes;

        private List<KeyValuePair<long, long> > _rewardList = new List<KeyValuePair<long, long> >();

        public long InternalId => _internalId;
        public long TotalTimes => _totalTimes;
        /// <summary>
        /// Total minus the times already received, floored at zero: a total of 5 with 2 received
        /// gives 3, and with 7 received gives 0. With no player record yet, the full total is left.
        /// </summary>
        public long LeftTimes
        {
            get
            {
                var singleRebateData = DBManager.inst.DB_IapSingleRebate.Get();
                if (null != singleRebateData)
                {
                    return Mathf.Max(0, (int)(_totalTimes - singleRebateData.GetReceivedTimesById(_internalId)));
                }
                return _totalTimes;
            }
            
        }

        /// <summary>
        /// Zero until the player's rebate record exists.
        /// </summary>
        public long CurCanClaimTimes
        {
            get
            {
                var singleRebateData = DBManager.inst.DB_IapSingleRebate.Get();
                if (null != singleRebateData)
                {
                    return singleRebateData.GetCanClaimTimesById(_internalId);
                }
                return 0;
            }
        }

        public List<KeyValuePair<long, long> > RewardList => _rewardList;

        /// <summary>
        /// With config merging on, the product id comes from the merged table by pay id alone.
        /// Otherwise it comes from the per-platform table, keyed by the running platform and the
        /// pay id, and is an empty string when that row is missing.
        /// </summary>
        public string ProductId
        {
            get
            {
                if (PaymentManager.Instance.IsOpenConfigMerge)
                {
                    string product_id = ConfigManager.inst.DB_IAPPlatform_New.GetProductID(PayId);
                    return product_id;
                }
                else
                {
                    IAPPlatformInfo iapPlatformData = ConfigManager.inst.DB_IAPPlatform.Get(Application.platform, PayId);
                    if (null != iapPlatformData)
                    {
                        return iapPlatformData.product_id;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Resolved in two steps: the rebate row gives a payment level id, and that level's row
        /// gives the pay id. A missing row at either step yields an empty string.
        /// </summary>
        public string PayId
        {
            get
            {
                IapSingleRebateInfo iapSingleRebateInfo = ConfigManager.inst.DB_IapSingleRebate.GetData(_internalId);
                if (null != iapSingleRebateInfo)
                {
                    IAPPaymentLevelInfoNew iapPaymentLevelInfoNew = ConfigManager.inst.DB_IAPPaymentLevel_New.Get(iapSingleRebateInfo.payLevelId);
                    if (null != iapPaymentLevelInfoNew)
                    {
                        return iapPaymentLevelInfoNew.pay_id;
                    }
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Same two-step lookup as PayId, returning 0 when either row is missing.
        /// </summary>
        public long PaymentLevel
        {
            get
            {
                IapSingleRebateInfo iapSingleRebateInfo = ConfigManager.inst.DB_IapSingleRebate.GetData(_internalId);
                if (null != iapSingleRebateInfo)
                {
                    IAPPaymentLevelInfoNew iapPaymentLevelInfoNew = ConfigManager.inst.DB_IAPPaymentLevel_New.Get(iapSingleRebateInfo.payLevelId);
                    if (null != iapPaymentLevelInfoNew)
                    {
                        return iapPaymentLevelInfoNew.payment_level;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Both prices are resolved from ProductId and PayId, so each read repeats those config
        /// lookups.
        /// </summary>
        public string CurFormattedPrice 
        {
            get
            {
                return PaymentManager.Instance.GetFormattedPrice(ProductId, PayId);
            }
        }

        public double CurRealPrice
        {
            get
            {
                return PaymentManager.Instance.GetRealPrice (ProductId, PayId);
            }
        }


        /// <summary>
        /// The id is stored even when data is null; in that case the total count and the reward
        /// list keep their earlier values.
        /// </summary>
        public void Decode(long internalId, Hashtable data)
        {
            _internalId = internalId;
            if (null != data)
            {
                DatabaseTools.UpdateData(data, "times", ref _totalTimes);

                // Cleared before refilling so that decoding the same entry again does not append
                // duplicate rewards.
                _rewardList.Clear();
                if (data.ContainsKey("rewards"))
                {
                    Hashtable rewardsHashtable = data["rewards"] as Hashtable;
                    if (null != rewardsHashtable)
                    {
                        // Reward keys arrive as strings, and a key that cannot be parsed becomes
                        // 0. The list order follows the hashtable's enumeration, which is not
                        // sorted.
                        IEnumerator iter = rewardsHashtable.Keys.GetEnumerator();
                        while(iter.MoveNext())
                        {
                            long key = 0;
                            long.TryParse(iter.Current.ToString(), out key);
                            long value = 0;
                            // The count is read back using the parsed key's string form, so a key
                            // "101" with value "3" becomes the pair (101, 3).
                            long.TryParse(rewardsHashtable[key.ToString()].ToString(), out value);
                            KeyValuePair<long, long> kvp = new KeyValuePair<long, long>(key, value);
                            _rewardList.Add(kvp);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Created on the first access to Instance and reused afterwards.
    /// </summary>
    private static SingleRebateManager _instance;

    public static SingleRebateManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new SingleRebateManager();
            }
            return _instance;
        }
    }

    private long _startTime;
    public long StartTime => _startTime;
    
    private long _endTime;
    public long EndTime => _endTime;
    /// <summary>
    /// A half-open window: the activity is open at StartTime itself and already closed at EndTime.
    /// </summary>
    public bool IsActivityOpen => NetServerTime.inst.ServerTimestamp >= StartTime && NetServerTime.inst.ServerTimestamp < EndTime;
    
    private List<ActivityConfigData> _configDataList = new List<ActivityConfigData>();
    public List<ActivityConfigData> ConfigDataList => _configDataList;

    public ActivityConfigData GetConfigDataById(long internalId)
    {
        foreach(var configData in ConfigDataList)
        {
            if (configData.InternalId == internalId)
            {
                return configData;
            }
        }
        return null;
    }

    /// <summary>
    /// OnActivityDataCallback is attached to the same checkActivity port that
    /// SyncActivityConfigData sends on.
    /// </summary>
    public void Initialize()
    {
        SyncActivityConfigData();
        // init msg
        MessageHub.inst.GetPortByAction("IapSingleRebate:checkActivity").AddEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("iap_single_rebate_open_activity").AddEvent(OnActivityOpen);
        MessageHub.inst.GetPortByAction("iap_single_rebate_close_activity").AddEvent(OnActivityClose);
    }
    
    /// <summary>
    /// Removes the same three method groups that Initialize adds, so the two lists must be kept in
    /// step when a port is added.
    /// </summary>
    public void Dispose()
    {
        MessageHub.inst.GetPortByAction("IapSingleRebate:checkActivity").RemoveEvent(OnActivityDataCallback);
        MessageHub.inst.GetPortByAction("iap_single_rebate_open_activity").RemoveEvent(OnActivityOpen);
        MessageHub.inst.GetPortByAction("iap_single_rebate_close_activity").RemoveEvent(OnActivityClose);
    }
    
    private void OnActivityOpen(object data)
    {
        SyncActivityConfigData();
    }

    /// <summary>
    /// Setting the end time to 0 makes IsActivityOpen false for any non-negative server time,
    /// without waiting for new data.
    /// </summary>
    private void OnActivityClose(object data)
    {
        _endTime = 0;
    }

    /// <summary>
    /// The times are updated from the reply. The entry list is rebuilt only when rebate_data is
    /// present and is a hashtable; otherwise the previous list stays.
    /// </summary>
    private void OnActivityDataCallback(object data)
    {
        var result = data as Hashtable;
        if (null != result)
        {
            DatabaseTools.UpdateData(result, "start_time", ref _startTime);
            DatabaseTools.UpdateData(result, "end_time", ref _endTime);
            
            if (result.ContainsKey("rebate_data"))
            {
                Hashtable rebateHashtable = result["rebate_data"] as Hashtable;
                if (null != rebateHashtable)
                {
                    _configDataList.Clear();
                    IEnumerator iter = rebateHashtable.Keys.GetEnumerator();
                    while(iter.MoveNext())
                    {
                        long key = 0;
                        long.TryParse(iter.Current.ToString(), out key);
                        
                        ActivityConfigData configData = new ActivityConfigData();
                        // An entry whose value is not a hashtable is decoded from null, leaving it
                        // with only its id, a total of 0 and no rewards.
                        configData.Decode(key, rebateHashtable[key.ToString()] as Hashtable);
                        _configDataList.Add(configData);
                    }
                }
            }
        }
    }

    public void SyncActivityConfigData()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapSingleRebate:checkActivity").SendLoader(postData, null, true, false);
    }

    /// <summary>
    /// Requests the player's rebate record with no callback, so nothing here handles the reply.
    /// </summary>
    public void SyncServerData()
    {
        Hashtable postData = new Hashtable();
        postData.Add("uid", PlayerData.inst.uid);
        MessageHub.inst.GetPortByAction("IapSingleRebate:getUserData").SendRequest(postData, (Action<bool, object>)null, true);
    }
    
    /// <summary>
    /// Sends only the entry id with no callback, so the result is not handled here.
    /// </summary>
    public void Claim(long internalId)
    {
        Hashtable postData = new Hashtable();
        postData.Add("id", internalId);
        MessageHub.inst.GetPortByAction("IapSingleRebate:receive").SendRequest(postData, (Action<bool, object>)null, true);
    }
}
