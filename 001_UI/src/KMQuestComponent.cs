/*
 * Shows one kingdom mobilization quest slot and lets the player select and accept it. SetData
 * stores the slot, updates its state against server time and reads the player's quest record. It
 * then fills the texts and rewards, applies the display state and sets up the random-quest effect.
 * OnSecond is then called each second to refresh the state and the countdown. The display has a
 * preparing view, a claimed or expired view under a mask, and a normal view. Taps report selection
 * back through the callback given to SetData.
 */
using System.Collections.Generic;
using DB;
using I2.Loc;
using UnityEngine;

/// <summary>
/// 王国动员 - 联盟任务信息控件.
/// </summary>
public class KMQuestComponent : MonoBehaviour
{
    /// <summary>
    /// Tints both the mask text and the mask texture when this slot is the one the player accepted.
    /// </summary>
    [SerializeField] Color COLOR_CLAIMED;                       // 已领取文字颜色.
    [SerializeField] Color COLOR_EXPIRED;                       // 已过期文字颜色.

    [SerializeField] string _randomEffectPath;                  // 随机波纹特效路径.

    [SerializeField] GameObject _goNormal;                      // 控件显示.
    [SerializeField] GameObject _goPreparing;                   // 准备中.
    [SerializeField] GameObject _goMask;                        // 遮罩.
    [SerializeField] UITexture _texIconRandom;                  // 随机图标贴图.
    [SerializeField] UILabel _labelName;                        // 任务名称.
    [SerializeField] UILabel _labelQuestTime;                   // 任务时间.
    [SerializeField] UILabel _labelPreparingTime;               // 准备时间.
    [SerializeField] UILabel _labelMask;                        // 遮罩文字.
    [SerializeField] UITexture _texMask;                        // 遮罩贴图.
    [SerializeField] UILabel _labelTime;                        // 剩余时间.
    [SerializeField] SimpleItemIcon[] _itemIconList;            // 道具列表.
    [SerializeField] GameObject[] _stars;                       // 星级列表.
    [SerializeField] UIButton _buttonAccept;                    // 接取按钮.

    [SerializeField] GameObject _goSelectEffect;                // 选中波纹特效.
    [SerializeField] UIWidget _background;                      // 背景.

    /// <summary>
    /// Loaded on the first SetData and reused afterwards; it is shown only for random quests.
    /// </summary>
    private GameObject _goRandomEffect;

    private KingdomQuestData _data;
    private UserKingdomQuestData _userQuestData;

    private bool _selected;
    /// <summary>
    /// True when the end time counts as unlimited. The countdown label is then hidden, and OnSecond
    /// skips the state and time updates.
    /// </summary>
    private bool _isInfiniteTime;

    System.Action<DB.KingdomQuestData> _callbackSelect;

    /// <summary>
    /// 数据.
    /// </summary>
    /// <param name="data">Data.</param>
    public void SetData(KingdomQuestData data, System.Action<DB.KingdomQuestData> callbackSelect, bool selected)
    {
        _data = data;
        // The state is brought up to date before anything reads it, because RefreshStatus and the
        // expiry check both depend on it.
        KingdomQuestDataEx.UpdateState(_data, NetServerTime.inst.ServerTimestamp);
        _selected = selected;
        _callbackSelect = callbackSelect;
        // IsClaimed compares this record's accepted slot with this slot's id.
        _userQuestData = DBManager.inst.DB_UserKingdomQuest.GetMyQuest();
        _isInfiniteTime = KMQuestManager.Instance.IsInfinityTime(_data.EndTime);
        RefreshData();
        RefreshStatus();
        InitializeEffect();
        OnSecond();
    }

    /// <summary>
    /// 刷新控件状态.
    /// </summary>
    private void RefreshStatus()
    {
        // Preparing slots show only the preparing view and skip the claim, expiry and selection
        // handling below.
        if (_data.State == KingdomQuestData.RefreshState.Preparing)
        {
            Utils.SetActive(_goMask, false);
            Utils.SetActive(_goPreparing, true);
            Utils.SetActive(_goNormal, false);
            Utils.SetActive(_goSelectEffect, false);
            return;
        }

        // Claimed is checked before expired, so an accepted slot whose time has run out still
        // shows as claimed.
        if (IsClaimed())
        {
            _labelMask.text = Utils.XLAT("id_claimed");
            _labelMask.color = COLOR_CLAIMED;
            _texMask.color = COLOR_CLAIMED;
            Utils.SetActive(_goMask, true);
            Utils.SetActive(_goPreparing, false);
            Utils.SetActive(_goNormal, true);
            Utils.SetActive(_buttonAccept.gameObject, false);
            Utils.SetActive(_goSelectEffect, false);
            Utils.SetActive(_labelTime.gameObject, false);
        }
        else if (IsExpired())
        {
            _labelMask.text = Utils.XLAT("event_alliance_tourney_abandon_expire");
            _labelMask.color = COLOR_EXPIRED;
            _texMask.color = COLOR_EXPIRED;
            Utils.SetActive(_goMask, true);
            Utils.SetActive(_goPreparing, false);
            Utils.SetActive(_goNormal, true);
            Utils.SetActive(_buttonAccept.gameObject, false);
            Utils.SetActive(_goSelectEffect, false);
            Utils.SetActive(_labelTime.gameObject, false);
        }
        else
        {
            Utils.SetActive(_goMask, false);
            Utils.SetActive(_goPreparing, false);
            Utils.SetActive(_goNormal, true);
            Utils.SetActive(_buttonAccept.gameObject, true);
            Utils.SetActive(_labelTime.gameObject, !_isInfiniteTime);
        }

        // The button is disabled in every state other than Acceptable, even while it is visible.
        bool canAccept = _data.State == KingdomQuestData.RefreshState.Acceptable;
        _buttonAccept.isEnabled = canAccept;

        // Reapplies the stored selection. Select returns early for claimed or expired slots, so
        // their effect stays hidden.
        Select(_selected);
    }

