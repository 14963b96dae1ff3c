/*
 * List slot for one signup round of the alliance 1v1 event: title, state text and sprite, fight
 * start time, signup countdown, background colour, and the signup and cancel buttons. SetData
 * stores the round, redraws, and subscribes to the Oscillator second tick and to payload data
 * updates; ClearData removes both subscriptions. Each tick redraws so the countdowns advance. Each
 * data update refetches the round by number from ConfigData before redrawing. The buttons call the
 * payload's Signup or CancelSignup and pass the reply to CheckActivityError as a Hashtable.
 */
using System.Collections;
using UnityEngine;

public class Alliance1v1RoundDetailSlot : TemplateBaseUI
{
	[SerializeField]
	UILabel _labelRound;
	[SerializeField]
	UISprite _spriteState;
	[SerializeField]
	UILabel _labelFightStartTime;
	[SerializeField]
	UILabel _labelSignupLeftTime;
	[SerializeField]
	UILabel _labelState;
	[SerializeField]
	UILabel _labelSignupState;
	[SerializeField]
	UIButton _objSignupButton;
	[SerializeField]
	UIButton _objSignupCancelButton;
	[SerializeField]
	UILabel _labelSignupButton;
	[SerializeField]
	GameObject _objRedBackground;
	[SerializeField]
	GameObject _objBlueBackground;

	Alliance1v1ActivityData.RoundData _roundData;

	public override void SetData(int index, object data)
	{
		base.SetData(index, data);
		_roundData = data as Alliance1v1ActivityData.RoundData;

		UpdateUI();
		AddEventHandler();
	}

	public override void ClearData()
	{
		base.ClearData();
		RemoveEventHandler();
	}

	public void OnSignupClick()
	{
		Alliance1v1ActivityPayload.Instance.Signup(_roundData.Round, delegate(bool ret, object data)
		                                             {
		                                             	Alliance1v1ActivityPayload.Instance.CheckActivityError(data as Hashtable);
		                                             	return ;
		                                             });
	}

	public void OnSignupCancelClick()
	{
		Alliance1v1ActivityPayload.Instance.CancelSignup(delegate(bool ret, object data)
		                                                   {
		                                                   	Alliance1v1ActivityPayload.Instance.CheckActivityError(data as Hashtable);
		                                                   	return ;
		                                                   });
	}

	void AddEventHandler()
	{
		// Removing before adding keeps one subscription per event when a recycled slot gets
		// SetData again.
		Oscillator.Instance.secondEvent -= OnSecond;
		Oscillator.Instance.secondEvent += OnSecond;
		Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated -= OnActivityDataUpdated;
		Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated += OnActivityDataUpdated;
	}

