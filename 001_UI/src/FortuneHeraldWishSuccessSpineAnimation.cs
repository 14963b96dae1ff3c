/*
 * Plays the first-time Spine intro and reports its end. PlayAnimation hides the result UI and
 * starts Idle2. Both the Spine Complete event and a skip end in StopAnimation, which hides this
 * object, bursts the chukaEffect particles and invokes the stored callback.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System;

public class FortuneHeraldWishSuccessSpineAnimation : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public GameObject topObj;
    public GameObject bottomObj;
    public ParticleSystem chukaEffect;
    public ParticleSystem oneChoukaEffect;
    public GameObject viewData;

    System.Action _onAnimationComplete = null;

    public void PlayAnimation(System.Action onAnimationComplete)
    {
        _onAnimationComplete = onAnimationComplete;
        NGUITools.SetActive(this.gameObject, true);
        
        NGUITools.SetActive(topObj, false);
        NGUITools.SetActive(bottomObj, false);
        NGUITools.SetActive(viewData, false);
        NGUITools.SetActive(chukaEffect.gameObject, false);
        NGUITools.SetActive(oneChoukaEffect.gameObject, false);

        skeletonAnimation.Initialize(true);
        skeletonAnimation.AnimationState.Complete += SpineAnimationComplete;
        // Assigning AnimationName starts that animation, and its Complete event then calls
        // StopAnimation.
        skeletonAnimation.AnimationName = "Idle2";
    }

    public void StopAnimation()
    {
        NGUITools.SetActive(this.gameObject, false);
        NGUITools.SetActive(chukaEffect.gameObject, true);
        chukaEffect.Clear(true);
        chukaEffect.Play(true);
        // The callback may be null, as it is with the context-menu Play.
        if (null != _onAnimationComplete)
        {
            _onAnimationComplete();
        }
    }

    public void SpineAnimationComplete(TrackEntry trackEntry)
    {
        StopAnimation();
    }

    public void Dispose()
    {
        skeletonAnimation.AnimationState.Complete -= SpineAnimationComplete;
    }


    [ContextMenu("播放")]
    private void Play()
    {
        PlayAnimation(null);
    }
}
