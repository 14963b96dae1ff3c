/*
 * Counts a label from a start value towards an end value over successive frames. Play either
 * writes the end value and calls back at once, or stores the range and starts counting. Update
 * then advances the value each frame and formats it with formatStr, either directly or as a
 * localization key. It finishes by writing the exact end value and calling back.
 */
using System;
using UnityEngine;

public class UILabelIncreaseOrDecreaseAnimation : MonoBehaviour
{
    public UILabel label;
    public bool formatIsKey = false;

    public float time = 1.5f;
    public float precision = 0.05f;
    public string formatStr = "{0}";

    private bool _start;
    private Action _onAnimationEnd;
    private double _startValue;
    private double _endValue;
    private bool _increase = true;
    /// <summary>
    /// Remaining seconds of the count, set from time in Play and reduced by each frame's deltaTime.
    /// </summary>
    private float _startTime;

    public void Play(double startValue, double endValue, Action onAnimationEnd = null)
    {
        if (null == label)
        {
            label = GetComponent<UILabel>();
        }

        // Without a label, Play returns without touching anything, so the callback never runs.
        if (null == label)
        {
            return;
        }

        // Shows the end value and invokes the callback at once when there is nothing to count.
        if (Math.Abs(startValue - endValue) <= precision)
        {
            _start = false;
            if (formatIsKey)
            {
                label.text = Utils.XLAT(formatStr, 0, endValue);
            }
            else
            {
                label.text = string.Format(formatStr, endValue);
            }

            if (onAnimationEnd != null)
            {
                onAnimationEnd();
            }
            return;
        }

        _increase = endValue > startValue;
        _onAnimationEnd = onAnimationEnd;
        _startValue = startValue;
        _endValue = endValue;
        
        _start = true;
        _startTime = time;
    }

    void Update()
    {
        if (_start)
        {
            // The step is the remaining distance scaled by deltaTime over 1.5, so counting slows
            // as the end nears. Rounding up when increasing and down when decreasing keeps a whole
            // value moving by at least one unit each frame. For example, counting 0 to 100 at
            // deltaTime 0.015 first steps by 1 to 1, then by 0.99 to ceil(1.99) = 2.
            var value = (_endValue - _startValue) / (1.5 / Time.deltaTime);
            _startValue = _increase ? Mathf.CeilToInt((float)(_startValue + value)) : Mathf.FloorToInt((float)(_startValue + value));

            if (_increase)
            {
                if (_startValue > _endValue)
                {
                    _startValue = _endValue;
                }
            }
            else
            {
                if (_startValue < _endValue)
                {
                    _startValue = _endValue;
                }
            }

            if (formatIsKey)
            {
                label.text = Utils.XLAT(formatStr, 0, _startValue);
            }
            else
            {
                label.text = string.Format(formatStr, _startValue);
            }

            _startTime -= Time.deltaTime;
            // Ends when the time runs out or the value comes within precision of the end,
            // whichever happens first.
            if (_startTime <= 0 || Math.Abs(_startValue - _endValue) <= precision)
            {
                if (formatIsKey)
                {
                    label.text = Utils.XLAT(formatStr, 0, _endValue);
                }
                else
                {
                    label.text = string.Format(formatStr, _endValue);
                }

                if (_onAnimationEnd != null)
                {
                    _onAnimationEnd();
                }

                _start = false;
            }
        }
    }
}
