/*
 * Defines toast dialogs driven through the ToastDialog sequence: Init, then SeedData with an
 * argument object, then Play or FastPlay, with callers watching isplaying and played. LevelUpToast
 * shows a string with a level-up effect for two seconds. StandardToast slides down from above the
 * top edge of the UI root, holds, and slides back. It takes a ToastArgs with localized title and
 * content keys and an optional action button. Its Interrupted override cuts a running show short
 * to the fast hold time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InfinityCode.HexMapGenerator;
using I2.Loc;


/// <summary>
/// A toast on screen: Init resets it, SeedData fills it, Play shows it (FastPlay for a shorter
/// time) and Interrupted cuts it short; isplaying is true while it shows, played once it is done.
/// </summary>
public class ToastDialog : MonoBehaviour
{
	public bool isplaying;
	public bool played;

	public virtual void Init()
	{
		isplaying = false;
		played = false;
	}

	public virtual void SeedData(object args)
	{
	}

	public virtual void Play()
	{
	}

	/// <summary>
	/// Subclasses without a shorter variant fall back to the normal Play.
	/// </summary>
	public virtual void FastPlay()
	{
		Play();
	}

	public virtual void Interrupted()
	{
	}
}

public class LevelUpPara
{
	public string titleId;
}

public class LevelUpToast : ToastDialog
{
	private const string vfxPath = "Prefab/VFX/exp01";
	public UILabel content;

	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

	public override void SeedData (object args)
	{
		// Expects a string; any other argument leaves the label text null.
		content.text = args as string;
	}

	public override void Play ()
	{
		isplaying = true;
		StartCoroutine(Animation());
	}

	IEnumerator Animation()
	{
		var fxHandle = VfxManager.Instance.CreateAndPlay(vfxPath, transform);
		// Looks up a RenderQueueModifier among the children and aims it at the content label with
		// the BACK render type.
		var modifier = GetComponentInChildren<RenderQueueModifier>();
		modifier.m_target = content;
		modifier.m_type = RenderQueueModifier.RenderType.BACK;
		
		yield return new WaitForSeconds(2.0f);
		
		VfxManager.Instance.Delete(fxHandle);
		isplaying = false;
		played = true;
	}
}


/// <summary>
/// Carries the ToastData title and content keys, optional substitution values for the content and
/// an optional handler. A non-null handler makes StandardToast show its action button.
/// </summary>
public class ToastArgs
{
	public ToastData data;
	public Dictionary<string,string> para;
	public System.Action actionHandler;

	public ToastArgs(ToastData data, Dictionary<string,string> para)
	{
		this.data = data;
		this.para = para;
	}
}

/// <summary>
/// Standard toast. 显示一些游戏通知等。
/// </summary>
public class StandardToast : ToastDialog
{
	public UITexture icon;
	public UILabel title;
	public UILabel content;
	public UISprite bg;
	public UIButton actionButton;
    
	private float height;
	public float   movetime = 0.5f;
	public float   showtime = 3.0f;
	public float   fastshowtime = 1.0f;
	private Vector3 initPos;
	private Vector3 tarPos;
	private float   begintime;
	private EventDelegate _delegate;
	private System.Action _actionHandler;
	/// <summary>
	/// Content position saved before SeedData shifts single-line text down. Init restores it so the
	/// shift does not build up when the toast is reused; zero means nothing was saved.
	/// </summary>
	private Vector3 oldPos = Vector3.zero;
    
	public void OnButtonPress()
	{
		if (_actionHandler != null)
			_actionHandler.Invoke();
	}
    
	public override void Init ()
	{
		base.Init();
        
		height = bg.height;
        
		UIRoot root = UI.UIManager.inst.uiRoot;
		// Half the root's manual height, using integer division, is the top edge in local units.
		// The toast starts one background height above it and rests 35 units above it. Example:
		// manualHeight 1536 and a background height of 120 give a start y of 888 and a rest y of
		// 803.
		float width = root.manualHeight / 2;
        
		initPos = new Vector3(0.0f, width + height, 0.0f);
        
		tarPos = new Vector3(0.0f,   width + 35      , 0.0f);
        
        
		transform.localPosition = initPos;

		if (oldPos != Vector3.zero)
		{
			content.transform.localPosition = oldPos;
		}

	}

	public override void SeedData (object args)
	{
		var toastArgs = args as ToastArgs;
		
		title.text = ScriptLocalization.Get(toastArgs.data.title, true);
		// Without para the content key is localized directly; with para the same key is localized
		// with those values substituted.
		string str = ScriptLocalization.Get(toastArgs.data.content, false);
		if(toastArgs.para != null)
		{
			str = ScriptLocalization.GetWithPara(toastArgs.data.content, toastArgs.para, true);
		}
		
		_actionHandler = toastArgs.actionHandler;
		if(actionButton != null)
		{
			Utils.SetActive(actionButton.gameObject, _actionHandler != null);
			// The click delegate is created and added once per instance, so repeated SeedData
			// calls do not stack handlers.
			if(_delegate == null)
			{
				_delegate = new EventDelegate(OnButtonPress);
				if(actionButton.onClick != null)
				{
					actionButton.onClick.Add(_delegate);
				}
			}
		}
		
		
		content.text = str;

		// Content no taller than its font size is moved down by half the font size. For example,
		// fontSize 24 moves it 12 units.
		if (content.height <= content.fontSize)
		{
			oldPos = content.transform.localPosition;
			content.transform.localPosition = new Vector3(content.transform.localPosition.x,content.transform.localPosition.y - content.fontSize / 2, content.transform.localPosition.z);
		}
	}

	public override void Play ()
	{
		isplaying = true;
		StartCoroutine(Animation(showtime));
	}

	public override void FastPlay ()
	{
		isplaying = true ;
		StartCoroutine(Animation(fastshowtime));
	}

	/// <summary>
	/// Cuts the show short only when more than fastshowtime remains before the slide-out would
	/// start. With the defaults of 0.5, 3 and 1, an interrupt before 2.5 s restarts with a 1 s
	/// hold; a later one lets the normal animation finish.
	/// </summary>
	public override void Interrupted()
	{
		float playtime = Time.unscaledTime - begintime;
		if (playtime < showtime + movetime - fastshowtime)
		{
			StopAllCoroutines();
			StartCoroutine(InterruptedAnimation(fastshowtime));
		}
	}

	/// <summary>
	/// Runs on unscaled time throughout, so a changed time scale does not slow the toast. begintime
	/// is recorded here for Interrupted, and the lerp factor reduces to t divided by movetime.
	/// </summary>
	IEnumerator Animation(float time)
	{
		begintime = Time.unscaledTime;
		for (float t = 0.0f; t < movetime; t += Time.unscaledDeltaTime)
		{
			transform.localPosition = Vector3.Lerp(initPos, tarPos, Mathf.Clamp01(1.0f - (movetime - t) / movetime));
			yield return 0;
		}
		transform.localPosition = tarPos;
        
		// Waits in unscaled time, like the slide steps.
		for (float t = 0.0f; t < time; t += Time.unscaledDeltaTime)
			yield return 0;
        
		for (float t = 0.0f; t < movetime; t += Time.unscaledDeltaTime)
		{
			transform.localPosition = Vector3.Lerp(tarPos, initPos, Mathf.Clamp01(1.0f - (movetime - t) / movetime));
			yield return 0;
		}
        
		transform. localPosition = initPos;
        
		isplaying = false;
		played = true;
	}
    
	/// <summary>
	/// If the slide-in was still running, finishes its remaining part from the current position,
	/// then holds for the given time and slides out as usual.
	/// </summary>
	IEnumerator InterruptedAnimation(float time)
	{
		float playtime = Time.unscaledTime - begintime;
		if (playtime < movetime)
		{
			float tempmovetime = movetime - playtime;
			Vector3 tempinitpos = transform.localPosition;
			for (float t = 0.0f; t < tempmovetime; t += Time.unscaledDeltaTime)
			{
				transform.localPosition = Vector3.Lerp(tempinitpos, tarPos, Mathf.Clamp01(1.0f - (tempmovetime - t) / tempmovetime));
				yield return 0;
			}
			transform.localPosition = tarPos;
		}
		
		for (float t = 0.0f; t < time; t += Time.unscaledDeltaTime)
			yield return 0;

		for (float t = 0.0f; t < movetime; t += Time.unscaledDeltaTime)
		{
			transform.localPosition = Vector3.Lerp(tarPos, initPos, Mathf.Clamp01(1.0f - (movetime - t) / movetime));
			yield return 0;
		}
		
		transform. localPosition = initPos;
		
		isplaying = false;
		played = true;
	}
}
