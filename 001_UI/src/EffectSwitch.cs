/*
 * Shows or hides its GameObject from a static global flag and a per-instance State. Every instance
 * joins a static list in Awake and leaves it in OnDestroy, so SetEnabled can re-evaluate all of
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectSwitch : MonoBehaviour
{
	public enum State
	{
		Auto,
		ForceClose,
		ForceOpen,
	}

	static bool _enabled = true;
	State _state;

	static List<EffectSwitch> _allEffectSwitch = new List<EffectSwitch>();

	void Awake()
	{
		_allEffectSwitch.Add( this );
		UpdateState();
	}

	void OnDestroy()
	{
		_allEffectSwitch.Remove( this );
	}

	public bool Enabled
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive( value ); }
	}

	public void SetState( State state )
	{
		_state = state;
		UpdateState();
	}

	void UpdateState()
	{
		bool enable = false;

		// Only Auto follows the global flag; the forced states ignore it.
		switch ( _state )
		{
		case State.Auto:
			enable = _enabled;
			break;
		case State.ForceClose:
			enable = false;
			break;
		case State.ForceOpen:
			enable = true;
			break;
		}

		gameObject.SetActive( enable );
	}

	public static bool IsEnabled()
	{
		return _enabled;
	}

	public static void SetEnabled( bool enabled )
	{
		_enabled = enabled;
		UpdateAll();
	}

	public static void SetState( GameObject rootGameObject, State state )
	{
		if ( rootGameObject )
		{
			// Passing true includes inactive children, which matters because this component may
			// have deactivated its own object.
			EffectSwitch[] effectSwitches = rootGameObject.GetComponentsInChildren<EffectSwitch>( true );
			foreach ( EffectSwitch effectSwitch in effectSwitches )
				effectSwitch.SetState( state );
		}
	}

	static void UpdateAll()
	{
		foreach ( EffectSwitch effectSwitch in _allEffectSwitch )
		{
			// Unity's bool check skips destroyed objects.
			if ( effectSwitch )
				effectSwitch.UpdateState();
		}
	}
}
