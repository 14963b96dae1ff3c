/*
 * Drives the season ticket reward track. SetData stores the activity, the per-level reward map,
 * the user record and the claim callback, fills the group names and lock banners, and then either
 * builds the recycling scroll list once or refreshes its visible rows. Each row the scroll view
 * draws comes back through OnRefreshItem, which finds that level's rewards, fills the row's column
 * and updates the pinned special-reward column according to scroll direction. _lastIndex carries
 * the previously refreshed row between those calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeasonTicketRewardView : MonoBehaviour
{
    public List<UILabel> nameLabel;
    public RecycleScrollView recyleScrollView;

    public GameObject group1Lock1Obj;
    public UILabel group1Lock1Label;
    public GameObject group1Lock2Obj;
    public UILabel group1Lock2Label;
    public GameObject group2Lock1Obj;
    public UILabel group2Lock1Label;
    public GameObject group2Lock2Obj;
    public UILabel group2Lock2Label;
    public SeasonTicketRewardColumn specialRewardColumn;

    SeasonTicketActivityInfo _activityInfo;
    Dictionary<long, List<HonorPassMainInfo>> _seasonRewardDicLevel;
    DB.UserSeasonTicketData _userSeasonTicketData;
    Action<HonorPassMainInfo> _onClickRewardItem;
    /// <summary>
    /// _init guards the one-time hookup of the refresh callback; _isFirst chooses between building
    /// the list and refreshing it in SetData.
    /// </summary>
    bool _init = false;
    bool _isFirst = true;
    /// <summary>
    /// Row index of the last refresh, compared with the next index to tell the scroll direction.
    /// The starting value of -1 makes the first row count as moving up.
    /// </summary>
    int _lastIndex = -1;
	

    void Init()
    {
        if (!_init)
        {
            recyleScrollView.OnRefreshItem = OnRefreshItem;
            _init = true;
        }
    }

    public void SetData(SeasonTicketActivityInfo activityInfo, Dictionary<long,List<HonorPassMainInfo>> seasonRewardLevelDic, 
        DB.UserSeasonTicketData userSeasonTicketData, Action<HonorPassMainInfo> onClickRewardItem)
    {
        _activityInfo = activityInfo;
        _seasonRewardDicLevel = seasonRewardLevelDic;
        _userSeasonTicketData = userSeasonTicketData;
        _onClickRewardItem = onClickRewardItem;
        Init();

        // Expects at least three groups for this season, because indexes 0 to 2 are read below,
        // and at least nameLabel.Count of them.
        var hpGroupList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(activityInfo.seasonId);
        int c = nameLabel.Count;
        for (int i = 0; i < c; i++)
        {
            nameLabel[i].text = hpGroupList[i].Name;
        }

        // Position of the player's current group in the season's group list, or -1 if it is
        // absent, which hides every banner tied to index 0 or 1.
        var maxUnlockGroupIndex = hpGroupList.FindIndex(x => x.internalId == userSeasonTicketData.seasonGroupId);
        if (activityInfo.everyFte == 1)
        {
            // With everyFte set to 1, any status other than 2 shows the first group's advance hint
            // in place of its honor description.
            if (2 != userSeasonTicketData.status)
            {
                NGUITools.SetActive(group1Lock2Obj, true);
                NGUITools.SetActive(group1Lock1Obj, false);
            }
            else
            {
                NGUITools.SetActive(group1Lock2Obj, false);
                NGUITools.SetActive(group1Lock1Obj, 0 == maxUnlockGroupIndex);
            }
        }
        else
        {
            NGUITools.SetActive(group1Lock2Obj, false);
            NGUITools.SetActive(group1Lock1Obj, 0 == maxUnlockGroupIndex);
        }

        group1Lock2Label.text = Utils.XLAT("event_season_pass_advance_hint", 0, hpGroupList[0].Name);
        group1Lock1Label.text = Utils.XLAT("event_season_pass_honor_description", 0, hpGroupList[1].PercentStr, 1,
                        userSeasonTicketData.ImmediatelyGetExp(hpGroupList[1].internalId));

        // Second group's banners: the description when the player is in group 1, the advance hint
        // while still in group 0.
        NGUITools.SetActive(group2Lock1Obj, 1 == maxUnlockGroupIndex);
        NGUITools.SetActive(group2Lock2Obj, 0 == maxUnlockGroupIndex);

        group2Lock2Label.text = Utils.XLAT("event_season_pass_advance_hint", 0, hpGroupList[1].Name);
        group2Lock1Label.text = Utils.XLAT("event_season_pass_royal_description", 0, hpGroupList[2].PercentStr, 1,
                        userSeasonTicketData.ImmediatelyGetExp(hpGroupList[2].internalId));

        if (false == _isFirst)
        {
            recyleScrollView.UpdateCurrentList();
        }
        else
        {
            // One placeholder per level entry. Only the count matters, since OnRefreshItem reads
            // the real rewards from the map.
            c = seasonRewardLevelDic.Count;
            List<int> templateList = new List<int>();
            for (int i = 0; i < c; i++)
            {
                templateList.Add(0);
            }

            recyleScrollView.SetItemData(templateList);
            // Scrolls to the player's level; rows are zero-based, so level 1 is row 0.
            recyleScrollView.SetTopIndex((int)_userSeasonTicketData.level - 1);
            _isFirst = false;
        }
    }

    void OnRefreshItem(int index, int useTemplateIndex, int templateIndex, GameObject gameObject)
    {
        // The row index is matched to the index-th entry in the map's enumeration order, so each
        // refresh walks the map from its start.
        var _seasonRewardDicLevelEnumerator = _seasonRewardDicLevel.GetEnumerator();
        int i = 0;
        while (_seasonRewardDicLevelEnumerator.MoveNext())
        {
            if (i == index)
            {
                var _seasonRewardColumn = gameObject.GetComponent<SeasonTicketRewardColumn>();
                _seasonRewardColumn.SetData(_seasonRewardDicLevelEnumerator.Current.Key, _seasonRewardDicLevelEnumerator.Current.Value, _userSeasonTicketData, _onClickRewardItem);

                SetSpecialReward(_seasonRewardDicLevelEnumerator.Current.Key, index);

                break;
            }
            i++;
        }
        _seasonRewardDicLevelEnumerator.Dispose();


        // Updated only after SetSpecialReward, which needs the previous index to tell the
        // direction.
        _lastIndex = index;
    }

    /// <summary>
    /// 设置荣耀关卡
    /// </summary>
    /// <param name="level"></param>
    /// <param name="index"></param>
    private void SetSpecialReward(long level, int index)
    {
        // Picks the first special level in list order that lies beyond this row. Moving up (index
        // above the last refresh), it takes the first special level above the row's level; moving
        // down, the first one more than five above. With special levels 10 and 20 and row level 8,
        // moving up gives 10, while moving down needs a level above 13 and gives 20.
        var seasonInfoData = ConfigManager.inst.DB_HonorPassSeason.GetData(_activityInfo.seasonId);
        var levelInfoList = ConfigManager.inst.DB_HonorPassLevel.GetLevelInfoListByGroupId(seasonInfoData.levelGroupId);

        var levelInfoListCount = levelInfoList.Count;
        var specialLevel = -1l;
        for (int i = 0; i < levelInfoListCount; i++)
        {
            if (levelInfoList[i].IsSpecial)
            {
                if (index > _lastIndex)
                {// 往上
                    if (levelInfoList[i].level > level)
                    {
                        specialLevel = levelInfoList[i].level;
                        break;
                    }
                }
                else
                {// 往下
                    if (levelInfoList[i].level > level + 5)
                    {
                        specialLevel = levelInfoList[i].level;
                        break;
                    }
                }
            }
        }

        // With no match, the pinned column keeps what it showed before.
        if (specialLevel != -1)
        {
            // No user record or callback is passed, so the pinned column shows its rewards as
            // unreached, unclaimed and locked.
            specialRewardColumn.SetData(specialLevel, _seasonRewardDicLevel[specialLevel], null, null);
        }

    }

    public void Dispose()
    {
        // The callback is cleared before the scroll view is disposed, so this view gets no further
        // refreshes.
        recyleScrollView.OnRefreshItem = null;
        recyleScrollView.Dispose();
    }
}
