/*
 * Drives the golden box introduction view: an event description, a countdown, OK or rank buttons
 * depending on the event phase, and a 3D preview of castle reward appearances. Init runs once,
 * subscribing OnSecond to the per-second tick and detaching the kingdomTarget preview root from
 * the UI. SetData stores the activity data, fills the texts and buttons, and must run before
 * OnSecond can work. ShowCastleAppearance loads each castle preview asynchronously once, caches it
 * by item id and afterwards only toggles which cached preview is active. Dispose destroys the
 * cached previews and the preview root and unsubscribes from the tick.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GoldBoxIntroduceMainView : MonoBehaviour
{
    /// <summary>
    /// Local position of each spawned castle preview under kingdomTarget.
    /// </summary>
    public Vector3 appearancePosition = new Vector3(-3.5f,-0.3f,100);
    public UILabel descLabel;
    public UILabel castleNameLabel;
    public GameObject kingdomTarget;
    public UILabel remainTimeLabel;
    public GameObject leftBtnObj;
    public GameObject rightBtnObj;
    public UIButton okBtn;
    public UIButton rankBtn;

    private GoldBoxActivityData _activityData;
    /// <summary>
    /// Loaded castle previews keyed by item internal id; exactly the active one is meant to be
    /// visible.
    /// </summary>
    private Dictionary<long, CityDecorationVFX> _decorationDic = new Dictionary<long, CityDecorationVFX>();
    /// <summary>
    /// Item ids whose preview load is in flight, so repeated navigation does not start a second
    /// load for the same item.
    /// </summary>
    private HashSet<long> _loadingSet = new HashSet<long>();
    private bool _init;
    /// <summary>
    /// Set from a preview's completion callback and consumed by Update, which reapplies the forced
    /// effect state once on the next frame.
    /// </summary>
    private bool _decorationDirty;

    private void Init()
    {
        if (!_init)
        {
            Oscillator.Instance.secondEvent += OnSecond;
            // kingdomTarget is removed from its parent and placed at (0, -10000, 0) with unit
            // scale, and previews are spawned under it.
            kingdomTarget.transform.parent = null;
            kingdomTarget.transform.position = new Vector3(0, -10000, 0);
            kingdomTarget.transform.localScale = Vector3.one;

            _init = true;
        }
    }
    public void SetData(GoldBoxActivityData activityData,GoldenBoxServerRankRewardInfo serverRankRewardInfo,GoldenBoxGlobalRankRewardInfo globalRankRewardInfo)
    {
        _activityData = activityData;

        Init();
        // Fills the countdown at once instead of waiting for the first tick; the argument is not
        // read.
        OnSecond(-1);

        long serverRankMax = serverRankRewardInfo.serverRankMax;
        CastleDisplayGroupInfo serverRankCastleDisplay = null;
        //获取最佳区域排行奖励城堡
        int serverRewardCount = serverRankRewardInfo.Rewards.GetRewards().Count;
        for(int i = 0;i < serverRewardCount;++i)
        {
            var rewardItem = serverRankRewardInfo.Rewards.GetRewards()[i];
            var castleDisplayInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(rewardItem.internalID);
            if(null != castleDisplayInfo)
            {
                var display = ConfigManager.inst.DB_CastleDisplayGroup.Get(castleDisplayInfo.groupId);
                if(null != display)
                {
                    serverRankCastleDisplay = display;
                    break;
                }
            }
        }
        long globalRankMax = globalRankRewardInfo.globalRankMax;
        CastleDisplayGroupInfo globalRankCastleDisplay = null;
        //获取最佳全球排行奖励城堡
        int globalRewardCount = globalRankRewardInfo.Rewards.GetRewards().Count;
        for (int i = 0; i < globalRewardCount; ++i)
        {
            var rewardItem = globalRankRewardInfo.Rewards.GetRewards()[i];
            var castleDisplayInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(rewardItem.internalID);
            if (null != castleDisplayInfo)
            {
                var display = ConfigManager.inst.DB_CastleDisplayGroup.Get(castleDisplayInfo.groupId);
                if (null != display)
                {
                    globalRankCastleDisplay = display;
                    break;
                }
            }
        }
        descLabel.text = Utils.XLAT("event_gold_chest_introduction_reward_info", 0, globalRankCastleDisplay.LocName, 1, serverRankCastleDisplay.LocName);

        // Before the show phase the OK button is offered; during the show phase the rank button
        // replaces it and the timer label gets a different colour.
        NGUITools.SetActive(okBtn.gameObject, !activityData.isShow());
        NGUITools.SetActive(rankBtn.gameObject, activityData.isShow());
        remainTimeLabel.color = _activityData.isShow() ? Utils.GetColorFromHexAlpha(0xFFD767FF) : Utils.GetColorFromHexAlpha(0x43E024FF);

    }
    /// <summary>
    /// 刷新界面显示
    /// </summary>
    private void OnSecond(int second)
    {
        // During the show phase the countdown runs to EndTime, otherwise to showEndTime, both
        // measured from the server timestamp.
        if (_activityData.isShow())
        {
            remainTimeLabel.text = Utils.XLAT("event_gold_chest_reward_timer", 0, Utils.FormatTime(_activityData.EndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
        }
        else
        {
            remainTimeLabel.text = Utils.XLAT("event_begins_in_status", 0, Utils.FormatTime(_activityData.showEndTime - NetServerTime.inst.ServerTimestamp, true, false, true));
        }
    }
    /// <summary>
    /// 显示城堡外观
    /// </summary>
    /// <param name="itemId"></param>
    public void ShowCastleAppearance(int curRewardItemIndex,int rewardItemCount,long itemId)
    {
        // The arrows are hidden at the ends of the list: with 3 items, index 0 hides only the left
        // arrow and index 2 hides only the right arrow.
        NGUITools.SetActive(leftBtnObj,  curRewardItemIndex > 0);
        NGUITools.SetActive(rightBtnObj, curRewardItemIndex < rewardItemCount - 1);

        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        if(null != itemInfo)
        {
            // Only items with a non-empty Param1 get a preview; Param1 is passed to the city
            // decoration when it loads.
            if (!string.IsNullOrEmpty(itemInfo.Param1))
            {
                if (!_decorationDic.ContainsKey(itemId))
                {
                    // HashSet.Add returns false while a load for this id is pending, so Preload
                    // starts once per item.
                    if (_loadingSet.Add(itemInfo.internalId))
                        Preload(itemInfo);
                }
                else
                {
                    // For a cached preview, every cached preview is hidden and then the chosen one
                    // is shown.
                    foreach (var kvp in _decorationDic)
                        NGUITools.SetActive(kvp.Value.gameObject, false);
                    NGUITools.SetActive(_decorationDic[itemId].gameObject, true);
                }
            }
        }

        // The castle name comes from the display group of the item, looked up separately from the
        // preview.
        CastleDisplayMainInfo castleDisplayInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(itemId);
        CastleDisplayGroupInfo castleDisplayGroup = ConfigManager.inst.DB_CastleDisplayGroup.Get(castleDisplayInfo.groupId);
        castleNameLabel.text = castleDisplayGroup.LocName;
    }
    private void Preload(ItemStaticInfo info)
    {
        var prefabName = string.Empty;
        DB.CityData city_data = PlayerData.inst.playerCityData;
        // Picks the city prefab from the stronghold level: level minus one, clamped to the prefab
        // array, so level 1 gives index 0 and a level beyond the array gives its last index.
        long main_building_level = Math.Min(Math.Max(0, city_data.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);

        prefabName = "Prefab/Tiles/" + MapUtils.CityPrefabNames[main_building_level];

        AssetManager.Instance.LoadAsync(prefabName, (obj, ret) =>
        {
            // The item leaves the loading set whether or not the prefab loaded.
            _loadingSet.Remove(info.internalId);
            var prefab = obj as GameObject;
            if (prefab)
            {
                GameObject obj_OneCity = Utils.DuplicateGOB(prefab, kingdomTarget.transform);
                obj_OneCity.transform.localPosition = appearancePosition;
                // The spawned city is scaled to 0.01 of the prefab size at appearancePosition.
                obj_OneCity.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                var city = obj_OneCity.GetComponent<CityDecorationVFX>();
                city.UpdateUI(info.Param1, PlayerData.inst.playerCityData.level, () =>
                {
                    // The decoration finishes asynchronously, so the effect switch is reapplied
                    // from Update through the dirty flag.
                    _decorationDirty = true;
                });
                EffectSwitch.SetState(kingdomTarget, EffectSwitch.State.ForceClose);

                // Earlier previews are hidden so the newly loaded one is the only visible preview.
                foreach(var kvp in _decorationDic)
                    NGUITools.SetActive(kvp.Value.gameObject, false);

                _decorationDic.Add(info.internalId, city);
            }
        });
    }
    private float GetScale(long level)
    {
        return 2.0f;
    }

    /// <summary>
    /// Reapplies ForceClose once after a decoration reports completion, then clears the flag.
    /// </summary>
    void Update()
    {
        if (_decorationDirty)
        {
            _decorationDirty = false;
            EffectSwitch.SetState(kingdomTarget, EffectSwitch.State.ForceClose);
        }
    }
    /// <summary>
    /// Clears and destroys each cached preview and then the preview root; the tick is unsubscribed
    /// only while the Oscillator still exists.
    /// </summary>
    public void Dispose()
    {
        foreach(var kvp in _decorationDic)
        {
            var city = kvp.Value;
            city.Clear();
            GameObject.Destroy(city.gameObject);
            city = null;
        }
        GameObject.Destroy(kingdomTarget);

        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

}