    /// <summary>
    /// 刷新数据.
    /// </summary>
    private void RefreshData()
    {
        _labelName.text = KMQuestManager.Instance.GetQuestDescription(_data.TaskInfo, _data.Type == KingdomQuestData.QuestType.Random);
        string time = Utils.FormatTime(_data.TaskInfo.LimitTime, false, false, true);
        _labelQuestTime.text = Utils.XLAT("event_world_quest_time", "0", time);

        // 释放道具.
        for (int i = 0; i < _itemIconList.Length; i++)
        {
            // Textures from an earlier SetData are released before new ones are built, because the
            // same component can be filled again.
            SimpleItemIcon item = _itemIconList[i];
            BuilderFactory.Instance.Release(item.Icon);
        }

        // Random quests hide their real rewards: every icon shows a mystery box placeholder.
        if (_data.Type == KingdomQuestData.QuestType.Random)
        {
            // 随机任务.
            for (int i = 0; i < _itemIconList.Length; i++)
            {
                SimpleItemIcon item = _itemIconList[i];
                BuilderFactory.Instance.Build(item.Icon, "Texture/ItemIcons/item_mystery_box", null);
                BuilderFactory.Instance.Build(item.Frame, "Texture/Equipment/frame_equipment_0", null);
                item.Count.text = Utils.XLAT("toast_random_quest");
                // Turning off the collider stops the placeholder from being tapped.
                item.GetComponent<Collider>().enabled = false;
            }
            Utils.SetActive(_texIconRandom.gameObject, true);
        }
        else
        {
            // 普通任务.
            // 奖励参考表.
            KDActivityTaskRewardsInfo wardsInfo = ConfigManager.inst.DB_KDActivityTaskRewards.GetData(_data.RewardID);
            List<Reward.RewardsValuePair> prize = wardsInfo.Rewards.GetRewards();
            // Only the first reward pair is shown, in icon 0. Icon 1 then shows the player score
            // from the task config, so normal quests need at least two icons.
            if(null != prize && prize.Count > 0)
            {
                SimpleItemIcon item = _itemIconList[0];
                Reward.RewardsValuePair reward = prize[0];
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(reward.internalID);

                // 比赛奖励、积分、贡献值.
                item.SetData(itemInfo, (long)reward.value);
                item.GetComponent<Collider>().enabled = true;
            }
            // 玩家积分.
            SimpleItemIcon itemScore = _itemIconList[1];
            ItemStaticInfo scoreInfo = KMQuestConfig.ScoreItemInfo;
            itemScore.SetData(scoreInfo, _data.TaskInfo.PlayerScore);
            itemScore.GetComponent<Collider>().enabled = true;
            Utils.SetActive(_texIconRandom.gameObject, false);
        }

        // 刷新星星.
        for (int i = 0; i < _stars.Length; i++)
        {
            // Shows the first Star objects; for example, Star 2 with five objects shows two of
            // them and hides three.
            _stars[i].SetActive(i < _data.TaskInfo.Star);
        }
    }

    /// <summary>
    /// 每秒回调.
    /// </summary>
    public void OnSecond()
    {
        // Claimed or expired slots only reapply the masked view, because they have no countdown.
        if (IsClaimed() || IsExpired())
        {
            RefreshStatus();
            return;
        }

        if (!_isInfiniteTime)
        {
            // 数据状态刷新.
            bool stateChange = KingdomQuestDataEx.UpdateState(_data, NetServerTime.inst.ServerTimestamp);
            if (stateChange)
            {
                RefreshStatus();
            }

            // 剩余时间刷新.
            long time = _data.EndTime - NetServerTime.inst.ServerTimestamp;
            string timeStr = Utils.FormatTime(time, false, false, true);
            if (_data.State == KingdomQuestData.RefreshState.Preparing)
            {
                _labelPreparingTime.text = Utils.XLAT("event_quest_preparing", "0", timeStr);
            }
            else if (_goNormal.activeSelf)
            {
                if (_data.State == KingdomQuestData.RefreshState.Publish)
                {
                    _labelTime.text = Utils.XLAT("toast_time_to_refresh", "0", timeStr);
                }
                else
                {
                    _labelTime.text = Utils.XLAT("toast_refresh_time", "0", timeStr);
                }
            }
        }
    }

