/*
 * Two-step season ticket tutorial, shown only while the activity's everyFte is 1 and the player's
 * ticket status is 1. Step one previews the first reward group. Its button sets status 2 and plays
 * an animation that swaps to step two, whose button claims the first reward of that group.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonTicketTutorial : MonoBehaviour
{
    public UIGrid grid;
    public PrefabPool prefabPool;
    public UIScrollView scrollView;

    public GameObject oneObj;
    public GameObject twoObj;
    public SeasonTicketAnimation animation;

    HonorPassMainInfo _mainInfo;
    List<SeasonTicketRewardItem> _rewardItemList;
    public void SetData(SeasonTicketActivityInfo activityInfo, DB.UserSeasonTicketData userSeasonTicketData)
    {
        NGUITools.SetActive(gameObject, (1 == activityInfo.everyFte) && (1 ==  userSeasonTicketData.status));
        if ((1 == activityInfo.everyFte) && (1 == userSeasonTicketData.status)) // 第一步，把免费奖励数据发给界面
        {
            var hpGroupList = ConfigManager.inst.DB_HonorPassGroup.GetPassGroupListBySeasonId(activityInfo.seasonId);
            var mainInfoList = ConfigManager.inst.DB_HonorPassMain.GetMainInfoListByGroupInternalId(hpGroupList[0].internalId);
            _mainInfo = mainInfoList[0];
            // Exactly ten cells are filled, so the first group must define at least ten rewards.
            int maxTutorialNum = 10;
            prefabPool.GetSpawnCount<SeasonTicketRewardItem>(maxTutorialNum, ref _rewardItemList);
            for (int i = 0; i < maxTutorialNum; i++)
            {
                // Preview cells get no callback and show as locked, unclaimed and unreached, so
                // clicks only open item tips.
                _rewardItemList[i].SetData(mainInfoList[i], false, false, false, null);
            }
            grid.Reposition();

            NGUITools.SetActive(oneObj, true);
            NGUITools.SetActive(twoObj, false);
        }
    }

    public void OnClickTutoria1()
    {
        SeasonTicketManager.Instance.SendRequestSetSeasonTicketStatus(2);
        // The step swap happens in the animation's completion callback, after the status request
        // has been sent.
        animation.PlayTutorialAnimator(()=> {
            NGUITools.SetActive(oneObj, false);
            NGUITools.SetActive(twoObj, true);
        });
    }

    public void OnClickTutoria2()
    {
        SeasonTicketManager.Instance.SendRequestClaimSeasonTicketReward(_mainInfo, false, true);
    }

    
}
