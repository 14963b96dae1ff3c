/*
 * Sequences the result animation of a gold box spin. A lock object stays active until the grid
 * reward animation, an optional multiplier animation and a score count-up have all finished, or
 * until internalTime runs out. PlayAnimation must be called first to store the values and
 * subscribe to the two animation-end events, and Dispose removes those subscriptions.
 */
using UnityEngine;

public class GoldBoxResultAnimation : MonoBehaviour
{
	public GameObject lockObj;
	public AnimationEventReceiver gridRewardAniEvent;
	public GameObject scoreObj;
	public UILabel baseLabel;
	public UILabel ratioLabel;
	public AnimationEventReceiver rationAniEvent;
	public UILabelIncreaseOrDecreaseAnimation increaseAnimation;

	private long _score;
	private long _ratio;
	private long _startValue;
	/// <summary>
	/// Seconds counted down in Update. Once the value reaches zero, the lock is hidden on every
	/// frame.
	/// </summary>
	public float internalTime = 30f;

	public void PlayAnimation(long score, long ratio)
	{
		_score = score;
		_ratio = ratio;

		NGUITools.SetActive(lockObj, true);
		NGUITools.SetActive(scoreObj, false);

		gridRewardAniEvent.onAnimationEnd += OnGridRewardAnimationEnd;
		rationAniEvent.onAnimationEnd += OnRationAniEventEnd;
	}

	private void OnGridRewardAnimationEnd()
	{
		NGUITools.SetActive(scoreObj, true);
		NGUITools.SetActive(ratioLabel.gameObject, _ratio > 1);

		if (_ratio > 1)
		{
			// Integer division gives the score before the multiplier. For example, a score of 1000
			// with ratio 3 starts the count-up at 333.
			_startValue = _score / _ratio;
			baseLabel.text = Utils.XLAT("event_gold_chest_current_score", 0, _startValue);
			ratioLabel.text = string.Format("X{0}", _ratio);
		}
		else
		{
			// Without a multiplier there is no count-up, so the lock is released at once.
			NGUITools.SetActive(lockObj, false);
		}
	}

	private void OnRationAniEventEnd()
	{
		increaseAnimation.Play(_startValue, _score, () =>
			{
				NGUITools.SetActive(lockObj, false);
			});
	}

	void Update()
	{
		internalTime -= Time.deltaTime;
		if (internalTime <= 0f)
		{
			NGUITools.SetActive(lockObj, false);
		}
	}

	public void Dispose()
	{
		gridRewardAniEvent.onAnimationEnd -= OnGridRewardAnimationEnd;
		rationAniEvent.onAnimationEnd -= OnRationAniEventEnd;
	}
}
