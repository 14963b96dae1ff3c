/*
 * Drives the season ticket's one-shot effects. Awake sets every animator and effect to idle and
 * hidden, so each Play method only switches its own pieces on. Three sequences (tutorial, one,
 * two) report their end through event receivers, and the treasure pair and the tweened exp fly
 * effect run on their own. Dispose clears the receiver callbacks once the owner is done.
 */
using System;
using UnityEngine;

public class SeasonTicketAnimation : MonoBehaviour {
    public Animator tutorialAnimator;
    public AnimationEventReceiver tutorialReceiver;
    public GameObject tutorialEffect;

    public Animator oneAnimator;
    public AnimationEventReceiver oneReceiver;
    public GameObject oneEffect;
    public Animator twoAnimator;
    public AnimationEventReceiver twoReceiver;
    public GameObject twoEffect;

    public Animator treasureAnimator;
    public GameObject treasureEffect;
    public GameObject getTreasureEffect;

    public GameObject flyJingyanEffect;
    public Transform flyTransform;
    public Transform flyEndTransform;

    /// <summary>
    /// Animators start disabled, so nothing plays until a Play call. The fly effect stays hidden
    /// until PlayExpFlyAnimation, while flyTransform's object is switched on.
    /// </summary>
    void Awake() {
        tutorialAnimator.enabled = false;
        NGUITools.SetActive(tutorialEffect, false);
        oneAnimator.enabled = false;
        NGUITools.SetActive(oneEffect, false);
        twoAnimator.enabled = false;
        NGUITools.SetActive(twoEffect, false);

        treasureAnimator.enabled = false;
        NGUITools.SetActive(treasureEffect, false);
        NGUITools.SetActive(getTreasureEffect, false);


        NGUITools.SetActive(flyTransform.gameObject, true);
        NGUITools.SetActive(flyJingyanEffect, false);
    }

    public void PlayTutorialAnimator(Action onAnimationEnd) {
        // The callback is set before the animator is enabled, so an end event from this run
        // reaches the new callback.
        tutorialReceiver.onAnimationEnd = onAnimationEnd;
        tutorialAnimator.enabled = true;
        NGUITools.SetActive(tutorialEffect, true);
    }

    public void PlayOneAnimator(Action onAnimationEnd) {
        oneReceiver.onAnimationEnd = onAnimationEnd;
        oneAnimator.enabled = true;
        NGUITools.SetActive(oneEffect, true);
    }

    public void PlayTwoAnimator(Action onAnimationEnd) {
        twoReceiver.onAnimationEnd = onAnimationEnd;
        twoAnimator.enabled = true;
        NGUITools.SetActive(twoEffect, true);
    }

    public void PlayTreasureAnimator(long treasureAmount, long treasureKeyAmount) {
        // The animator runs only when there is treasure, and the effect also needs keys. For
        // example, amount 3 with 0 keys plays the animation without the effect.
        treasureAnimator.enabled = treasureAmount > 0;
        NGUITools.SetActive(treasureEffect, treasureAmount > 0 && treasureKeyAmount > 0);
    }

    public void PlayHaveTreasureItem() {
        // Switching off and then on restarts the effect even if it is already showing.
        NGUITools.SetActive(getTreasureEffect, false);
        NGUITools.SetActive(getTreasureEffect, true);
    }

    public void PlayExpFlyAnimation(Transform flyStartTrans, Action onAnimationEnd) {
        // Both world positions are converted into flyTransform's local coordinates and used as the
        // tween endpoints.
        var from = flyTransform.InverseTransformPoint(flyStartTrans.position);
        var to = flyTransform.InverseTransformPoint(flyEndTransform.position);

        NGUITools.SetActive(flyJingyanEffect, false);
        NGUITools.SetActive(flyJingyanEffect, true);
        // Begin takes the current position as the start, so from is overwritten right after to
        // begin the 0.4 second flight at the given start point.
        var tp = TweenPosition.Begin(flyJingyanEffect, 0.4f, to);
        tp.from = from;

        // SetOnFinished replaces earlier finish handlers, so repeated flights don't stack
        // callbacks. The effect is hidden before the caller is told.
        tp.SetOnFinished(() => {
            NGUITools.SetActive(flyJingyanEffect, false);
            if(onAnimationEnd != null) {
                onAnimationEnd();
            }
        });
    }

    public void Dispose() {
        tutorialReceiver.onAnimationEnd = null;
        oneReceiver.onAnimationEnd = null;
        twoReceiver.onAnimationEnd = null;
    }

}
