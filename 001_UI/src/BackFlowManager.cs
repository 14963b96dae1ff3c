/*
 * Holds the player's return ("back flow") data in a lazily created singleton. Decode builds it
 * from a server Hashtable and sets ShowBackFlow. The BackFlowData getter refreshes the buff and
 * package lists from their payloads on every read, so callers see buffs and packages as they
 * currently stand. Init and Dispose add and remove the handlers for game-mode-ready and
 * job-created events, and both reset ShowBackFlow.
 */
using UI.Kingdom;
using System;
using System.Collections;
using System.Collections.Generic;


public class BackFlowManager
{
    private static BackFlowManager _instance;
    private BackFlowData _backFlowData;

    /// <summary>
    /// Created on first access, with no Init call; Init must be called separately to hook up the
    /// events.
    /// </summary>
    public static BackFlowManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new BackFlowManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
		GameEngine.Instance.OnGameModeReady += OnGameModeReady;
        JobManager.Instance.OnJobCreated += OnJobDataCreated;

        ShowBackFlow = false;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
        JobManager.Instance.OnJobCreated -= OnJobDataCreated;

        ShowBackFlow = false;
    }

    void OnGameModeReady()
    {
    }
    
    void PreBackFlow()
    {
    }

    public void ProBackFlow()
    {
        if (GameEngine.IsReady())
        {
        }
    }

    /// <summary>
    /// Any Hashtable input sets ShowBackFlow and replaces the earlier data, even when none of the
    /// keys are present. Non-Hashtable input leaves everything as it was.
    /// </summary>
    public void Decode(object o)
    {
        Hashtable arg = o as Hashtable;
        if (arg != null)
        {
            ShowBackFlow = true;
            _backFlowData = new BackFlowData();
            if (arg.ContainsKey("reward_benefits") && arg["reward_benefits"] != null)
            {
                List<long> benefitsList = new List<long>();
                ArrayList benefitArr = arg["reward_benefits"] as ArrayList;
                // Entries that do not parse as long are skipped rather than stored.
                for (int j = benefitArr.Count, i = 0; i < j; i++)
                {
                    long id;
                    if(long.TryParse(benefitArr[i].ToString(), out id))
                    {
                        benefitsList.Add(id);
                    }
                }
                _backFlowData.benefitsList = benefitsList;
            }
            if (arg.ContainsKey("reward_group_id") && arg["reward_group_id"] != null)
            {
                var groupId = arg["reward_group_id"].ToString();
                long outId;
                // The group id and its rewards_special row are kept only when the value parses as
                // long; otherwise both stay null.
                if(long.TryParse(groupId.ToString(), out outId))
                {
                    _backFlowData.rewardGroupId = groupId.ToString();
                    _backFlowData.rewardInfo = ConfigManager.inst.DB_RewardsSpecial.GetData(outId);
                }
            }
            if (arg.ContainsKey("limit_packages") && arg["limit_packages"] != null)
            {
                List<BackFlowData.LimitPackage> packages = new List<BackFlowData.LimitPackage>();
                ArrayList packageArr = arg["limit_packages"] as ArrayList;
                // Each entry is read as a two-item list [package group internal id, time span]. It
                // is kept only when the time span is above zero, so an unparsable span (left at 0)
                // drops the entry. For example, [[101, 3600], [102, 0]] keeps only 101.
                for (int j = packageArr.Count, i = 0; i < j; i++)
                {
                    BackFlowData.LimitPackage limitPackage = new BackFlowData.LimitPackage();
                    ArrayList limitPackageArr = packageArr[i] as ArrayList;
                    long internalId;
                    if (long.TryParse(limitPackageArr[0].ToString(), out internalId))
                    {
                        limitPackage.packageGroupInternalId = internalId;
                    }
                    float timeSpan;
                    if (float.TryParse(limitPackageArr[1].ToString(), out timeSpan))
                    {
                        limitPackage.timeSpan = timeSpan;
                    }
                    if(limitPackage.timeSpan > 0)
                    {
                        packages.Add(limitPackage);
                    }
                }
                _backFlowData.limitPackages = packages;
            }
        }
    }

    /// <summary>
    /// Forwards every created job id to KingdomBuffPayload.
    /// </summary>
    void OnJobDataCreated(long jobID)
    {
        KingdomBuffPayload.Instance.OnJobDataCreated(jobID);
    }

    /// <summary>
    /// 是否显示回归界面
    /// </summary>
    public bool ShowBackFlow
    {
        get;
        set;
    }

    /// <summary>
    /// Returns null until Decode has run. Each read refilters the kingdom buffs to the BACK_FLOW
    /// type, then rebuilds packageList by looking up each stored group id; ids that are not found
    /// are logged and left out. packageList is cleared and refilled in place, so a list reference a
    /// caller kept earlier changes with each read.
    /// </summary>
    public BackFlowData BackFlowData
    {
        get
        {
            if(_backFlowData != null)
            {
                _backFlowData.buffDataList = KingdomBuffPayload.Instance.KingdomBuffDataList
                    .FindAll(x => x.buffType == KingdomBuffPayload.KingdomBuffType.BACK_FLOW);
                if(_backFlowData.limitPackages != null && _backFlowData.limitPackages.Count > 0)
                {
                    if(_backFlowData.packageList == null)
                    {
                        _backFlowData.packageList = new List<IAPStorePackage>();
                    }
                    _backFlowData.packageList.Clear();
                    for (int i = _backFlowData.limitPackages.Count, j = 0; j < i; j++)
                    {
                        var package = IAPStorePackagePayload.Instance.GetPackageByGroupId(_backFlowData.limitPackages[j].packageGroupInternalId);
                        if (package != null)
                        {
                            _backFlowData.packageList.Add(package);
                        }
                        else
                        {
                            D.Log(_backFlowData.limitPackages[j].packageGroupInternalId + " not in IAPStorePackage List");
                        }
                    }
                }
            }
            return _backFlowData;
        }
    }
    
}

/// <summary>
/// Data for the return screen: the decoded reward group, benefit ids and package groups, plus
/// buffDataList and packageList, which the manager's getter refills on each read.
/// </summary>
public class BackFlowData
{
    public string rewardGroupId;
    public RewardsSpecialInfo rewardInfo;
    public List<long> benefitsList;
    public List<KingdomBuffPayload.KingdomBuffData> buffDataList;
    public List<LimitPackage> limitPackages;
    public List<IAPStorePackage> packageList;

    /// <summary>
    /// One decoded package entry; timeSpan is always above zero for entries kept by Decode.
    /// </summary>
    public struct LimitPackage
    {
        public long packageGroupInternalId;
        public float timeSpan;
    }
}
