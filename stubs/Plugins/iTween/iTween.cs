// Stand-in for the iTween plug-in: ValueTo / MoveTo / ScaleTo tweens described by a Hashtable of
// arguments (time, delay, easetype, looptype, onupdate, oncomplete...), run each frame by a
// component on the target; callbacks are sent by name (SendMessage) as iTween does.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInCubic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind { Value, Move, Scale }

	Kind mKind;
	Hashtable mArgs;
	float mTime;
	float mDelay;
	float mElapsed;
	/// <summary>
	/// With no easetype argument a tween runs linear in this stub, unlike iTween, whose default
	/// easing is easeOutExpo; an easetype name this enum lacks also leaves it linear.
	/// </summary>
	EaseType mEase = EaseType.linear;
	LoopType mLoop = LoopType.none;
	bool mIsLocal;
	bool mForward = true;
	float mFromValue, mToValue;
	Vector3 mFromVector, mToVector;
	bool mStarted;

	/// <summary>
	/// An odd trailing argument is dropped here, whereas iTween's Hash logs an error and returns
	/// null.
	/// </summary>
	static public Hashtable Hash (params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	static public void ValueTo (GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	static public void MoveTo (GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	static public void ScaleTo (GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	/// <summary>
	/// Stops every tween running on the object.
	/// </summary>
	static public void Stop (GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch (GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mKind = kind;
		tween.mArgs = args;
		tween.mTime = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.mIsLocal = args.Contains("islocal") && (bool)args["islocal"];
		if (args.Contains("easetype"))
		{
			object ease = args["easetype"];
			if (ease is EaseType) tween.mEase = (EaseType)ease;
			else System.Enum.TryParse(ease.ToString(), true, out tween.mEase);
		}
		if (args.Contains("looptype"))
		{
			object loop = args["looptype"];
			if (loop is LoopType) tween.mLoop = (LoopType)loop;
			else System.Enum.TryParse(loop.ToString(), true, out tween.mLoop);
		}
	}

	void Begin ()
	{
		mStarted = true;
		Transform t = transform;
		if (mKind == Kind.Value)
		{
			mFromValue = System.Convert.ToSingle(mArgs["from"]);
			mToValue = System.Convert.ToSingle(mArgs["to"]);
		}
		else if (mKind == Kind.Move)
		{
			mFromVector = mIsLocal ? t.localPosition : t.position;
			mToVector = (Vector3)mArgs["position"];
		}
		else
		{
			mFromVector = t.localScale;
			mToVector = (Vector3)mArgs["scale"];
		}
	}

	float Ease (float v)
	{
		if (mEase == EaseType.easeInCubic) return v * v * v;
		return v;
	}

	void Apply (float factor)
	{
		float e = Ease(factor);
		Transform t = transform;
		if (mKind == Kind.Value)
		{
			float value = mFromValue + (mToValue - mFromValue) * e;
			if (mArgs.Contains("onupdate"))
			{
				GameObject receiver = mArgs.Contains("onupdatetarget") ? (GameObject)mArgs["onupdatetarget"] : gameObject;
				if (receiver != null) receiver.SendMessage((string)mArgs["onupdate"], value, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (mKind == Kind.Move)
		{
			Vector3 pos = Vector3.Lerp(mFromVector, mToVector, e);
			if (mIsLocal) t.localPosition = pos; else t.position = pos;
		}
		else t.localScale = Vector3.Lerp(mFromVector, mToVector, e);
	}

	void Update ()
	{
		if (mDelay > 0f) { mDelay -= Time.deltaTime; return; }
		if (!mStarted) Begin();
		mElapsed += Time.deltaTime;
		float factor = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(mForward ? factor : 1f - factor);
		if (factor < 1f) return;
		if (mLoop == LoopType.loop) { mElapsed = 0f; return; }
		if (mLoop == LoopType.pingPong) { mElapsed = 0f; mForward = !mForward; return; }
		enabled = false;
		Destroy(this);
		if (mArgs.Contains("oncomplete"))
		{
			GameObject receiver = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
			if (receiver != null) receiver.SendMessage((string)mArgs["oncomplete"], mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
