/*
 * Plays the reveal for a single wish. PlayAnimation hides the result UI and restarts either the
 * jackpot animator or the regular one. When that animation's end event fires, a rotation particle
 * effect starts and a second receiver is enabled. That receiver's end event calls StopAnimation,
 * which turns off both animators and shows the result UI. SetData fills the cards shown in this
 * animation, separately from the main view's cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class FortuneHeraldWishSuccessOneAnimation : MonoBehaviour
{
    public GameObject viewData;
    public GameObject topObj;
    public GameObject bottomObj;

    [Header("BigReward")]
    public GameObject bigRewardObj;
    public Animator bigRewardAnimator;
    public AnimationEventReceiver bigRewardReceiver;
    public ParticleSystem bg_rotateEffect;
    public AnimationEventReceiver bg_viewDataRotateReceiver;
    public LoadPrefabPool bigLoadPool;

    [Header("OneReward")]
    public Animator oneAnimator;
    public AnimationEventReceiver oneRewardReceiver;
    public ParticleSystem one_rotateEffect;
    public AnimationEventReceiver one_viewDataRotateReceiver;
    public LoadPrefabPool oneLodPool;

    /// <summary>
    /// Guards the event subscriptions so repeated PlayAnimation calls add each handler only once.
    /// </summary>
    private bool _init = false;

    FortuneHeraldWishReward _bigReward;
    FortuneHeraldWishReward _oneReward;

    void Init()
    {
        if (!_init)
        {
            bigRewardReceiver.onAnimationEnd += OnBigAnimatorEnd;
            oneRewardReceiver.onAnimationEnd += OnOneAnimatorEnd;
            bg_viewDataRotateReceiver.onAnimationEnd += OnBigRotateEnd;
            one_viewDataRotateReceiver.onAnimationEnd += OnOneRotateEnd;
            _init = true;
        }
    }

    public void PlayAnimation(bool bigReward)
    {
        Init();
        NGUITools.SetActive(viewData, false);
        NGUITools.SetActive(topObj, false);
        NGUITools.SetActive(bottomObj, false);
        NGUITools.SetActive(bg_rotateEffect.gameObject, false);
        NGUITools.SetActive(one_rotateEffect.gameObject, false);
        // The rotation receivers start disabled; enabling them in the animator-end handlers is
        // what starts the second stage.
        NGUITools.SetActive(bg_viewDataRotateReceiver.gameObject, false);
        NGUITools.SetActive(one_viewDataRotateReceiver.gameObject, false);

        // This object hosts the regular animation, so it is active only for non-jackpot results,
        // while bigRewardObj is active only for the jackpot.
        NGUITools.SetActive(this.gameObject, !bigReward);
        NGUITools.SetActive(bigRewardObj, bigReward);
        
        if (bigReward)
        {
            bigRewardAnimator.enabled = true;
            // Rebind resets the Animator to its default state, so the clip plays from the
            // beginning on every wish.
            bigRewardAnimator.Rebind();
        }
        else
        {
            oneAnimator.enabled = true;
            oneAnimator.Rebind();
        }
    }

    void OnBigAnimatorEnd()
    {
        //播放旋转特效
        NGUITools.SetActive(bg_rotateEffect.gameObject, true);
        // Clear(true) drops particles left from a previous play, including those of child systems,
        // before restarting.
        bg_rotateEffect.Clear(true);
        bg_rotateEffect.Play(true);
        NGUITools.SetActive(bg_viewDataRotateReceiver.gameObject, true);
    }

    void OnOneAnimatorEnd()
    {
        NGUITools.SetActive(one_rotateEffect.gameObject, true);
        one_rotateEffect.Clear(true);
        one_rotateEffect.Play(true);
        NGUITools.SetActive(one_viewDataRotateReceiver.gameObject, true);
    }

    void OnBigRotateEnd()
    {
        StopAnimation();
    }

    void OnOneRotateEnd()
    {
        StopAnimation();
    }

    /// <summary>
    /// Reached from either rotation end event or from OnClickJump. Turning off both animators
    /// covers both paths, and showing viewData, topObj and bottomObj leaves the result UI visible.
    /// </summary>
    public void StopAnimation()
    {
        oneAnimator.enabled = false;
        bigRewardAnimator.enabled = false;
        NGUITools.SetActive(this.gameObject, false); 
        NGUITools.SetActive(bigRewardObj, false);
        NGUITools.SetActive(viewData, true);
        NGUITools.SetActive(topObj, true);
        NGUITools.SetActive(bottomObj, true);
    }

    public void Dispose()
    {
        bigRewardReceiver.onAnimationEnd -= OnBigAnimatorEnd;
        oneRewardReceiver.onAnimationEnd -= OnOneAnimatorEnd;
        bg_viewDataRotateReceiver.onAnimationEnd -= OnBigRotateEnd;
        one_viewDataRotateReceiver.onAnimationEnd -= OnOneRotateEnd;
    }

    public void SetData(DB.FortuneHeraldData fortuneHeraldData, List<long> rewardInternalIdList)
    {
        // Expects at least one entry. A value of 1 uses the layer's special reward; any other id
        // is looked up in the rewards config.
        if (rewardInternalIdList[0] == 1)       //大奖
        {
            if (null == _bigReward)
            {
                _bigReward = bigLoadPool.GetSpawnCount<FortuneHeraldWishReward>();
            }
            _bigReward.SetData(fortuneHeraldData.LayerInfo.specialRewardId, fortuneHeraldData.LayerInfo.specialRewardValue, "bigreward");
        }
        else
        {
            if(null == _oneReward)
            {
                _oneReward = oneLodPool.GetSpawnCount<FortuneHeraldWishReward>();
            }
            FortuneHeraldRewardsInfo info = ConfigManager.inst.DB_FortuneHeraldRewards.GetData(rewardInternalIdList[0]);
            _oneReward.SetData(info.reward, info.value, info.quality);
        } 
    }
}
