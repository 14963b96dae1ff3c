/*
 * Drives the daily task button's bubble. The bubble shows one pending action at a time (Merlin
 * chest, social gift, daily gift, trained troops, free tavern hire, trial reward, idle military
 * building) and plays a reward or build effect with it. Init reads two game config values and
 * subscribes to manager, city, database and message-hub events, and Dispose removes the same
 * subscriptions, so every Init needs a matching Dispose. SetData chooses the bubble but skips any
 * type whose enum value does not exceed _startBubbleType. OnClick raises that floor after opening
 * the popup, and Update clears it every _checkInterval seconds.
 */
using DB;
using UI;
using UnityEngine;


    public class DailyTaskBtn : MonoBehaviour
    {
        public UILabel stateLabel;
        /// <summary>
        /// Minimum stronghold level for the bubble to appear. It stays 0 when the config entry is
        /// missing, which disables the level check.
        /// </summary>
        private int _strongholdLevel;
        /// <summary>
        /// Seconds between floor resets in Update. It stays 0 when the config entry is missing.
        /// </summary>
        private int _checkInterval;
        /// <summary>
        /// Bubble type currently shown. Event handlers compare against it so they only refresh when
        /// their own type is on display.
        /// </summary>
        private DailyTaskBubbleType _bubbleType;
        /// <summary>
        /// Suppression floor: SetData shows a type only if its enum value is greater than this one.
        /// </summary>
        private DailyTaskBubbleType _startBubbleType;
        /// <summary>
        /// Both effect objects are created on first use by PlayEffect and then reused.
        /// </summary>
        private GameObject _rewardEffect;
        private GameObject _buildEffect;
        /// <summary>
        /// Set by the first SetData. Until then Update does nothing.
        /// </summary>
        private bool _isRefresh;
        /// <summary>
        /// Countdown in seconds until the next floor reset.
        /// </summary>
        private float _updateInternal;

        private const string REWARD_EFFECT = "Prefab/VFX/fx_ui_StateLabel_high";
        private const string BUILD_EFFECT = "Prefab/VFX/fx_ui_StateLabel_middle";

        public void Init()
        {
            var config = ConfigManager.inst.DB_GameConfig.GetData("daily_deed_bubble_show_stronghold_level");
            if (null != config)
            {
                this._strongholdLevel = config.ValueInt;
            }

            config = ConfigManager.inst.DB_GameConfig.GetData("daily_deed_bubble_self_check_interval");
            if (null != config)
            {
                this._checkInterval = config.ValueInt;
                // The countdown starts full, so the first reset happens one interval after SetData
                // first runs.
                this._updateInternal = this._checkInterval;
            }
            
            // Every subscription below has a matching removal in Dispose. Adding one here without
            // removing it there leaves handlers attached to the singletons.
            DailyTaskManager.Instance.GiftStateUpdateEvent += this.OnGiftStateUpdateEvent;
            DailyTaskManager.Instance.MerlinGiftCloseUpdateEvent += this.OnBigTimerChestArrive;
            CityManager.inst.OnCollectSuccessed += this.OnCollectSuccessed;
            DailyTaskManager.Instance.DailyGiftStateUpdateEvent += this.OnDailyGiftStateUpdateEvent;
            MessageHub.inst.GetPortByAction("Quest:openDailyChest").AddEvent(this.OnDailyGiftUpdate);
            JobManager.Instance.OnJobRemove += this.OnJobRemove;
            JobManager.Instance.OnJobCreated += this.OnJobCreate;
            
            MerlinTrialsHelper.inst.onMerlinTrialsDataChanged += this.OnMerlinTrialsDataChanged;
            DBManager.inst.DB_LegendTemple.onDataChanged += this.OnLegendDataChanged;
            DBManager.inst.DB_AllianceTech.onDataChanged += this.OnAllianceDataChanged;

            DBManager.inst.DB_City.onDataChanged += this.RefreshTroop;
            DBManager.inst.DB_Item.onDataChanged += this.OnItemDataChanged;
            MessageHub.inst.GetPortByAction("casino:luckyOpen").AddEvent(this.OnOpenLuckyMarksman);
            
            DBManager.inst.DB_CityMap.onDataChanged += OnCityDataChange;
            MessageHub.inst.GetPortByAction("job_complete").AddEvent(OnJobCompleted);
            DBManager.inst.DB_hero.onDataChanged += OnInfoChanged;

            DailyTaskManager.Instance.MarchIdleStateUpdateEvent += this.OnMarchIdleStateUpdateEvent;
            
            // The button is activated before SetData, which then decides whether the label and
            // effects are visible.
            NGUITools.SetActive(this.gameObject, true);
            this.SetData();
        }

        public void Dispose()
        {
            MerlinTrialsHelper.inst.onMerlinTrialsDataChanged -= this.OnMerlinTrialsDataChanged;
            DBManager.inst.DB_LegendTemple.onDataChanged -= this.OnLegendDataChanged;
            DBManager.inst.DB_AllianceTech.onDataChanged -= this.OnAllianceDataChanged;
            
            DailyTaskManager.Instance.GiftStateUpdateEvent -= this.OnGiftStateUpdateEvent;
            DailyTaskManager.Instance.MerlinGiftCloseUpdateEvent -= this.OnBigTimerChestArrive;
            CityManager.inst.OnCollectSuccessed -= this.OnCollectSuccessed;
            DailyTaskManager.Instance.DailyGiftStateUpdateEvent -= this.OnDailyGiftStateUpdateEvent;
            MessageHub.inst.GetPortByAction("Quest:openDailyChest").RemoveEvent(this.OnDailyGiftUpdate);
            JobManager.Instance.OnJobRemove -= this.OnJobRemove;
            JobManager.Instance.OnJobCreated -= this.OnJobCreate;

            DBManager.inst.DB_City.onDataChanged -= this.RefreshTroop;
            DBManager.inst.DB_Item.onDataChanged -= this.OnItemDataChanged;
            MessageHub.inst.GetPortByAction("casino:luckyOpen").RemoveEvent(this.OnOpenLuckyMarksman);
            
            DBManager.inst.DB_CityMap.onDataChanged -= OnCityDataChange;
            MessageHub.inst.GetPortByAction("job_complete").RemoveEvent(OnJobCompleted);
            DBManager.inst.DB_hero.onDataChanged -= OnInfoChanged;

            DailyTaskManager.Instance.MarchIdleStateUpdateEvent -= this.OnMarchIdleStateUpdateEvent;
        }

        private void OnJobRemove(long jobID)
        {
        }

        private void OnJobCreate(long jobID)
        {
        }

        private void OnMerlinTrialsDataChanged()
        {
        }

        private void OnLegendDataChanged(LegendTempleData legendTempleData)
        {
        }

        private void OnAllianceDataChanged(long id)
        {
        }

        private void OnGiftStateUpdateEvent()
        {
            // A gift state change only matters when the gift bubble is showing, so other bubbles
            // are left alone.
            if (DailyTaskBubbleType.GiftGet == this._bubbleType)
            {
                this.SetData();
            }
        }

        private void OnBigTimerChestArrive()
        {
            if (DailyTaskBubbleType.MerlinGift == this._bubbleType)
            {
                this.SetData();
            }
        }

        private void OnCollectSuccessed(CityManager.BuildingItem buildingItem)
        {
            // && binds tighter than ||, so each line pairs a collected building type with its own
            // trained bubble.
            if ("barracks" == buildingItem.mType && DailyTaskBubbleType.BarracksTrained == this._bubbleType ||
               "stables" == buildingItem.mType && DailyTaskBubbleType.StablesTrained == this._bubbleType ||
               "range" == buildingItem.mType && DailyTaskBubbleType.RangeTrained == this._bubbleType || 
               "workshop" == buildingItem.mType && DailyTaskBubbleType.WorkshopTrained == this._bubbleType)
            {
                // Passing -1 asks about any building. The bubble is refreshed only when the answer
                // is empty; while another building still has trained troops, the current bubble
                // stays.
                var tempType = DailyTaskManager.Instance.MilitaryBuildingTrained(-1);
                if (string.IsNullOrEmpty(tempType))
                {
                    this.SetData();
                }
            }
        }

        private void OnDailyGiftStateUpdateEvent()
        {
            // Unlike the other handlers, this one refreshes whatever bubble is shown.
            this.SetData();
        }

        private void OnDailyGiftUpdate(object obj)
        {
            if (DailyTaskBubbleType.DailyGift == this._bubbleType)
            {
                this.SetData();
            }
        }

        private void RefreshTroop(long obj)
        {
        }

        private void OnItemDataChanged(long obj)
        {
        }

        private void OnOpenLuckyMarksman(object obj)
        {
        }

        private void OnCityDataChange(CityMapData obj)
        {
        }

        private void OnJobCompleted(object obj)
        {
        }

        private void OnInfoChanged(long obj)
        {
        }

        private void OnMarchIdleStateUpdateEvent()
        {
        }

        /// <summary>
        /// social	可领取社交Buff或酒馆	1
        /// merlin	可领取大宝箱	
        /// barracks	步兵可招募	
        /// stables	骑兵可招募	
        /// bowman	弓兵可招募	
        /// catapult	攻城器械可招募	
        /// hire	免费酒馆次数可招募	
        /// quest	可领取试炼奖励	
        /// </summary>
        private void SetData(long jobID = -1)
        {
            // The label first follows the manager's IsShowState, and the method stops when that
            // flag is false.
            NGUITools.SetActive(this.stateLabel.gameObject, DailyTaskManager.Instance.IsShowState);
            if (!DailyTaskManager.Instance.IsShowState)
            {
                return;
            }
            
            // Below the configured stronghold level the label is hidden whatever else is pending.
            if (PlayerData.inst.CityData.mStronghold.mLevel < this._strongholdLevel)
            {
                NGUITools.SetActive(this.stateLabel.gameObject, false);
                return;
            }
            
            // Both effects are turned off first, so only the one chosen below is reactivated by
            // PlayEffect.
            NGUITools.SetActive(this._rewardEffect, false);
            NGUITools.SetActive(this._buildEffect, false);
            
            NGUITools.SetActive(this.stateLabel.gameObject, true);
            // The order of these checks sets the priority. The first condition that holds and
            // passes the floor decides the bubble.
            if (DailyTaskManager.Instance.IsGetMerlinGift() && (int)this._startBubbleType < (int)DailyTaskBubbleType.MerlinGift)
            {
                // 大宝箱可领取
                this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_Merlin_can_claim");
                this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                this._bubbleType = DailyTaskBubbleType.MerlinGift;
            }
            else if (DailyTaskManager.Instance.IsGiftGet() && (int)this._startBubbleType < (int)DailyTaskBubbleType.GiftGet)
            {
                // 有社交礼物可领取
                this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_gift_can_claim");
                this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                this._bubbleType = DailyTaskBubbleType.GiftGet;
            }
            else if (DailyTaskManager.Instance.IsGetDailyGift() && (int)this._startBubbleType < (int)DailyTaskBubbleType.DailyGift)
            {
                // 有每日礼物可领取
                this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_daily_can_claim");
                this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                this._bubbleType = DailyTaskBubbleType.DailyGift;
            }
            else
            {
                // jobID is passed through; SetData called without an argument uses -1.
                var tempType = DailyTaskManager.Instance.MilitaryBuildingTrained(jobID);
                // All four trained types are gated against WorkshopTrained, which is the floor
                // OnClick sets for any of them.
                if (!string.IsNullOrEmpty(tempType) && (int)this._startBubbleType < (int)DailyTaskBubbleType.WorkshopTrained)
                {    
                    // 招兵
                    this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_can_recruit");
                    this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                    // A string outside these four cases still shows the recruit text but leaves
                    // _bubbleType unchanged.
                    switch (tempType)
                    {
                        case "barracks":
                            this._bubbleType = DailyTaskBubbleType.BarracksTrained;
                            break;
                        case "stables":
                            this._bubbleType = DailyTaskBubbleType.StablesTrained;
                            break;
                        case "range":
                            this._bubbleType = DailyTaskBubbleType.RangeTrained;
                            break;
                        case "workshop":
                            this._bubbleType = DailyTaskBubbleType.WorkshopTrained;
                            break;
                    }
                }
                else if (DailyTaskManager.Instance.HasHeroRecruitFreeTimes && (int)this._startBubbleType < (int)DailyTaskBubbleType.HeroRecruit)
                {
                    // 酒馆  
                    this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_can_hire");
                    this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                    this._bubbleType = DailyTaskBubbleType.HeroRecruit;
                }
                else if (DailyTaskManager.Instance.IsMerlinTrialRewardClaimable && (int)this._startBubbleType < (int)DailyTaskBubbleType.MerlinTrialReward)
                {
                    // 梅林试炼 领取奖励
                    this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_triall_can_claim");
                    this.PlayEffect(ref this._rewardEffect, REWARD_EFFECT);
                    this._bubbleType = DailyTaskBubbleType.MerlinTrialReward;
                }
                else if (!string.IsNullOrEmpty(tempType = DailyTaskManager.Instance.MilitaryBuildingIdle()))
                {
                    // 空闲兵营
                    this.stateLabel.text = Utils.XLAT("tutorial_daily_deed_can_train");
                    this.PlayEffect(ref this._buildEffect, BUILD_EFFECT);
                    switch (tempType)
                    {
                        case "barracks":
                            this._bubbleType = DailyTaskBubbleType.BarracksIdle;
                            break;
                        case "stables":
                            this._bubbleType = DailyTaskBubbleType.StablesIdle;
                            break;
                        case "range":
                            this._bubbleType = DailyTaskBubbleType.RangeIdle;
                            break;
                    }
                }
                else
                {
                    // Nothing qualifies, so the label is hidden. _bubbleType keeps its previous
                    // value.
                    NGUITools.SetActive(this.stateLabel.gameObject, false);
                }
            }
            
            // Arms the countdown in Update.
            this._isRefresh = true;
        }

        private void PlayEffect(ref GameObject effectObj, string effect)
        {
            if (null == effectObj)
            {
                // The prefab is loaded and added under the label only the first time. The ref
                // parameter stores the instance in the caller's field, so later calls just
                // reactivate it.
                GameObject go1 = AssetManager.Instance.Load(effect, null) as GameObject;
                effectObj = NGUITools.AddChild(this.stateLabel.gameObject, go1);
            }
            NGUITools.SetActive(effectObj, true);
        }

        public void OnClick()
        {
            DailyTaskPopup.OpenParameter parameter = new DailyTaskPopup.OpenParameter();
            // The popup receives the type that was showing before the floor changes below.
            parameter.bubbleType = this._bubbleType;
            
            UIManager.inst.OpenPopup("DailyTaskPopup", parameter);
            
            switch(this._bubbleType)
            {
                case DailyTaskBubbleType.MerlinGift:
                case DailyTaskBubbleType.GiftGet:
                case DailyTaskBubbleType.DailyGift:
                    this._startBubbleType = this._bubbleType;
                    break;
                case DailyTaskBubbleType.BarracksTrained:
                case DailyTaskBubbleType.StablesTrained:
                case DailyTaskBubbleType.RangeTrained:
                case DailyTaskBubbleType.WorkshopTrained:
                    // Any trained bubble sets the floor to WorkshopTrained, so all four trained
                    // types are suppressed together until the next reset.
                    this._startBubbleType = DailyTaskBubbleType.WorkshopTrained;
                    break;
                case DailyTaskBubbleType.HeroRecruit:
                case DailyTaskBubbleType.MerlinTrialReward:
                    this._startBubbleType = this._bubbleType;
                    break;
                // Idle types leave the floor unchanged and are cleared in the block below instead.
                case DailyTaskBubbleType.BarracksIdle:
                case DailyTaskBubbleType.StablesIdle:
                case DailyTaskBubbleType.RangeIdle:
                    break;
            }
            
            if (DailyTaskBubbleType.BarracksIdle == this._bubbleType ||
                DailyTaskBubbleType.StablesIdle == this._bubbleType ||
                DailyTaskBubbleType.RangeIdle == this._bubbleType)
            {
                this._bubbleType = DailyTaskBubbleType.None;
                // Acknowledging an idle bubble clears the shown type and the manager's
                // IsShowMilitaryBuildingIdle flag.
                DailyTaskManager.Instance.IsShowMilitaryBuildingIdle = false;
            }
            
            // Recomputes the bubble at once with the new floor, so the next pending action appears
            // straight away.
            this.SetData();
        }

        private void Update()
        {
            if (this._isRefresh)
            {
                // Counts down by frame time. For example, with an interval of 60 the floor is
                // cleared about 60 seconds after the last reset.
                this._updateInternal -= Time.deltaTime;
                if (this._updateInternal <= 0)
                {
                    // Clearing the floor lets previously acknowledged types show again.
                    this._startBubbleType = DailyTaskBubbleType.None;
                    this.SetData();
                    // With an interval of 0 the condition above is true every frame, so the floor
                    // is reset and SetData runs each frame.
                    this._updateInternal = this._checkInterval;
                }
            }
        }
    }
