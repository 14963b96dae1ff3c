/*
 * Shared logic for resource requirements. RequireResourceManager is a lazily created singleton,
 * and ResourceVO describes one requirement. A ResourceVO works out its state when it is
 * constructed. For basic resources and steel it takes the have count, lack and gold cost from
 * config rates; for items it uses the item bag and shop, and attaches an IAP package when the
 * store has a matching group. GetResourceState then sorts the lacking VOs into three reused lists
 * and reports the most restrictive group, which callers pass on to the not-enough popups. The
 * manager also converts time to gold, keeps a per-player reminder flag in PlayerPrefs, and checks,
 * counts and sends item compose requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UI;

public class RequireResourceManager
{
    static RequireResourceManager _instance;
    /// <summary>
    /// Created on first access as a plain object, so no scene object is needed.
    /// </summary>
    public static RequireResourceManager Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = new RequireResourceManager();
            }
            return _instance;
        }
    }

    public const string SteelResourceConfig = "steel_iap_package_group";
    
    /// <summary>
    /// Invoked only when a compose request comes back with success. It is not called on failure.
    /// </summary>
    public Action OnResponseItemCompose;

    /// <summary>
    /// Every GetResourceState call clears and reuses these lists. The list it hands back is one of
    /// them, so the next call empties the caller's list in place.
    /// </summary>
    List<ResourceVO> _notIAPNotGoldList = new List<ResourceVO>();
    List<ResourceVO> _IAPNotGoldList = new List<ResourceVO>();
    List<ResourceVO> _canGoldList = new List<ResourceVO>();

    /// <summary>
    /// Init and Dispose should be called as a pair, so the OnGameModeReady handler is added and
    /// removed once each.
    /// </summary>
    public void Init()
    {
        GameEngine.Instance.OnGameModeReady += OnGameModeReady;
    }

    public void Dispose()
    {
        GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
    }

    private void OnGameModeReady()
    {
       
    }

    // Groups the lacking resources by state and returns the most restrictive group.
    public NeedResourceState GetResourceState(List<ResourceVO> resourceVOList, ref List<ResourceVO> stateResourceVOList)
    {
        NeedResourceState needResourceState = NeedResourceState.AllEnough;
        _notIAPNotGoldList.Clear();
        _IAPNotGoldList.Clear();
        _canGoldList.Clear();

        int count = resourceVOList.Count;
        for (int i = 0; i < count; i++)
        {
            ResourceVO resourceVO = resourceVOList[i];
            
            ResourceState resourceState = resourceVO.state;
            // VOs that are not lacking are skipped, and so are lacking VOs whose state is None or
            // Scroll's default.
            if (resourceVO.lackCount > 0)
            {
                switch (resourceState)
                {
                    case ResourceState.CanOnlyGold:
                    case ResourceState.IAPAndGold:
                        _canGoldList.Add(resourceVO);
                        break;
                    case ResourceState.IAPNotGold:
                        _IAPNotGoldList.Add(resourceVO);
                        break;
                    case ResourceState.NotIAPNotGold:
                        _notIAPNotGoldList.Add(resourceVO);
                        break;
                }
            }
        }

        // Precedence: any NotIAPNotGold entry beats IAPNotGold, which beats the gold-buyable
        // states. For example, one CanOnlyGold VO and one IAPNotGold VO return ExistIAPNotGold
        // with only the IAPNotGold VO in the list. If nothing is lacking, the result is AllEnough
        // and stateResourceVOList is left as passed in.
        if (_notIAPNotGoldList.Count > 0)
        {
            needResourceState = NeedResourceState.ExistNotIAPNotGold;
            stateResourceVOList = _notIAPNotGoldList;
        }
        else if (_IAPNotGoldList.Count > 0)
        {
            needResourceState = NeedResourceState.ExistIAPNotGold;
            stateResourceVOList = _IAPNotGoldList;
        }
        else if (_canGoldList.Count > 0)
        {
            needResourceState = NeedResourceState.AllCanGold;
            stateResourceVOList = _canGoldList;
        }

        return needResourceState;
    }

    /// <summary>
    /// Gets the time cost gold.
    /// </summary>
    /// <returns>The time cost gold.</returns>
    /// <param name="time">Time.</param>
    public double GetTimeCostGold(double time, JobEvent jobEvent = JobEvent.JOB_UNKNOWN)
    {
        double cost = 0;
        // Rate used when neither the job-specific key nor time_per_gold has a config entry.
        int convertTime = 1;

        string timePerGoldId = "time_per_gold";
        // Chooses the rate key for the job; forge and dark-knight forge share one key. JOB_UNKNOWN
        // and any job not listed use time_per_gold, which is also the fallback when the specific
        // key has no entry.
        switch (jobEvent)
        {
            case JobEvent.JOB_TRAIN_TROOP:
                timePerGoldId = "training_time_per_gold";                
                break;
            case JobEvent.JOB_RESEARCH:
                timePerGoldId = "research_time_per_gold";                
                break;
            case JobEvent.JOB_HEALING_TROOPS:
                timePerGoldId = "healing_time_per_gold";                
                break;
            case JobEvent.JOB_BUILDING_CONSTRUCTION:
                timePerGoldId = "building_time_per_gold";                
                break;
            case JobEvent.JOB_ALLIANCE_HEALING_TROOPS:
                timePerGoldId = "alliance_hospital_healing_time_per_gold";
                break;
            case JobEvent.JOB_FORGE:
            case JobEvent.JOB_DK_FORGE:
                timePerGoldId = "forging_time_per_gold";
                break;
        }

        GameConfigInfo data = ConfigManager.inst.DB_GameConfig.GetData(timePerGoldId);

        if (data == null)
        {
            data = ConfigManager.inst.DB_GameConfig.GetData("time_per_gold");
        }

        if (data != null)
        {
            convertTime = data.ValueInt;
        }

        // Divides time by the rate, then adds 1 when time is not a whole multiple of it. For
        // example, time 120 at rate 60 gives 2, and time 121 gives 121/60 + 1.
        cost += time/convertTime;
        if (time%convertTime > 0)
        {
            cost += 1;
        }

        return cost;
    }

    public void OpenNotEnoughResourcePopUp(NeedResourceState needResourceState, string title, string content, List<ResourceVO> needResourceVOList, string action = null, System.Action<double> ClickActionBtnCallBack = null)
    {
        UIManager.inst.OpenPopup("EquipmentLord/NotEnoughResourcePopUp", new NotEnoughResourcePopUp.OpenParameter()
        {
            needResourceState = needResourceState, 
            title = title,
            content = content,
            needResourceVOList = needResourceVOList,
            action = action,
            clickActionBtnCallBack = ClickActionBtnCallBack
        });
    }

    public void OpenNotEnoughHolidayCurrencyPopUp(NeedResourceState needResourceState, string title, string content, List<ResourceVO> needResourceVOList, string action = null, System.Action<double> ClickActionBtnCallBack = null)
    {
        UIManager.inst.OpenPopup("NotEnoughHolidayCurrencyPopUp", new NotEnoughResourcePopUp.OpenParameter()
        {
            needResourceState = needResourceState,
            title = title,
            content = content,
            needResourceVOList = needResourceVOList,
            action = action,
            clickActionBtnCallBack = ClickActionBtnCallBack
        });
    }

    public bool GetEquipmentLayoutRemind()
    {
        // The key includes the player uid, so each account on the device has its own flag.
        // PlayerPrefs returns 0 for a missing key, which reads as false.
        string key = PlayerData.inst.uid.ToString() + "_EquipmentLayoutRemind";
        return PlayerPrefs.GetInt(key) == 1;
    }

    public void SetEquipmentLayoutRemind()
    {
        string key = PlayerData.inst.uid.ToString() + "_EquipmentLayoutRemind";
        // Stores 1, the value that GetEquipmentLayoutRemind treats as set.
        PlayerPrefs.SetInt(key, 1);
    }

    #region item compose
    /// <summary> 当前可合成可兑换的数量 </summary>
    public long GetCanExchangeCount(long itemInternalId)
    {
        long canExchangeCount = 0;
        // Adds up, over every recipe that produces the item, floor(owned / needed) for each
        // material found in item config. For example, one recipe needing 3 of A with 10 owned and
        // 2 of B with 5 owned adds 3 + 2 = 5. No recipes give 0.
        List<ItemComposeInfo> list = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfoListByComposeResultItemId(itemInternalId);
        int count = list.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                foreach (var kv in list[i].ComposeItems)
                {
                    ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(kv.Key);
                    if (itemStaticInfo != null)
                    {
                        canExchangeCount += Mathf.FloorToInt(ItemBag.Instance.GetItemCount(kv.Key) * 1.0f / kv.Value);
                    }
                }
            }
        }
        return canExchangeCount;
    }

    /// <summary>
    /// Whether the item can be composed: every required material must be owned in the required amount.
    /// </summary>
    /// <returns><c>true</c>, if compose was caned, <c>false</c> otherwise.</returns>
    public bool CanCompose(string itemStrId, long itemInternalId = -1)
    {
        ItemStaticInfo itemStaticInfo = null;
        // Looks up by the string id when one is given, otherwise by the internal id. The recipe is
        // then found from the item's Param1.
        if (!string.IsNullOrEmpty(itemStrId))
        {
            itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemStrId);
        }
        else
        {
            itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemInternalId);
        }

        if (itemStaticInfo != null)
        {
            ItemComposeInfo itemComposeInfo = ConfigManager.inst.DB_ItemCompose.GetItemComposeInfo(itemStaticInfo.Param1);
            // Returns false at the first material held below its required count, and true once
            // every material passes. An item missing from config returns false.
            foreach (var kv in itemComposeInfo.ComposeItems)
            {
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(kv.Key);
                long haveCount = ItemBag.Instance.GetItemCount(kv.Key);
                if (haveCount < kv.Value)
                {
                    return false;
                }
            }
            return true;
        }
        
        return false;
    }

    public void SendRequestItemCompose(Dictionary<ItemComposeInfo, long> compseDic)
    {
        Hashtable postData = new Hashtable();
        Hashtable subData = new Hashtable();
        // The body maps each recipe's internalId to its requested count under compose_ids. If two
        // keys share an internalId, Hashtable.Add throws.
        foreach (var kv in compseDic)
        {
            subData.Add(kv.Key.internalId, kv.Value);
        }
        postData["compose_ids"] = subData;
        MessageHub.inst.GetPortByAction("Item:compose").SendRequest(postData, (bool ret, object data) =>
        {
            if (ret && OnResponseItemCompose != null)
            {
                OnResponseItemCompose();
            }
        });
    }

    #endregion
}

/// <summary>
/// One requirement: needCount of a basic resource, steel or an item. The constructor calls
/// GetState, which fills state, haveCount, lackCount, costGold and any IAP package or shop entry.
/// </summary>
public class ResourceVO
{
    public ResourceType resourceType;
    /// <summary>
    /// Stays -1 when built from the string id. GetState's Item case looks up by ID, not by strID.
    /// </summary>
    public long ID = -1;    // item id
    public string strID;
    public long needCount;

    public ResourceState state;
    public double haveCount;
    public double lackCount;
    public double costGold;

    public IAPStorePackage IAPpackage;
    public ShopStaticInfo shopInfo;

    public ResourceVO(ResourceType resourceType, long ID, long needCount)
    {
        this.resourceType = resourceType;
        this.ID = ID;
        this.needCount = needCount;
        this.state = GetState();
    }

    public ResourceVO(ResourceType resourceType, string strID, long needCount)
    {
        this.resourceType = resourceType;
        this.needCount = needCount;
        this.strID = strID;
        this.state = GetState();
    }
 
    public ResourceState GetState()
    {
        // Starts as None. Scroll keeps None, and its counts and cost stay zero.
        var state = ResourceState.None;
        GameConfigInfo itemInfo = null;
        var city = DB.DBManager.inst.DB_City.GetByUid(PlayerData.inst.uid);

        switch (resourceType)
        {
            case ResourceType.Food:
                state = ResourceState.CanOnlyGold;
                haveCount = city.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.FOOD);
                itemInfo = ConfigManager.inst.DB_GameConfig.GetData("food_per_gold");
                // The four basic resources can only be bought with gold. CalculateCost turns the
                // lack into gold at the configured per-gold rate.
                CalculateCost(itemInfo.ValueInt);
                break;
            case ResourceType.Wood:
                state = ResourceState.CanOnlyGold;
                haveCount = city.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.WOOD);
                itemInfo = ConfigManager.inst.DB_GameConfig.GetData("wood_per_gold");
                CalculateCost(itemInfo.ValueInt);
                break;
            case ResourceType.Silver:
                state = ResourceState.CanOnlyGold;
                haveCount = city.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.SILVER);
                itemInfo = ConfigManager.inst.DB_GameConfig.GetData("silver_per_gold");
                CalculateCost(itemInfo.ValueInt);
                break;
            case ResourceType.Ore:
                state = ResourceState.CanOnlyGold;
                haveCount = city.resources.GetCurrentResource(DB.CityResourceInfo.ResourceType.ORE);
                itemInfo = ConfigManager.inst.DB_GameConfig.GetData("ore_per_gold");
                CalculateCost(itemInfo.ValueInt);
                break;
            case ResourceType.Steel:
                {
                    state = ResourceState.CanOnlyGold;
                    haveCount = (int)PlayerData.inst.userData.currency.steel;
                    itemInfo = ConfigManager.inst.DB_GameConfig.GetData("steel_per_gold");
                    CalculateCost(itemInfo.ValueInt);

                    // Steel starts as gold-only. If the configured steel IAP group is on sale,
                    // CanIAP sets IAPpackage and the state becomes IAPAndGold.
                    itemInfo = ConfigManager.inst.DB_GameConfig.GetData(RequireResourceManager.SteelResourceConfig);
                    if (itemInfo!=null && CanIAP(itemInfo.ValueString))
                    {
                        state = ResourceState.IAPAndGold;
                    }
                }
                break;
            case ResourceType.Scroll:
                break;
            case ResourceType.Item:
                ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(ID);
                if (itemStaticInfo == null)
                {
                    D.Error("Can not find Item" + ID);
                    // An item missing from config returns None with all counts left at zero.
                    return state;
                }
                haveCount = ItemBag.Instance.GetItemCount(ID);
                lackCount = needCount - haveCount;
                // Lack never goes below zero: need 5 with 8 owned gives 0.
                if (lackCount < 0)
                {
                    lackCount = 0;
                }
                // shop
                ShopStaticInfo shopStaticInfo = ConfigManager.inst.DB_Shop.GetShopInfoByItemInternalId(ID);
                // An item sold in the shop is CanOnlyGold, or IAPAndGold if an IAP group matches
                // its iapID. An unsold item is IAPNotGold or NotIAPNotGold depending on the same
                // match. Gold cost is counted only when lacking, for example 3 lacking at price 50
                // gives 150.
                if (shopStaticInfo != null && shopStaticInfo.IsSell)
                {
                    this.shopInfo = shopStaticInfo;
                    state = ResourceState.CanOnlyGold;
                    if (lackCount > 0)
                    {
                        costGold = lackCount * ItemBag.Instance.GetShopItemPrice(shopStaticInfo.ID); ;
                    }

                    if (CanIAP(itemStaticInfo.iapID))
                    {
                        state = ResourceState.IAPAndGold;
                    }
                }
                else if (CanIAP(itemStaticInfo.iapID))
                {
                    state = ResourceState.IAPNotGold;
                }
                else
                {
                    state = ResourceState.NotIAPNotGold;
                }
                
                break;
        }
        return state;
    }

    private void CalculateCost(int price)
    {
        // Lack is need minus have. An exact multiple gives a whole cost: 700 lacking at rate 100
        // costs 7, and any remainder adds 1.
        lackCount = needCount - haveCount;
        if (lackCount > 0)
        {
            double cost = 0;
            cost += lackCount/price;
            if (lackCount%price > 0)
            {
                cost += 1;
            }
            costGold = cost;
        }
        else
        {
            // A surplus clamps lack to zero, and costGold keeps its default of 0.
            lackCount = 0;
        }
    }

    /// <summary>
    /// Finds the first store package whose group id equals iapStrId and stores it in IAPpackage. If
    /// there are no packages or no match, it returns false and leaves IAPpackage unchanged.
    /// </summary>
    private bool CanIAP(string iapStrId)
    {

        List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAllPackages();
        IAPStorePackage package = null;
        if (packages != null && packages.Count > 0)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].group.id == iapStrId)
                {
                    package = packages[i];
                    break;
                }
            }
        }

        if (package != null)
        {
            IAPpackage = package;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Works the same as the string version but compares the group's internalId.
    /// </summary>
    private bool CanIAP(long internalId)
    {
        List<IAPStorePackage> packages = IAPStorePackagePayload.Instance.GetAllPackages();
        IAPStorePackage package = null;
        if (packages != null && packages.Count > 0)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].group.internalId == internalId)
                {
                    package = packages[i];
                    break;
                }
            }
        }

        if (package != null)
        {
            IAPpackage = package;
            return true;
        }

        return false;
    }
}