	void RemoveEventHandler()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
		Alliance1v1ActivityPayload.Instance.OnActivityDataUpdated -= OnActivityDataUpdated;
	}

	void OnActivityDataUpdated()
	{
		// Refetched by round number so the slot shows the updated round object rather than the one
		// it was given.
		_roundData = ActivityManager.Instance.alliance1v1Data.ConfigData.GetRoundDataByRound(_roundData.Round);
		UpdateUI();
	}

	void OnSecond(int time)
	{
		UpdateUI();
	}

	void UpdateUI()
	{
		if (_roundData == null)
			return;

		_labelRound.text = Utils.XLAT("alliance_fight_match_round_title", "0", _roundData.Round.ToString());
		// Cleared on every redraw; below, only its colour changes.
		_labelState.text = string.Empty;
		_labelSignupState.text = _roundData.GetRoundStateDescription();
		_spriteState.spriteName = _roundData.GetRoundStateSpriteName();
		_labelFightStartTime.text = Utils.XLAT("id_competition_time", "0", _roundData.Round.ToString()) + _roundData.GetPrepareTimeText();

		// Red background when signup for this round has ended and the own alliance was not
		// matched; blue otherwise.
		if ( _roundData.IsSignupEnd && !ActivityManager.Instance.alliance1v1Data.IsSelfMatchSuccess)
		{
			NGUITools.SetActive(_objRedBackground, true);
			NGUITools.SetActive(_objBlueBackground, false);
		}
		else
		{
			NGUITools.SetActive(_objRedBackground, false);
			NGUITools.SetActive(_objBlueBackground, true);
		}
		

		if (_roundData.IsInSignupState)
		{
			_labelSignupLeftTime.text = Utils.XLAT("id_register_time_remaining") + Utils.FormatTime(_roundData.GetSignupLeftTime(), true, false, true);
		} 
		else
		{
			_labelSignupLeftTime.text = Utils.XLAT("alliance_fight_sign_up_end");
		}

		if (_roundData.IsInSignupCooldown)
		{
			// Cooldown left is the round's signup cooldown time minus server time, e.g. 1000 - 940
			// = 60 s, shown after the register text.
			_labelSignupButton.text = string.Format("{0}({1})", Utils.XLAT("id_register"), Utils.FormatTime(ActivityManager.Instance.alliance1v1Data.SignupData.GetSignupCdTimeByRound(_roundData.Round) - NetServerTime.inst.ServerTimestamp, true, false, true));
		} 
		else 
		{
			_labelSignupButton.text = Utils.XLAT("id_register");
		}

		// Members without the R4 flag get no buttons; their state text is the round description
		// once signup has ended, and GetRoundState before that.
		if (!PlayerData.inst.isAllianceR4Member)
		{
			NGUITools.SetActive(_objSignupCancelButton.gameObject, false);
			NGUITools.SetActive(_objSignupButton.gameObject, false);
			if(_roundData.IsSignupEnd)
				_labelSignupState.text = _roundData.GetRoundStateDescription();
			else
				_labelSignupState.text = _roundData.GetRoundState();
		}
		else
        {
			// If CanSignup holds, the signup button shows. Otherwise, during signup, only the
			// round already signed up for shows cancel. Outside signup, neither button shows.
			if (_roundData.CanSignup)
			{
				NGUITools.SetActive(_objSignupCancelButton.gameObject, false);
				NGUITools.SetActive(_objSignupButton.gameObject, true);
			}
			else if (_roundData.IsInSignupState)
            {
                NGUITools.SetActive(_objSignupCancelButton.gameObject, _roundData.IsSignupCurRound);
				NGUITools.SetActive(_objSignupButton.gameObject, false);
            }
			else
			{
				NGUITools.SetActive(_objSignupCancelButton.gameObject, false);
				NGUITools.SetActive(_objSignupButton.gameObject, false);
			}
		}

		// Green when this is the signed-up round and the own alliance is matched, is matching, or
		// signup is still open; red otherwise.
		if (_roundData.IsSignupCurRound)
		{
			if (ActivityManager.Instance.alliance1v1Data.IsSelfMatchSuccess ||
				ActivityManager.Instance.alliance1v1Data.IsSelfMatching || _roundData.IsInSignupState)
			{
				_labelState.color = ColorConstant.Green;
				_labelSignupState.color = ColorConstant.Green;
            }
			else
			{ 
				_labelState.color = ColorConstant.Red;
				_labelSignupState.color = ColorConstant.Red;
			}
		}
		else
		{
			_labelState.color = ColorConstant.Red;
			_labelSignupState.color = ColorConstant.Red;
		}
		
		// The state label is hidden when its text is empty.
		NGUITools.SetActive(_labelSignupState.gameObject, !string.IsNullOrEmpty(_labelSignupState.text));
		// The button is enabled only outside the cooldown, during the signup state and while
		// CanSignup holds; the second line keeps the first line's result.
		_objSignupButton.isEnabled = !_roundData.IsInSignupCooldown;
		_objSignupButton.isEnabled = _objSignupButton.isEnabled && _roundData.IsInSignupState && _roundData.CanSignup;
	}
}
