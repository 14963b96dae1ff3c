/*
 * Plays the multi-card reveal. PlayAnimation stores the card count, jackpot index and stop
 * callback, shows every card back and restarts the Animator. The Animator's end event starts a
 * chain in which each finished rotation tween flips the next card, until the count is reached and
 * StopAnimation runs. StopAnimation halts the animator and tween, hides the cards and calls back,
 * and LateUpdate then applies the final face-up layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class FortuneHeraldWishSuccessTenAnimation : MonoBehaviour
{
    public GameObject viewData;
    public GameObject topObj;
    public GameObject bottomObj;

    public List<ParticleSystem> tenEffectList;

    public Animator tenAnimator;
    public AnimationEventReceiver tenReceiver;

    public List<GameObject> carBackObjects;

    public GameObject tenRotateEffect;
    public GameObject tenView;
    public List<Transform> tenRotateList;

    private System.Action _onStopAnimation;

    private bool _init = false;
    private int _amount;
    /// <summary>
    /// Set to -1 when the Animator ends and incremented before each flip, so the first flip uses
    /// index 0.
    /// </summary>
    private int _rotateIndex = 0;
    private TweenRotation _rotation;


    void Init()
    {
        if (!_init)
        {
            tenReceiver.onAnimationEnd += OnTenAnimatorEnd;
            _init = true;
        }
    }

    private int _bigRewardIndex = -1;
    /// <summary>
    /// Set by StopAnimation and consumed once by LateUpdate, which applies the final layout.
    /// </summary>
    private bool _stopAnimation = false;
    /// <summary>
    /// Seconds taken by each card's rotation tween.
    /// </summary>
    public float rotateTime = 0.27f;

    public void PlayAnimation(int amount, int bigRewardIndex, System.Action onStopAnimation)
    {
        _amount = amount;
        _bigRewardIndex = bigRewardIndex;
        _onStopAnimation = onStopAnimation;
        Init();
        NGUITools.SetActive(viewData, false);
        NGUITools.SetActive(topObj, false);
        NGUITools.SetActive(bottomObj, false);
        int count = tenEffectList.Count;
        for (int i = 0; i < count; i++)
        {
            NGUITools.SetActive(tenEffectList[i].gameObject, false);
        }
        NGUITools.SetActive(tenRotateEffect, false);
        for (int i = 0; i < carBackObjects.Count; i++)
        {
            NGUITools.SetActive(carBackObjects[i], true);
        }
        tenAnimator.enabled = true;
        tenAnimator.Rebind();
        NGUITools.SetActive(this.gameObject, true);
    }

    void OnTenAnimatorEnd()
    {
        _rotateIndex = -1;
        NGUITools.SetActive(viewData, true);
        NGUITools.SetActive(tenView, true);
        OnRotateAnimationEnd();
    }

    void OnRotateAnimationEnd()
    {
        int amount = _amount;
        _rotateIndex++;
        // Example: with amount 3 the flips use indices 0, 1 and 2, and the fourth call stops the
        // animation. tenEffectList and tenRotateList need at least amount entries.
        if (_rotateIndex == amount)
        {
            StopAnimation();
            return;
        }

        for (int i = 0; i < amount; i++)
        {
            NGUITools.SetActive(tenEffectList[i].gameObject, false);
            if (i == _rotateIndex)
            {
                // The jackpot card shows tenRotateEffect instead of its own particles, but only
                // for an index above 0.
                if(_bigRewardIndex > 0 && _bigRewardIndex == _rotateIndex)
                {
                    NGUITools.SetActive(tenEffectList[i].gameObject, false);
                    NGUITools.SetActive(tenRotateEffect, true);
                }
                else
                {
                    NGUITools.SetActive(tenEffectList[i].gameObject, true);
                    tenEffectList[i].Clear(true);
                    tenEffectList[i].Play(true);
                }
            }
        }

        // Only the current card's back is hidden; cards already flipped are shown through
        // tenRotateList below.
        for (int i = 0; i < carBackObjects.Count; i++)
        {
            NGUITools.SetActive(carBackObjects[i], i != _rotateIndex);
        }
        
        for (int i = 0; i < tenRotateList.Count; i++)
        {
            NGUITools.SetActive(tenRotateList[i].gameObject, i <= _rotateIndex);
        }

        // The card starts turned 90 degrees on Y, edge-on, and tweens back to identity. The
        // tween's finish calls this method again for the next card.
        tenRotateList[_rotateIndex].localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
        _rotation = TweenRotation.Begin(tenRotateList[_rotateIndex].gameObject, rotateTime, Quaternion.identity);
        _rotation.SetOnFinished(OnRotateAnimationEnd);
    }
    
    public void Dispose()
    {
        tenReceiver.onAnimationEnd -= OnTenAnimatorEnd;
    }

    public void StopAnimation()
    {
        tenAnimator.enabled = false;
        // _rotation is null until the first flip. Disabling it stops a skipped tween from
        // finishing and calling OnRotateAnimationEnd.
        if(null != _rotation)
        {
            _rotation.enabled = false;
        }
        
        for (int i = 0; i < tenRotateList.Count; i++)
        {
            NGUITools.SetActive(tenRotateList[i].gameObject, false);
        }
        _stopAnimation = true;

        if (null != _onStopAnimation)
        {
            _onStopAnimation();
        }
    }

    /// <summary>
    /// Applies the final layout one LateUpdate after StopAnimation. Every card is reset to identity
    /// rotation and shown, the jackpot effect is shown for an index above 0, and the top and bottom
    /// UI return.
    /// </summary>
    private void LateUpdate()
    {
        if (_stopAnimation)
        {
            NGUITools.SetActive(this.gameObject, false);
            NGUITools.SetActive(viewData, true);
            for (int i = 0; i < tenRotateList.Count; i++)
            {
                tenRotateList[i].localRotation = Quaternion.identity;
                NGUITools.SetActive(tenRotateList[i].gameObject, true);
            }
            if(_bigRewardIndex > 0)
            {
                NGUITools.SetActive(tenRotateEffect, true);
            }
            NGUITools.SetActive(topObj, true);
            NGUITools.SetActive(bottomObj, true);
            _stopAnimation = false;
        }
    }
}
