// Stand-in for NGUI's UIProgressBar: a value 0..1 shown by the foreground widget's width;
// onChange runs with UIProgressBar.current set when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished ();

	static public UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected float mValue = 1f;

	int mFullWidth = -1;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; ForceUpdate(); } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// <summary>
	/// Shows the value on the foreground: its width is that part of its full width.
	/// </summary>
	void ForceUpdate ()
	{
		if (mFG == null) return;
		if (mFullWidth < 0) mFullWidth = mFG.width;
		mFG.width = Mathf.RoundToInt(mFullWidth * value);
	}
}
