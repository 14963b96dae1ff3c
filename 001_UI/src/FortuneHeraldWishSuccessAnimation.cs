/*
 * Sequences the reveal after a wish. The first call plays the Spine intro, and its end, natural or
 * skipped, hands over to OnSpineAnimationEnd; later calls go straight there. The size of the
 * reward list picks the single-card or the multi-card animation. _animaitonState tracks which one
 * is running so OnClickJump knows what to stop. An entry of 1 in the list marks the jackpot.
 */
using System.Collections.Generic;
using UnityEngine;


public class FortuneHeraldWishSuccessAnimation : MonoBehaviour
{
    public GameObject bigRewardObj;
    public FortuneHeraldWishSuccessSpineAnimation spineAnimation;
    public FortuneHeraldWishSuccessOneAnimation oneAnimation;
    public FortuneHeraldWishSuccessTenAnimation tenAnimation;
    public GameObject bigRewardViewObj;
    public GameObject oneRewardViewObj;
    public GameObject tenRewardViewObj;
    public GameObject clickObj;

    List<long> _rewardInternalIdList;
    /// <summary>
    /// Only the first PlayAnimation on this component shows the Spine intro; after that this stays
    /// false for every later wish.
    /// </summary>
    private bool _isFirst = true;

    AnimaitonState _animaitonState = AnimaitonState.None;

    enum AnimaitonState
    {
        None,
        spine,
        bigReward,
        one,
        ten
    }

    public void PlayAnimation(List<long> rewardInternalIdList)
    {
        this._rewardInternalIdList = rewardInternalIdList;
        NGUITools.SetActive(bigRewardObj, false);
        NGUITools.SetActive(oneAnimation.gameObject, false);
        NGUITools.SetActive(tenAnimation.gameObject, false);
        if (_isFirst)
        {
            _animaitonState = AnimaitonState.spine;
            spineAnimation.PlayAnimation(OnSpineAnimationEnd);
            _isFirst = false;
        }
        else
        {
            OnSpineAnimationEnd();
        }
    }
    
    public void OnSpineAnimationEnd()
    {
        // List.Find returns 0 when no entry is 1, so bigRewardId equals 1 only if the jackpot is
        // in the list.
        long bigRewardId = _rewardInternalIdList.Find(x => x == 1);
        int userCount = _rewardInternalIdList.Count;
        bool bigReward = (bigRewardId == 1);
        NGUITools.SetActive(bigRewardViewObj, userCount == 1 && bigReward);
        NGUITools.SetActive(oneRewardViewObj, userCount == 1 && !bigReward);
        // With an empty list all three views stay hidden and neither branch below runs.
        NGUITools.SetActive(tenRewardViewObj, (userCount > 1));
        if (userCount == 1)
        {
            _animaitonState = bigReward ? AnimaitonState.bigReward : AnimaitonState.one;
            oneAnimation.PlayAnimation(bigReward);
        }
        else if (userCount > 1)
        {
            _animaitonState = AnimaitonState.ten;
            // Example: [5, 1, 7] gives a count of 3 and jackpot index 1. FindIndex gives -1 when
            // there is no jackpot.
            tenAnimation.PlayAnimation(userCount, _rewardInternalIdList.FindIndex(x => x == 1), OnStopTenAnimation);
        }
    }

    [ContextMenu("Play")]
    void Play()
    {
    }

    public void Dispose()
    {
        spineAnimation.Dispose();
        tenAnimation.Dispose();
        oneAnimation.Dispose();
    }

    public void OnClickJump()
    {
        // Skipping the Spine intro calls its completion callback, so the card reveal still starts.
        // Skipping the ten-card animation resets the state through OnStopTenAnimation. The jackpot
        // state has no skip action.
        switch(_animaitonState)
        {
            case AnimaitonState.spine:
                {
                    spineAnimation.StopAnimation();
                }
                break;
            case AnimaitonState.bigReward:
                {
                }
                break;
            case AnimaitonState.one:
                {
                    oneAnimation.StopAnimation();
                    _animaitonState = AnimaitonState.None;
                }
                break;
            case AnimaitonState.ten:
                {
                    tenAnimation.StopAnimation();
                }
                break;
        }
    }

    void OnStopTenAnimation()
    {
        _animaitonState = AnimaitonState.None;
    }
}
