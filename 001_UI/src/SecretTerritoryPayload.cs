/*
 * Answers layer and group questions for the fortune herald screens by combining static config rows
 * from ConfigManager with per-player data from DBManager, ItemBag and ActivityManager. Layers are
 * looked up both by internal id (GetData) and by layer number (GetByLayer), and most checks
 * compare a layer with the one numbered one below or above it. The instance is created lazily on
 * first access. Initialize must run before the close and pause messages are handled, and Dispose
 * removes the same handler from the same two ports. Group queries all resolve the current group
 * through GetCurGroupIdStr and read the group's cost item.
 */
using System.Collections.Generic;
using DB;
public class SecretTerritoryPayload
{
    /// <summary>
    /// Created on the first read of Instance; creating it does not subscribe to messages, which
    /// needs a separate Initialize call.
    /// </summary>
    private static SecretTerritoryPayload _instance;
    public static SecretTerritoryPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SecretTerritoryPayload();
            }
            return _instance;
        }
    }

    public void Initialize() {
        // Both actions route to the same handler, so a pause is handled exactly like a close.
        MessageHub.inst.GetPortByAction("close_fortune_herald").AddEvent(OnCloseFortuneHerald);
        MessageHub.inst.GetPortByAction("pause_fortune_herald").AddEvent(OnCloseFortuneHerald);
    }
    public void Dispose() {
        MessageHub.inst.GetPortByAction("close_fortune_herald").RemoveEvent(OnCloseFortuneHerald);
        MessageHub.inst.GetPortByAction("pause_fortune_herald").RemoveEvent(OnCloseFortuneHerald);
    }
    /// <summary>
    /// The dialog stack is closed, after a toast, only when SecretTerritoryDlg is open; the
    /// activity EndTime is zeroed in either case.
    /// </summary>
    private void OnCloseFortuneHerald(object data) {
        if (UI.UIManager.inst.IsDlgExist("FortuneHerald/SecretTerritoryDlg"))
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_close"));
            UI.UIManager.inst.CloseAllPopup();
            UI.UIManager.inst.CloseDlg();
        }
        ActivityManager.Instance.fortuneHeraldData.EndTime = 0;
    }

    #region Layer Info
    /// <summary>
    /// True only for an unlocked layer whose next layer is missing or locked. Example: layers 1–5
    /// with 1–3 unlocked gives true for layer 3 only; with all five unlocked, layer 5 is latest
    /// because no layer 6 exists. An unknown id gives false.
    /// </summary>
    public bool IsLatestLayer(long layerId) {
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        if (layerInfo != null && IsLayerUnlocked(layerId)) {
            FortuneHeraldLayerInfo nextLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(layerInfo.layer + 1);
            if (nextLayerInfo == null || !IsLayerUnlocked(nextLayerInfo.internalId)) {
                return true;
            }
        }
        return false;
    }

    // 是否是最大层
    public bool IsLastLayer(long layerId) {
        // Depends only on config: true when no layer numbered one higher exists, whatever the
        // unlock state. An unknown id gives false.
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        if (layerInfo != null) {
            FortuneHeraldLayerInfo nextLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(layerInfo.layer + 1);
            if (nextLayerInfo == null) {
                return true;
            }
        }
        return false;
    }

    public bool IsLayerUnlocked(long layerId) {
        // Layer 1 in config is open without player data; every other layer needs a
        // FortuneHeraldData row with open set, and a missing row counts as locked.
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        if (layerInfo != null && layerInfo.layer == 1) //第一层肯定是解锁的
            return true;
        // Even an id with no config row falls through to this player-data lookup.
        FortuneHeraldData fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(layerId);
        if (fortuneHeraldData != null)
            return fortuneHeraldData.open;
        else
            return false;
    }

    public bool IsLayerPreviewAvailable(long layerId) {
        // True only for a locked layer whose previous layer is unlocked and whose next layer is
        // missing or locked; the two branches together cover both cases for the next layer.
        // Example: 1–3 unlocked and 4–5 locked gives true for layer 4 only, because layer 5's
        // previous layer is locked. Layer 1 never qualifies, since it is always unlocked.
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        if (layerInfo != null && !IsLayerUnlocked(layerId)) {
            FortuneHeraldLayerInfo preLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(layerInfo.layer - 1);
            FortuneHeraldLayerInfo nextLayerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetByLayer(layerInfo.layer + 1);
            if (preLayerInfo != null && nextLayerInfo == null && IsLayerUnlocked(preLayerInfo.internalId)) {
                return true;
            } else if (preLayerInfo != null && nextLayerInfo != null && IsLayerUnlocked(preLayerInfo.internalId) && !IsLayerUnlocked(nextLayerInfo.internalId)) {
                return true;
            }
        }
        return false;
    }

    // 是否要展示最大倍率
    public bool IsLayerMaxWinAvailable(long layerId) {
        // Only layers with a positive specialRewardValue qualify; then it is true when the player
        // has no data for the layer yet or spcialTimes is not above resetTimes. Example:
        // spcialTimes 1 and resetTimes 1 gives true, and spcialTimes 2 and resetTimes 1 gives
        // false.
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        if (layerInfo.specialRewardValue > 0) {
            FortuneHeraldData fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(layerId);
            if (fortuneHeraldData == null || fortuneHeraldData.spcialTimes <= fortuneHeraldData.resetTimes) {
                return true;
            }
        }
        return false;
    }

    // 是否要展示重抽按钮
    public bool IsResetAvailable(long layerId) {
        FortuneHeraldLayerInfo layerInfo = ConfigManager.inst.DB_FortuneHeraldLayer.GetData(layerId);
        FortuneHeraldData fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(layerId);
        if (layerInfo != null && layerInfo.resetTimes == -1)//-1的时候无限次重抽
        {
            return true;
        }
        // The config limit is compared with the count already used: limit 3 with 2 used gives
        // true, and with 3 used gives false. Without player data a limited layer gives false.
        if (layerInfo != null && fortuneHeraldData != null)
        {
            return layerInfo.resetTimes > fortuneHeraldData.resetTimes;
        }
        return false;
    }

    // 要展示已完成（重抽次数使用完）
    public bool IsLayerAllRewardClaimed(long layerId) {
        // Needs player data for the layer, no remaining amount, and neither max win nor reset
        // still available; a missing data row gives false.
        FortuneHeraldData fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(layerId);
        if (fortuneHeraldData != null && fortuneHeraldData.amount <= 0 && !IsLayerMaxWinAvailable(layerId) && !IsResetAvailable(layerId))
            return true;
        else
            return false;
    }

    public ItemStaticInfo GetCurActivityProps() {
        // Resolves the current group's cost item; null when the group id has no config row.
        FortuneHeraldGroupInfo groupInfo =
                        ConfigManager.inst.DB_FortuneHeraldGroup.GetData(GetCurGroupIdStr());
        if (groupInfo != null) {
            ItemStaticInfo itemStatic =
                            ConfigManager.inst.DB_Items.GetItem(groupInfo.costItem);
            return itemStatic;
        }
        return null;
    }

    // 获取当前层还剩的奖励数量
    public long GetLeftRewardAmount(long layerId) {
        // A layer with no player data reports 0 remaining.
        FortuneHeraldData fortuneHeraldData = DBManager.inst.DB_FortuneHerald.GetFortuneHeraldData(layerId);
        if (fortuneHeraldData != null)
            return fortuneHeraldData.amount;
        else
            return 0;
    }

    // 获取奖品道具图片路径
    public string PropsImagePath {
        get {
            // Recomputed on every read through GetCurActivityProps; empty when the cost item
            // cannot be resolved.
            ItemStaticInfo propsItemInfo = GetCurActivityProps();
            if (propsItemInfo != null) {
                return propsItemInfo.ImagePath;
            }
            return string.Empty;
        }
    }

    public long PropsCount {
        get {
            ItemStaticInfo propsItemInfo = GetCurActivityProps();
            if (propsItemInfo != null) {
                // Counts the player's stock of the cost item by its internal id; 0 when the item
                // cannot be resolved.
                return (ItemBag.Instance.GetItemCount(propsItemInfo.internalId));
            }
            return 0;
        }
    }
    #endregion

    #region Group Info
    public string GetCurGroupIdStr()
    {
        // All group lookups in this class take their key from the current activity data here.
        return ActivityManager.Instance.fortuneHeraldData.GroupId;
    }

    public IapSpecialInfo GetBoxSpecialPackage() {
        // When several packages of this type are configured, only the first is returned; with
        // none, null.
        List<IapSpecialInfo> specialList = ConfigManager.inst.DB_IapSpecial.GetByType("fortune_herald_ticket");
        if (specialList.Count > 0) {
            return specialList[0];
        }
        return null;
    }

    public bool IsSpecialPackageBoughtBefore() {
        // Box data is keyed by the player's uid, and its open flag is the answer; no row means
        // false.
        FortuneHeraldBoxData fortuneHeraldBoxData = DBManager.inst.DB_FortuneHeraldBox.GetFortuneHeraldBoxData(PlayerData.inst.uid);
        if (fortuneHeraldBoxData != null) {
            return fortuneHeraldBoxData.open;
        }
        return false;
    }

    /// <summary>
    /// itemId is written whenever the group and its cost item resolve. itemCount is written only
    /// when T matches one of the handled config types and a row exists for that type's drop group
    /// and `id`; otherwise the caller's ref values stay as passed in. Example: T =
    /// FortuneHeraldSacrificeInfo with a row whose rewardValue is 5 sets itemCount to 5. Returns
    /// the cost item, or null when the activity data is empty or nothing resolves.
    /// </summary>
    public ItemStaticInfo GetExtraItemReward<T>(long id, ref long itemId, ref long itemCount) where T : BaseInfo {
        ItemStaticInfo itemStatic = null;
        if (!ActivityManager.Instance.fortuneHeraldData.IsEmpty()) {
            FortuneHeraldGroupInfo groupInfo =
                    ConfigManager.inst.DB_FortuneHeraldGroup.GetData(GetCurGroupIdStr());
            if (groupInfo != null) {
                itemStatic =
                            ConfigManager.inst.DB_Items.GetItem(groupInfo.costItem);
                if (itemStatic != null) {
                    itemId = itemStatic.internalId;
                    if (typeof(T) == typeof(FortuneHeraldDemonInvadeInfo)) {
                        FortuneHeraldDemonInvadeInfo invadeInfo =
                                            ConfigManager.inst.DB_FortuneHeraldDemonInvade.GetDataByGroupAndScoreId(groupInfo.demonInvadeDropGroup, id);
                        if (invadeInfo != null) {
                            itemCount = invadeInfo.rewardValue;
                        }
                    }
                    if (typeof(T) == typeof(FortuneHeraldSacrificeInfo)) {
                        FortuneHeraldSacrificeInfo sacInfo =
                                            ConfigManager.inst.DB_FortuneHeraldSacrifice.GetDataByGroupAndId(groupInfo.sacrificeDropGroup, id);
                        if (sacInfo != null) {
                            itemCount = sacInfo.rewardValue;
                        }
                    }
                    if (typeof(T) == typeof(FortuneHeraldMagicTowerInfo)) {
                        FortuneHeraldMagicTowerInfo mInfo =
                                            ConfigManager.inst.DB_FortuneHeraldMagicTower.GetDataByGroupAndId(groupInfo.magicTowerDropGroup, id);
                        if (mInfo != null) {
                            // For magic tower rows the count is set to 0 rather than read from the
                            // row.
                            itemCount = 0;
                        }
                    }
                    if (typeof(T) == typeof(FortuneHeraldAlliance1v1Info)) {
                        FortuneHeraldAlliance1v1Info mInfo =
                                            ConfigManager.inst.DB_FortuneHeraldAlliance1v1.GetDataByGroupAndId(groupInfo.alliance1v1DropGroup, id);
                        if (mInfo != null) {
                            itemCount = mInfo.rewardValue;
                        }
                    }
                    if (typeof(T) == typeof(FortuneHeraldAllianceWarfareInfo)) {
                        FortuneHeraldAllianceWarfareInfo mInfo =
                                            ConfigManager.inst.DB_FortuneHeraldAllianceWarfare.GetDataByGroupAndId(groupInfo.allianceWarfareDropGroup, id);
                        if (mInfo != null) {
                            itemCount = mInfo.rewardValue;
                        }
                    }
                }
            }
        }
        return itemStatic;
    }

    /// <summary>
    /// Same resolution as GetExtraItemReward, but itemCount comes from the group's per-source
    /// maximum. FortuneHeraldDemonInvadeInfo has no branch here, so for that type only itemId
    /// changes.
    /// </summary>
    public ItemStaticInfo GetExtraItemRewardMax<T>(ref long itemId, ref long itemCount) where T : BaseInfo
    {
        ItemStaticInfo itemStatic = null;
        if (!ActivityManager.Instance.fortuneHeraldData.IsEmpty())
        {
            FortuneHeraldGroupInfo groupInfo =
                    ConfigManager.inst.DB_FortuneHeraldGroup.GetData(GetCurGroupIdStr());
            if (groupInfo != null)
            {
                itemStatic =
                            ConfigManager.inst.DB_Items.GetItem(groupInfo.costItem);
                if (itemStatic != null)
                {
                    itemId = itemStatic.internalId;
                    if (typeof(T) == typeof(FortuneHeraldSacrificeInfo))
                    {
                        itemCount = groupInfo.sacrificeDropMax;
                    }
                    if (typeof(T) == typeof(FortuneHeraldMagicTowerInfo))
                    {
                        itemCount = groupInfo.magicTowerDropMax;
                    }
                    if (typeof(T) == typeof(FortuneHeraldAlliance1v1Info))
                    {
                        itemCount = groupInfo.alliance1v1DropMax;
                    }
                    if (typeof(T) == typeof(FortuneHeraldAllianceWarfareInfo))
                    {
                        itemCount = groupInfo.allianceWarfareDropMax;
                    }
                }
            }
        }
        return itemStatic;
    }

    #endregion


}
