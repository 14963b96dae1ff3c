/*
 * Keeps a text input, a slider and optional +/- buttons in step for picking a multiple of a step
 * from 0 up to a cap. Input submits and button clicks only move the slider; OnSliderValueChange
 * turns the slider position into a snapped number, writes it to the input and reports it through
 * the callback set in SetData.
 */
using UnityEngine;
using System;

public class
UIStepInput :
    MonoBehaviour
{
	public UIInput input;
	public UISlider slider;
	public UIButton increaseBtn;
	public UIButton descreaseBtn;

	private int _step;
	private int _amount;

	private Action<long> _onValueChange;
	private bool _setInputLabel;

	public void
	SetData(
		long value, 
		int step,
		int amount,
		Action<long> onValueChange)
	{
		_step = step;

		// Fewer than one step available: everything is disabled at 0, and _amount and the callback
		// keep their earlier values.
		if (amount < step) {
			slider.value = 0.0f;
			slider.enabled = false;

			input.enabled = false;
			input.value = "0";


			if (null != increaseBtn) {
				increaseBtn.enabled = false;
			}

			if (null != descreaseBtn) {
				descreaseBtn.enabled = false;
			}
			return;
		}

		slider.enabled = true;
		input.enabled = true;

		if (null != increaseBtn) {
			increaseBtn.enabled = true;
		}

		if (null != descreaseBtn) {
			descreaseBtn.enabled = true;
		}

		// The cap is amount rounded down to whole steps, e.g. amount 23 and step 5 give floor(4.6)
		// * 5 = 20.
		_amount = Mathf.FloorToInt((amount * 1.0f) / (step * 1.0f)) * step;
		_onValueChange = onValueChange;

		slider.value = (value * 1f) / (_amount * 1f);
	}

	public void
	OnInputSubmit()
	{
		long tempCurNum = 0;
		if (long.TryParse(input.value, out tempCurNum))
		{
			if(tempCurNum <= 0)
				tempCurNum = 0;
			else if(tempCurNum >= _amount)
				tempCurNum = _amount;

			
			slider.value = (tempCurNum * 1f) / _amount;
		}
	}

	public void
	OnInputValueChange()
	{
		long tempCurNum = 0;
		if (long.TryParse(input.value, out tempCurNum))
		{
			// Only out-of-range text is corrected here; an in-range number moves the slider only
			// on submit.
			if(tempCurNum <= 0)
			{
				tempCurNum = 0;
				slider.value = (tempCurNum * 1f) / _amount;
				input.value = tempCurNum.ToString();
			}
			else if(tempCurNum >= _amount)
			{
				tempCurNum = _amount;
				slider.value = (tempCurNum * 1f) / _amount;
				input.value = tempCurNum.ToString();
			}
		}
	}

	public void
	OnSliderValueChange()
	{
		int value = Mathf.FloorToInt(_amount * slider.value);

		if (_step > 1)
		{
			// Rounds half up to the nearest step: with step 5, value 13 gives 3 * 2 = 6 >= 5, so
			// 15; value 12 gives 4 < 5, so 10.
			if (value % _step * 2 >= _step)
			{
				value = value - (value % _step) + _step;
			}
			else
			{
				value -= value % _step;
			}
		}

		input.value = value.ToString();

		if (null != _onValueChange)
		{
			_onValueChange (value);
		}
	}

	public void
	OnClickIncrease()
	{
		if (slider.value >= 1.0f)
			return;
		
		int tempCurpos = 0;
		if (int.TryParse (input.value, out tempCurpos)) 
		{
			tempCurpos += _step;
			slider.value = (tempCurpos * 1f) / _amount;
		}
	}

	public void
	OnClickDecrease()
	{
		if (slider.value <= 0.0f)
			return;

		int tempCurpos = 0;
		if (int.TryParse (input.value, out tempCurpos)) 
		{
			tempCurpos -= _step;
			slider.value = (tempCurpos * 1f) / _amount; 
		}
	}
}
