/*
 * Pulses a UIWidget's alpha between two values. After an optional wait it fades from startAlpha to
 * endAlpha over time seconds, then straight back, then waits again, repeating until EndFade stops
 * it. Update advances the fade each frame, and Reset flips the direction when a leg completes.
 */
using UnityEngine;

public class UIAlphaFade : MonoBehaviour
{
    public UIWidget widget = null;
    public float time = 0f;
    public float startAlpha = 0f;
    public float endAlpha = 0f;
    public float waitTime = 0f;


    /// <summary>
    /// Set only by StartFade when a widget was found, so Update can use widget without a null
    /// check.
    /// </summary>
    bool _start = false;
    float _waitTime = 0f;
    float _lerpT = 0f;
    bool _startToEnd = true;

    public void StartFade(float time, float startAlpha = 0f, float endAlpha = 1f, float waitTime = 0f)
    {
        if(null == widget)
            widget = GetComponent<UIWidget>();

        if (null != widget)
        {
            widget.alpha = startAlpha;
            this.startAlpha = startAlpha;
            this.endAlpha = endAlpha;
            this.time = time;
            this.waitTime = waitTime;

            // Equal start and end values would give no visible change, so the loop is not started.
            if (startAlpha != endAlpha)
            {
                _waitTime = waitTime;
                _start = true;
            }
        }
    }

    public void EndFade(float endFadeAlpha = 1f)
    {
        _start = false;
        if (null == widget)
            widget = GetComponent<UIWidget>();

        if (null != widget)
        {
            widget.alpha = endFadeAlpha;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_start)
        {
            // The wait counts down only before a start-to-end leg; it is re-armed when the
            // end-to-start leg finishes.
            if (_waitTime > 0f)
            {
                _waitTime -= Time.deltaTime;
                return;
            }
            if (_lerpT < time)
            {
                // _lerpT can overshoot time by one frame, but Mathf.Lerp clamps its t to 0..1, so
                // alpha never passes the target. Example: time 1, start 0, end 1 and wait 2 hold
                // at 0 for 2 s, rise over 1 s, fall over 1 s, then wait again.
                _lerpT += Time.deltaTime;
            }
            if (_startToEnd)
            {
                widget.alpha = Mathf.Lerp(startAlpha, endAlpha, _lerpT / time);
                Reset();
            }
            else
            {
                widget.alpha = Mathf.Lerp(endAlpha, startAlpha, _lerpT / time);
                Reset();
            }
        }
    }

    void Reset()
    {
        if (startAlpha < endAlpha)
        {
            if (_startToEnd)
            {
                if (_lerpT >= time)
                {
                    // The forward leg flips straight into the backward leg without waiting.
                    _startToEnd = false;
                    _lerpT = 0f;
                }
            }
            else
            {
                if (_lerpT >= time)
                {
                    _startToEnd = true;
                    _lerpT = 0f;

                    _waitTime = waitTime;
                }
            }
        }
        else
        {
            if (_startToEnd)
            {
                if (_lerpT >= time)
                {
                    _startToEnd = false;
                    _lerpT = 0f;
                }
            }
            else
            {
                if (_lerpT >= time)
                {
                    _startToEnd = true;
                    _lerpT = 0f;

                    _waitTime = waitTime;
                }
            }
        }
    }
}
