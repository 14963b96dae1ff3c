/*
 * Plays a two-stage reward sequence and reports when it finishes. PlayeAnimation stores the scores
 * and the callback, rebinds the reward animator so it plays again from its default state, and
 * hides the alliance clip. The reward clip's "first" event either fires the "XiaoShi" trigger at
 * once, or shows and restarts the alliance clip. The alliance clip's end starts the label count,
 * and when the count completes it fires the "XiaoShi" trigger. The reward clip's "second" event
 * runs the stored callback. Event handlers are subscribed on the first play and removed by
 * Dispose.
 */
using System;
using UnityEngine;

public class KMKingdomRewardsCollectionAnimation : MonoBehaviour
{
    public Animator rewardAnimator;
    public AnimationEventReceiver rewardEventReceiver;
    public Animator allianceAnimator;
    public AnimationEventReceiver allianceEventReceiver;

    public UILabelIncreaseOrDecreaseAnimation labelAnimation;

    private long _startScore;
    private long _endScore;
    private Action _onAnimationEnd;

    /// <summary>
    /// Keeps Init from adding the handlers twice; Dispose clears it so the next play subscribes
    /// again.
    /// </summary>
    private bool _init;

    private void Init()
    {
        if (!_init)
        {
            rewardEventReceiver.onAnimationEvent += OnAnimationEvent;
            allianceEventReceiver.onAnimationEnd += OnAllianceAnimationEnd;
            _init = true;
        }
    }

    public void PlayeAnimation(long startScore, long endScore, Action onAnimationEnd)
    {
        Init();

        _startScore = startScore;
        _endScore = endScore;
        _onAnimationEnd = onAnimationEnd;

        rewardAnimator.enabled = true;
        rewardAnimator.Rebind();

        // The alliance clip stays hidden, stopped and disabled until the reward clip raises its
        // "first" event.
        NGUITools.SetActive(allianceAnimator.gameObject, false);
        allianceAnimator.Stop();
        allianceAnimator.enabled = false;
    }

    private void OnAnimationEvent(string param)
    {
        if ("first" == param)
        {
            // When the gain is within the label's precision there is nothing to count, so the
            // alliance clip and counting are skipped and the exit trigger fires straight away.
            if (Mathf.Abs(_startScore - _endScore) <= labelAnimation.precision)
            {
                OnLabelAnimationEnd();
            }
            else
            {
                NGUITools.SetActive(allianceAnimator.gameObject, true);
                allianceAnimator.enabled = true;
                allianceAnimator.Rebind();
            }
        }

        if ("second" == param && _onAnimationEnd != null)
        {
            _onAnimationEnd();
        }
    }

    private void OnAllianceAnimationEnd()
    {
        labelAnimation.Play(_startScore, _endScore, OnLabelAnimationEnd);
    }

    private void OnLabelAnimationEnd()
    {
        rewardAnimator.SetTrigger("XiaoShi");
    }

    public void Dispose()
    {
        rewardEventReceiver.onAnimationEvent -= OnAnimationEvent;
        allianceEventReceiver.onAnimationEnd -= OnAllianceAnimationEnd;
        _init = false;
    }
}