    /// <summary>
    /// 接取按钮点击事件.
    /// </summary>
    public void OnAcceptClick()
    {
        // Default required city level, which the config value replaces when that value is
        // positive.
        long cityLevelNeed = 16L;
        long kingdomCityLevelNeed = ConfigManager.inst.DB_GameConfig.GetLongValue("kg_activity_stronghold_level_need", 0L);
        if (kingdomCityLevelNeed > 0L)
        {
            // 配置的主城等级要求.
            cityLevelNeed = kingdomCityLevelNeed;
        }
        if (PlayerData.inst.playerCityData.CityLevel < cityLevelNeed)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_level_requirement"));
            return;
        }
        // A player who already holds a quest, meaning QuestID is above zero, cannot accept
        // another.
        if (null != _userQuestData && _userQuestData.QuestID > 0)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_notice_in_mission"));
            return;
        }

        // 新加入联盟.
        DB.AllianceMemberData memberData = PlayerData.inst.allianceData.GetSelfMemberData();
        // The config value is in hours, so multiplying by 3600 gives seconds to compare with the
        // server timestamp. For example, 24 hours gives 86400, so a member who joined at T may
        // accept from T + 86400 on.
        double extraNewjoinFreeAttendTime = ConfigManager.inst.DB_GameConfig.GetDoubleValue("kg_activity_new_member_attend_need_time", 0) * 3600;
        // 新加入联盟限制累计 _extraNewjoinFreeAttendTime 时间后才可以参与.
        if (memberData.joinTime + extraNewjoinFreeAttendTime > NetServerTime.inst.ServerTimestamp)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_alliance_no_quest"));
            return;
        }

        // 次数检测.
        if (_userQuestData.DailyTimes <= 0)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_random_quest_0"));
            return;
        }
        // The callback marks this slot as accepted in the local record. IsClaimed then turns true,
        // and RefreshStatus shows the claimed mask without waiting for new data.
        KMQuestManager.Instance.RequestAccept(_data.SlotID, _data.QuestID, _data.RewardID, () =>
        {
            _userQuestData.AcceptedSlot = _data.SlotID;
            RefreshStatus();
        });
    }

    /// <summary>
    /// 选中.
    /// </summary>
    public void OnSelectClick()
    {
        // Claimed or expired slots ignore taps, so the selection callback is not called for them.
        if (IsClaimed() || IsExpired())
        {
            return;
        }

        if (_callbackSelect != null)
        {
            _callbackSelect(_data);
        }
    }

    /// <summary>
    /// 控件点击.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void Select(bool state)
    {
        if (IsClaimed() || IsExpired())
        {
            return;
        }

        _selected = state;
        Utils.SetActive(_goSelectEffect, state);
        // The accept button is shown only while the slot is both selected and acceptable.
        Utils.SetActive(_buttonAccept.gameObject, state && _data.State == KingdomQuestData.RefreshState.Acceptable);
    }

    /// <summary>
    /// 创建波纹背景.
    /// </summary>
    private void InitializeEffect()
    {
        if (null == _goRandomEffect)
        {
            // The load is asynchronous, so the effect appears later. Its callback reads _data when
            // it runs, so visibility follows the latest SetData.
            AssetManager.Instance.LoadAsync(_randomEffectPath, (UnityEngine.Object obj, bool ret) =>
            {
                UnityEngine.GameObject prefab = obj as UnityEngine.GameObject;
                _goRandomEffect = GameObject.Instantiate(prefab);
                _goRandomEffect.transform.SetParent(this.transform);
                _goRandomEffect.transform.localPosition = Vector3.zero;
                _goRandomEffect.transform.localScale = Vector3.one;
                Utils.SetActive(_goRandomEffect, _data.Type == KingdomQuestData.QuestType.Random);
            });
        }
        else
        {
            Utils.SetActive(_goRandomEffect, _data.Type == KingdomQuestData.QuestType.Random);
        }
    }

    /// <summary>
    /// 尺寸.
    /// </summary>
    /// <value>The size.</value>
    public Bounds Size
    {
        get
        {
            // The size comes from the background widget only, not from the whole component.
            return _background.CalculateBounds();
        }
    }

    private bool IsClaimed()
    {
        return _userQuestData.AcceptedSlot == _data.SlotID;
    }

    private bool IsExpired()
    {
        // Expiry applies only to Acceptable slots whose end time has passed; for example, an
        // EndTime of 5000 counts as expired from server time 5000.
        return _data.State == KingdomQuestData.RefreshState.Acceptable && NetServerTime.inst.ServerTimestamp >= _data.EndTime;
    }
}
