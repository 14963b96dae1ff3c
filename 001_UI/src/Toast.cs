/*
 * Shows a one-line toast with an optional button. Show fills the labels and starts AnimateIn,
 * which widens and fades in the background, fades in the text, waits, fades out, then hides the
 * toast and calls onClose. Hide and the button path stop that coroutine early and also call
 * onClose. Setting Enabled to false hides any current toast and ignores later Show calls.
 */
using UnityEngine;
using System;
using System.Collections;

public class Toast : MonoBehaviour {

	public UISprite background;
	public UILabel label;
	public UILabel buttonLabel;

	public int _backgroundWidth = 2730;

	Action _onClose;
	Action _onButtonPressed;
	IEnumerator _CR;

	bool _enabled = true;
	public bool Enabled { get { return _enabled; } set{ _enabled = value; if(!_enabled) Hide(); } }

	public void Show(string toastText, Action onClose = null, float secondsToShow = 4f, bool onlyOne = true)
	{
		Show(toastText, onClose, string.Empty, null, secondsToShow, onlyOne);
	}

	public void Show(string toastText, Action onClose, string buttonText, Action onButtonPressed, float secondsToShow = 4f, bool onlyOne = true)
	{
		if(!_enabled)
			return;
		// With onlyOne set, a toast already on screen turns this call into a no-op rather than
		// replacing it.
		if(onlyOne && background.gameObject.activeSelf)
			return;

		_onClose = onClose;
		_onButtonPressed = onButtonPressed;
		label.text = toastText;
		buttonLabel.text = buttonText;
		label.alpha = 0f;
		gameObject.SetActive(true);
		// Stops any running animation so the new text restarts from the opening step.
		if (_CR != null)
			StopCoroutine(_CR);
		_CR = null;
		StartCoroutine(_CR = AnimateIn(secondsToShow));
	}

	public void Hide()
	{
		background.gameObject.SetActive(false);
		gameObject.SetActive(false);
		if(_CR != null)
			StopCoroutine(_CR);
		_CR = null;
		if(_onClose != null)
			_onClose();
	}

	public void OnButtonPressed()
	{
		if(_onButtonPressed != null)
			_onButtonPressed();
		Hide();
	}

	IEnumerator AnimateIn(float secondsToShow)
	{
		background.gameObject.SetActive(true);

		// animate open
		{
			float t = 0f;
			while (t < 1f)
			{
				background.alpha = Mathf.Lerp(0f, 1f, t);
				background.width = (int)Mathf.Lerp(0f, _backgroundWidth, t);
				yield return null;
				// Each fade lasts about a third of a second, because t grows three times as fast
				// as elapsed time.
				t += Time.deltaTime * 3;
			}
		}
		background.alpha = 1f;
		background.width = _backgroundWidth;

		// then text
		{
			float t = 0f;
			while (t < 1f)
			{
				label.alpha = Mathf.Lerp(0f, 1f, t);
				yield return null;
				t += Time.deltaTime * 3;
			}
		}
		background.alpha = 1f;
		label.alpha = 1f;
		// wait
		yield return new WaitForSeconds(secondsToShow == 0 ? float.MaxValue : secondsToShow);

		// fade out
		{
			float t = 0f;
			while (t < 1f)
			{
				background.alpha = Mathf.Lerp(1f, 0f, t);
				yield return null;
				t += Time.deltaTime * 3;
			}
		}
		background.gameObject.SetActive(false);
		gameObject.SetActive(false);

		_CR = null;
		if(_onClose != null)
			_onClose();
	}

}
