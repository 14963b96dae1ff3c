// Stand-in for NGUI's UITweener: the base of the tweens. Each frame moves its factor by
// delta / duration (after delay), looping or ping-ponging by style, and hands it to
// the tween's OnUpdate; a finished Once tween switches off and runs onFinished (UITweener.current
// set). SetOnLoop callbacks run each time a Loop or PingPong tween wraps round.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	static public UITweener current;

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public List<EventDelegate> onLoop = new List<EventDelegate>();

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	public float amountPerDelta
	{
		get
		{
			if (duration == 0f) return 1000f;
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start () { Update(); }

	void Update ()
	{
		// UI tweens run on real time, unaffected by the game's time scale.
		float delta = Time.unscaledDeltaTime;
		float time = Time.unscaledTime;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += (duration == 0f) ? 1f : amountPerDelta * delta;
		bool wrapped = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) { mFactor -= Mathf.Floor(mFactor); wrapped = true; }
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
				wrapped = true;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
				wrapped = true;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				EventDelegate.Execute(onFinished);
				current = before;
			}
		}
		else
		{
			Sample(mFactor, false);
			if (wrapped) EventDelegate.Execute(onLoop);
		}
	}

	public void SetOnFinished (EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void SetOnFinished (EventDelegate del) { onFinished.Clear(); EventDelegate.Add(onFinished, del); }
	public void AddOnFinished (EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished (EventDelegate del) { EventDelegate.Add(onFinished, del); }

	/// <summary>
	/// Sets the single callback run each time the tween wraps round (Loop, PingPong).
	/// </summary>
	public void SetOnLoop (EventDelegate.Callback del) { EventDelegate.Set(onLoop, del); }

	/// <summary>
	/// Applies the tween at the given factor (0 start, 1 end).
	/// </summary>
	public void Sample (float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	public void Play (bool forward = true)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled) { enabled = true; mStarted = false; }
	}

	public void PlayForward () { Play(true); }

	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = (amountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	/// <summary>
	/// Starts a tween of type T on the object (added if missing) from its start, forwards, once.
	/// </summary>
	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.delay = 0f;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}
}
