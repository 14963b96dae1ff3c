/*
 * Keeps one long value inside a min–max range and mirrors it across a slider, a text input and
 * plus/minus buttons. Every input path assigns CurrentValue, which clamps the value, refreshes the
 * slider and input when needed, and then raises OnValueChanged. Start attaches all widget
 * handlers, and SetValueRange sets the bounds. Holding plus or minus waits a short delay and then
 * starts an iTween that keeps assigning the value through OnTweenValueUpdate, moving toward
 * MaxValue or toward zero. Releasing the button stops that tween.
 */
using UnityEngine;
using System.Collections;

public class MultiinputSlider : MonoBehaviour {

	#region Serialized fields

	[SerializeField]
	private UISlider _slider;
	[SerializeField]
	private UIEventTrigger _buttonPlus;
	[SerializeField]
	private UIEventTrigger _buttonMinus;
	[SerializeField]
	private UIInput _input;
	[SerializeField]
	private UILabel _labelMax;

	#endregion

	#region Public fields

	public System.Action<long> OnValueChanged;

	#endregion

	#region Private fields

	private long _maxValue;
	private long _minValue;
	private long _currentValue;
	private bool _sliderUnderDragging;

	#endregion

	#region Const

	private const float MIN_TIME_PER_UNIT = 0.3f;

	#endregion

	#region Properties

	public long MaxValue { get { return _maxValue; } }

	public long MinValue { get { return _minValue; } }

	public long CurrentValue
	{
		get { return _currentValue; }
		set
		{
			// With range 0..10, assigning 15 stores 10, and the widgets refresh because 15 differs
			// from the stored value even if 10 was already stored.
			var newValueClamp = ClampValue(value);
			if (_currentValue != newValueClamp || _currentValue != value)
			{
				_currentValue = newValueClamp;
				UpdateValues();
			}

			// Listeners are notified on every assignment, whether or not the value changed.
			NotifiValueChanged();
		}
	}

	#endregion

	#region Public methods

	public void SetValueRange(long minValue, long maxValue)
	{
		if (minValue > maxValue)
		{
			throw new System.Exception(string.Format("SetValueRange({0},{1}) maxValue should greater equal than minValue", minValue, maxValue));
		}

		_minValue = minValue;
		_maxValue = maxValue;
		// Re-clamps the existing value into the new range, which also refreshes the widgets and
		// notifies listeners.
		CurrentValue = ClampValue(_currentValue);
        if (_labelMax != null)
        {
            _labelMax.text = "/" + _maxValue.ToString();
        }
	}

    private long ValueRange
    {
        get
        {
            return MaxValue - MinValue;
        }
    }

	#endregion

	#region Private methods

	private void UpdateValues()
	{
        var valueFactor = 1.0f / ValueRange;
        // Maps the value to the slider's 0..1 position: with range 0..10, a value of 3 gives 3.01
        // * 0.1 = 0.301.
        var sliderValue = (float)(((CurrentValue - MinValue) + 0.01) * valueFactor);
		// While the slider itself is the source of the change, its position is left alone.
		if (!_sliderUnderDragging)
		{
			// The change handlers are detached during the write so OnSliderValueChanged does not
			// fire and assign the value again.
			var onChanges = _slider.onChange;
			_slider.onChange = null;
			_slider.value = sliderValue;
			_slider.onChange = onChanges;
		}
		// The same detaching applies to the input, so this write does not re-enter the input
		// handlers.
		var onInputChanges = _input.onChange;
		_input.onChange = null;
		_input.value = CurrentValue.ToString();
		_input.onChange = onInputChanges;
	}

	private void NotifiValueChanged()
	{
		if (OnValueChanged != null)
		{
			OnValueChanged(CurrentValue);
		}
	}

	private long ClampValue(long value)
	{
		if (value > _maxValue)
		{
			value = _maxValue;
		}

		if (value < _minValue)
		{
			value = _minValue;
		}

		return value;
	}

	#endregion
	
	#region Unity callbacks

	void Start () {
		_slider.onDragFinished += OnSliderDragFinished;
		_slider.onChange.Add(new EventDelegate(OnSliderValueChanged));
		_buttonPlus.onPress.Add(new EventDelegate(OnButtonPlusDown));
		_buttonPlus.onRelease.Add(new EventDelegate(OnButtonPlusUp));
		_buttonMinus.onPress.Add(new EventDelegate(OnButtonMinusDown));
		_buttonMinus.onRelease.Add(new EventDelegate(OnButtonMinusUp));
		_input.onSubmit.Add(new EventDelegate(OnInputChanged));
		_input.keyboardType = UIInput.KeyboardType.NumberPad;
	}

	private void OnInputChanged()
	{
		long res = 0;
		// Empty text counts as 0, which is then clamped into range. Unparseable text just restores
		// the displayed value.
		if (string.IsNullOrEmpty(_input.value) || long.TryParse(_input.value, out res))
		{
			CurrentValue = res;

		}
		else
		{
			UpdateValues();
		}
	}

	private void OnSliderDragFinished()
	{
		UpdateValues();
	}

	private void OnSliderValueChanged()
	{
		_sliderUnderDragging = true;
        var valueFactor = 1.0f / ValueRange;
        //Do not replace with value as float value may be not exact
        CurrentValue = MinValue + (long)((_slider.value + 0.5f * valueFactor) / valueFactor);
        _sliderUnderDragging = false;
    }

	/// <summary>
	/// iTween calls this by the name given in the "onupdate" argument, so the method name must
	/// match that string.
	/// </summary>
	private void OnTweenValueUpdate(double value)
	{
		CurrentValue = (long)value;
	}

	private void OnButtonPlusDown()
	{
		CurrentValue++;

		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("delay", MIN_TIME_PER_UNIT);//MIN_TIME_PER_UNIT = 0.3f
		tweenArgs.Add("from", (float)CurrentValue);
		tweenArgs.Add("to", (float)MaxValue);
		tweenArgs.Add("easetype", iTween.EaseType.easeInCubic);
		tweenArgs.Add("onupdate", "OnTweenValueUpdate");
		tweenArgs.Add("onupdatetarget", gameObject);
		tweenArgs.Add("looptype", iTween.LoopType.none);
		// The duration is the smaller of 5 s scaled by the slider travel left and 0.06 s per unit
		// left. For range 0..100 at 40, that is min(about 3.0, 3.6).
		tweenArgs.Add("time", Mathf.Min(5.0f * (1 - _slider.value), 0.06f * (MaxValue - CurrentValue)));

		iTween.ValueTo(gameObject, tweenArgs);
	}

	private void OnButtonPlusUp()
	{
		// Stops the hold tween along with any other iTween running on this game object.
		iTween.Stop(gameObject);
	}

	private void OnButtonMinusDown()
	{
		CurrentValue--;

		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("delay", MIN_TIME_PER_UNIT);
		tweenArgs.Add("from", (float)CurrentValue);
		tweenArgs.Add("to", 0f);
		tweenArgs.Add("easetype", iTween.EaseType.easeInCubic);
		tweenArgs.Add("onupdate", "OnTweenValueUpdate");
		tweenArgs.Add("onupdatetarget", gameObject);
		tweenArgs.Add("looptype", iTween.LoopType.none);
		tweenArgs.Add("time", Mathf.Min(5.0f * _slider.value, 0.06f * (CurrentValue - MinValue)));

		iTween.ValueTo(gameObject, tweenArgs);
	}

	private void OnButtonMinusUp()
	{
		iTween.Stop(gameObject);
	}

	#endregion
}
