/*
 * Floating widget that shows the player's next season ticket open-count goal. RefreshData reads
 * the activity, the user's ticket data and the reward config, and picks one of three display
 * states. RefreshUI then draws that state: a finished message, a can-claim message, or the count
 * still needed together with the icon of the next reward. While enabled, the widget refreshes
 * after compose-and-use and claim responses, and its button opens the rewards popup.
 * _curNeedOpenChestCount keeps the last count shown, so a later refresh can animate from the old
 * count to the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;
using System.Linq;
using System;
using UI;

/// <summary>
/// 下一个未达成数量 > 第一个达成未领取的(NeedOpenChestCount-OpenChestCount) > 最后一个已达成已领取的
/// </summary>
public class SeasonTicketFloatingRewardView : MonoBehaviour
{
    /// <summary>
    /// The numeric order matters. GetState sorts the candidate states and takes the smallest, so
    /// E_REWARD wins over E_FINISHED, and E_FINISHED wins over E_NONE.
    /// </summary>
    enum ENUM_REWARD_STATE : int
    {
        E_REWARD = 0, //数值任务高亮
        E_FINISHED = 1, //任务完成
        E_NONE = 2,
    }


    [SerializeField] private UITexture _icon;
    [SerializeField] private UILabelIncreaseOrDecreaseAnimation _nextStageTxt; //场景1 下一阶段数值
    [SerializeField] private UILabel _otherTxt; // 场景2 4
    [SerializeField] private GameObject _redDot; // 红点
    [SerializeField] private UIEventTrigger _btn; 
    private EventDelegate _delegatebtnClick; 

    private UserSeasonTicketData _userSeasonTicketData;
    /// <summary>
    /// 当前需要开启的宝箱数量(视觉效果个数增加)
    /// </summary>
    private long _curNeedOpenChestCount;
    /// <summary>
    /// 下一个需要开启的宝箱数量
    /// </summary>
    private long _nextNeedOpenChestCount;
    ItemStaticInfo _nextNeedClaimReward;
    ItemStaticInfo _curCanClaimReward;
    /// <summary>
    /// The last entry of the configured reward open counts; reaching it puts the widget in
    /// E_FINISHED.
    /// </summary>
    private long _maxOpenChestCount;

    private ENUM_REWARD_STATE _curState;
    /// <summary>
    /// Set after a successful SetData and cleared in OnDisable, so each re-enable runs SetData
    /// again.
    /// </summary>
    private bool _IsDataInit;
    /// <summary>
    /// Texture path currently built into _icon. RefreshData resets it to empty, so the first
    /// RefreshIcon after each data refresh builds without releasing first.
    /// </summary>
    private string _imgPath;

    public void SetData()
    {
        if (!RefreshData())
        {
            return;
        }
        NGUITools.SetActive(this.gameObject, true);

        // Copying next into cur before RefreshUI makes the first display static text rather than
        // an animation.
        _curNeedOpenChestCount = _nextNeedOpenChestCount;

        RefreshUI();

        _IsDataInit = true;
    }
    /// <summary>
    /// Returns false, and hides the widget, when there is no activity or no ticket data for it.
    /// Otherwise it caches the values that GetState and RefreshUI read.
    /// </summary>
    private bool RefreshData() 
    {
        SeasonTicketActivityInfo activityData = SeasonTicketManager.Instance.SeasonTicketActivityInfo;
        if(activityData == null)
        {
            NGUITools.SetActive(this.gameObject, false);
            return false;
        }

        if(DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activityData.id) == null)
        {
            NGUITools.SetActive(this.gameObject, false);
            return false;
        }

        _userSeasonTicketData = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activityData.id);
        _nextNeedOpenChestCount = _userSeasonTicketData.GetDeltaNumToNearestUnClaimed();
        _nextNeedClaimReward = _userSeasonTicketData.GetNextRewardUnReach();
        _curCanClaimReward = _userSeasonTicketData.GetCurRewardCanClaim();
        List<long> list = ConfigManager.inst.DB_ConfigHonorPassTreasureOpenReward.GetRewardNums();
        _maxOpenChestCount = list.Last();
        // Must come after _userSeasonTicketData and _curCanClaimReward are set, because GetState
        // reads both.
        _curState = GetState();

        _imgPath = string.Empty;

        return true;
    }

    void OnEnable()
    {
        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse += OnPayloadTimesDirty;
        SeasonTicketManager.Instance.OnResponseClaimBonusTimes += this.OnPayloadClaimBonusTimesDirty;

        // Clearing before adding leaves exactly one click delegate, however often the widget is
        // re-enabled.
        _btn.onClick.Clear();
        _delegatebtnClick = new EventDelegate(OnBtnClicked);
        _btn.onClick.Add(_delegatebtnClick);

        if (!_IsDataInit)
        {
            SetData();
        }
    }
    /// <summary>
    /// Releases the icon texture and drops both subscriptions; resetting _IsDataInit makes the next
    /// OnEnable rebuild the data.
    /// </summary>
    void OnDisable()
    {
        BuilderFactory.Instance.Release(_icon);

        SeasonTicketManager.Instance.OnResponseGetSeasonTicketComposeAndUse -= OnPayloadTimesDirty;
        SeasonTicketManager.Instance.OnResponseClaimBonusTimes -= this.OnPayloadClaimBonusTimesDirty;
        _btn.onClick.Clear();
        _IsDataInit = false;
    }

    /// <summary>
    /// E_NONE is always added, so the list is never empty. Example: 50 chests opened with a maximum
    /// of 50 and a claimable reward gives {E_FINISHED, E_REWARD, E_NONE}; after sorting this is
    /// {E_REWARD, E_FINISHED, E_NONE}, so E_REWARD is returned.
    /// </summary>
    ENUM_REWARD_STATE GetState()
    {
        List<ENUM_REWARD_STATE> stateList = new List<ENUM_REWARD_STATE>();
        bool canClaim = _curCanClaimReward != null;
        long openChestCount = _userSeasonTicketData.GetOpenChestCount();
        if (openChestCount >= _maxOpenChestCount)
        {
            stateList.Add(ENUM_REWARD_STATE.E_FINISHED);
        }
        if (canClaim) // 存在可领取项
        {
            stateList.Add(ENUM_REWARD_STATE.E_REWARD);
        }
        stateList.Add(ENUM_REWARD_STATE.E_NONE); // 统一一个默认状态

        stateList.Sort((x, y) => 
        {
            return x.CompareTo(y);
        });

        return stateList[0];
    }
    void RefreshUI()
    {
        bool canClaim = _curCanClaimReward != null;
        // The red dot follows only whether a claimable reward exists, independent of the chosen
        // state.
        NGUITools.SetActive(_redDot.gameObject, canClaim);

        if (_curState == ENUM_REWARD_STATE.E_FINISHED)
        {
            NGUITools.SetActive(_nextStageTxt.gameObject,false);
            NGUITools.SetActive(_otherTxt.gameObject, true);
            _otherTxt.text = Utils.XLAT("event_season_pass_target_clear");
            RefreshIcon("Texture/SeasonTicket/icon_season_ticket_perfect");
            return;
        }
        if(_curState == ENUM_REWARD_STATE.E_REWARD)
        {
            NGUITools.SetActive(_nextStageTxt.gameObject, false);
            NGUITools.SetActive(_otherTxt.gameObject, true);
            _otherTxt.text = Utils.XLAT("event_season_pass_can_claim");
            RefreshIcon(_curCanClaimReward.ImagePath);
            return;
        }
        if(_curState == ENUM_REWARD_STATE.E_NONE)
        {
            NGUITools.SetActive(_nextStageTxt.gameObject, true);
            NGUITools.SetActive(_otherTxt.gameObject, false);
            // Example: cur 3 and next 5 plays an animation from 3 to 5. When both are equal, the
            // static text is formatted with 0 and the next count.
            if (_curNeedOpenChestCount != _nextNeedOpenChestCount)
            {
                _nextStageTxt.Play(_curNeedOpenChestCount, _nextNeedOpenChestCount);
            }
            else
            {
                _nextStageTxt.label.text = Utils.XLAT("event_season_pass_open_claim", 0, _nextNeedOpenChestCount);
            }
            // Stores the shown count so the next refresh animates from it.
            _curNeedOpenChestCount = _nextNeedOpenChestCount;
            if (_nextNeedClaimReward != null)
            {
                RefreshIcon(_nextNeedClaimReward.ImagePath);
            }
            else
            {
                // With no unreached reward left, the completed icon is shown instead.
                RefreshIcon("Texture/SeasonTicket/icon_season_ticket_perfect");
            }
            return;
        }
    }
    private void RefreshIcon(string nextImgPath)
    {
        // Skips the release and rebuild when the same texture is requested again.
        if (_imgPath != nextImgPath)
        {
            if (!string.IsNullOrEmpty(_imgPath))
            {
                BuilderFactory.Instance.Release(_icon);
            }
            BuilderFactory.Instance.Build(_icon, nextImgPath);

            _imgPath = nextImgPath;
        }
    }

    private void OnPayloadTimesDirty(long chestId_, long amount_, SeasonTicketComposeAndUseInfo allDropGroupData)
    {
        // Once finished, compose-and-use responses no longer refresh the widget; claim responses
        // in OnPayloadClaimBonusTimesDirty still do.
        if(_curState == ENUM_REWARD_STATE.E_FINISHED)
        {
            return;
        }
        if (!RefreshData())
        {
            return;//异常
        }
        RefreshUI();
    }
    private void OnPayloadClaimBonusTimesDirty(long rewardInternalId)
    {
        if (!RefreshData())
        {
            return;//异常
        }
        RefreshUI();
    }
    private void OnBtnClicked()
    {
        UIManager.inst.OpenPopup("SeasonTicket/SeasonTicketRewardTimesPopup", null);
    }
}
