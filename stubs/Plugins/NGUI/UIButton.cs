// Stand-in for NGUI's UIButton: on a click (OnClick from UICamera) an enabled button runs its onClick
// EventDelegates with UIButton.current set. Disabled when switched off or when its collider is off.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	static public UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[System.NonSerialized] bool mEnabled = true;

	public override bool isEnabled
	{
		get
		{
			if (!enabled || !mEnabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick ()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
