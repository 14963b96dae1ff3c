/*
 * Plays the gold box dial and reward effects. Awake hides every effect and animator, and OnHide
 * calls it again to reset. PlayRotation spins the dial several turns to land on a slot. The spin
 * ends either when the tween finishes or when the lock object is clicked, which defers the end to
 * LateUpdate. Ending the spin snaps to the slot angle and invokes the caller's callback.
 * PlayOneAnimation shows a single reward and its score, and when scoreAnimator1 raises its end
 * event, a coroutine swaps in the score effect. The private _animationType records which sequence
 * is running, so a skip click only ends a live spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldBoxAnimation : MonoBehaviour
{
    public GameObject lockObj;
    public TweenRotation tweenRotation;
    /// <summary>
    /// Indexed by the same slot index as itemEffectList, so both lists need an entry for every slot
    /// PlayRotation can receive.
    /// </summary>
    public List<float> angle;        // angle list of each box
    public GameObject rotateEffect1;
    public GameObject rotateEffect2;
    public Transform rotateEffect3 = null;
    public Animator scoreAnimator;
    public ItemStaticInfoRoundComponent itemRound;
    public Animator itemAnimator;
    public Animator scoreAnimator1;
    public AnimationEventReceiver scoreAnimator1Event;
    public UILabelIncreaseOrDecreaseAnimation increaseAnimation;
    public UILabel scoreBaseLabel;
    public UILabel ratioLabel;
    public Animator tenScoreAnimator;
    public List<GameObject> itemEffectList;
    public GameObject iconEffect;

    private AnimationType _animationType = AnimationType.None;

    private int _index;
    private Action _onRotationAnimationEnd;

    /// <summary>
    /// Seconds the tween takes to cover all rotateCicle turns.
    /// </summary>
    public float rotationDuration = 2;      // Time in seconds
    public int rotateCicle = 5;

    private bool _lateUpdate;

    private IEnumerator _playOneScoreEffect;

    /// <summary>
    /// Also called by OnHide, so it doubles as the reset to the idle, all-hidden state.
    /// </summary>
    private void Awake()
    {
        NGUITools.SetActive(this.lockObj, false);
        tweenRotation.enabled = false;
        NGUITools.SetActive(this.rotateEffect1, false);
        NGUITools.SetActive(this.rotateEffect2, false);
        NGUITools.SetActive(this.rotateEffect3.gameObject, false);
        scoreAnimator.enabled = false;
        NGUITools.SetActive(this.scoreAnimator.gameObject, false);
        itemAnimator.enabled = false;
        NGUITools.SetActive(this.itemAnimator.gameObject, false);
        scoreAnimator1.enabled = false;
        NGUITools.SetActive(this.scoreAnimator1.gameObject, false);
        tenScoreAnimator.enabled = false;
        NGUITools.SetActive(this.tenScoreAnimator.gameObject, false);

        for (int i = 0, max = this.itemEffectList.Count; i < max; ++i)
        {
            NGUITools.SetActive(this.itemEffectList[i], false);
        }
        NGUITools.SetActive(iconEffect, false);
    }

    /// <summary>
    /// Plays the rotation.
    /// </summary>
    /// <param name="index">Index.</param>
    public void PlayRotation(int index, Action onRotationAnimationEnd)
    {
        if (null != this.tweenRotation)
        {
            _index = index;
            _onRotationAnimationEnd = onRotationAnimationEnd;
            // Starts from the current z angle, so a new spin continues from wherever the dial last
            // stopped.
            this.tweenRotation.from = new Vector3(0, 0, this.tweenRotation.transform.localEulerAngles.z);
            // Negative z spins the dial one way for rotateCicle full turns, minus the slot angle.
            // With 5 turns and angle 30, the target is -(1800 - 30) = -1770, which matches the 30
            // degrees snapped to at the end.
            this.tweenRotation.to = new Vector3(0, 0, -(this.rotateCicle * 360 - this.angle[index]));
            this.tweenRotation.duration = this.rotationDuration;
            // Clearing first keeps exactly one end handler, however many spins have played.
            this.tweenRotation.onFinished.Clear();
            this.tweenRotation.onFinished.Add(new EventDelegate(OnRotationAnimationEnd));
            this.tweenRotation.ResetToBeginning();
            this.tweenRotation.Play();

            NGUITools.SetActive(this.rotateEffect1, true);
            NGUITools.SetActive(this.rotateEffect2, true);
            NGUITools.SetActive(this.rotateEffect3.gameObject, false);
            // Moves the highlight effect under the chosen slot's parent at its origin; it stays
            // hidden until the spin ends.
            this.rotateEffect3.transform.parent = this.itemEffectList[_index].transform.parent;
            this.rotateEffect3.transform.localPosition = Vector3.zero;

            AudioManager.Instance.PlaySound("golden_chest_spin", true);

            // The lock object is visible only while spinning; clicking it skips the spin through
            // OnClicklockObj.
            NGUITools.SetActive(this.lockObj, true);

            this._animationType = AnimationType.Roation;
        }
    }

    public void OnClicklockObj()
    {
        // Stopping the tween keeps onFinished from firing, so the deferred end in LateUpdate is
        // the only end that runs.
        this.tweenRotation.enabled = false;
        _lateUpdate = true;
    }

    private void LateUpdate()
    {
        if (_lateUpdate)
        {
            // Only a running spin is ended; a click at any other time just clears the flag.
            switch (_animationType)
            {
                case AnimationType.Roation:
                    OnRotationAnimationEnd();
                    break;
                default:
                    break;
            }
            _lateUpdate = false;
        }
    }

    private void OnRotationAnimationEnd()
    {
        NGUITools.SetActive(this.lockObj, false);
        AudioManager.Instance.StopSound("golden_chest_spin");
        // Snaps to the exact slot angle, whether the tween finished or was cut short.
        this.tweenRotation.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle[_index]));
        NGUITools.SetActive(this.rotateEffect1, false);
        NGUITools.SetActive(this.rotateEffect2, false);
        NGUITools.SetActive(this.rotateEffect3.gameObject, true);
        _onRotationAnimationEnd?.Invoke();
        // Resetting to None keeps a later lock click from ending the same spin a second time.
        _animationType = AnimationType.None;
    }

    public void PlayOneAnimation(DB.GoldBoxData.Record oneRecord, long score, long ratio)
    {
        _animationType = AnimationType.One;

        NGUITools.SetActive(this.itemRound.gameObject, true);
        this.itemRound.SetRoundData(oneRecord.id, oneRecord.num);
        // Turning the Animator off and on, then Rebind, restarts its animation from the first
        // frame even if it was already playing.
        this.itemAnimator.enabled = false;
        this.itemAnimator.enabled = true;
        this.itemAnimator.Rebind();

        // Reassigned on each call, so only the latest handler starts the score coroutine; the
        // coroutine is kept so OnHide and Dispose can stop it.
        scoreAnimator1Event.onAnimationEnd = () =>
        {
            _playOneScoreEffect = PlayOneScoreEffect();
            StartCoroutine(_playOneScoreEffect);
        };
        NGUITools.SetActive(this.scoreAnimator1.gameObject, true);
        this.scoreBaseLabel.text = score.ToString();
        this.ratioLabel.text = $"X{ratio}";
        // The multiplier label appears only for ratios above 1, e.g. 3 shows "X3" and 1 shows
        // nothing.
        NGUITools.SetActive(this.ratioLabel.gameObject, ratio > 1);
        this.scoreAnimator1.enabled = false;
        this.scoreAnimator1.enabled = true;
        this.scoreAnimator1.Rebind();
    }

    private IEnumerator PlayOneScoreEffect()
    {
        // Waits for the end of the frame before swapping displays, then hides the base score shown
        // by scoreAnimator1.
        yield return new WaitForEndOfFrame();
        NGUITools.SetActive(this.scoreAnimator.gameObject, false);
        NGUITools.SetActive(this.scoreAnimator.gameObject, true);
        this.scoreAnimator.enabled = false;
        this.scoreAnimator.enabled = true;
        this.scoreAnimator.Rebind();

        NGUITools.SetActive(this.scoreAnimator1.gameObject, false);
    }

    public void PlayItemEffect()
    {
        // Each effect is switched off and back on so it is re-enabled even when already active.
        for (int i = 0, max = this.itemEffectList.Count; i < max; ++i)
        {
            NGUITools.SetActive(this.itemEffectList[i], false);
            NGUITools.SetActive(this.itemEffectList[i], true);
        }
        NGUITools.SetActive(iconEffect, false);
        NGUITools.SetActive(iconEffect, true);
    }

    public void PlayTenAnimation()
    {
        NGUITools.SetActive(this.tenScoreAnimator.gameObject, false);
        NGUITools.SetActive(this.tenScoreAnimator.gameObject, true);
        this.tenScoreAnimator.enabled = false;
        this.tenScoreAnimator.enabled = true;
        this.tenScoreAnimator.Rebind();
    }

    public void OnHide()
    {
        Awake();
        if (_playOneScoreEffect != null)
        {
            StopCoroutine(_playOneScoreEffect);
        }
    }

    /// <summary>
    /// Drops the animation-end handler and stops the pending score coroutine.
    /// </summary>
    public void Dispose()
    {
        scoreAnimator1Event.onAnimationEnd = null;
        if (_playOneScoreEffect != null)
        {
            StopCoroutine(_playOneScoreEffect);
        }
    }

    private enum AnimationType
    {
        None,
        Roation,
        One,
    }
}
