/*
 * Mail popup for choosing one reward group, shown as a country list, once per mail. OnShow reads
 * the campaign id, the comma-separated rewardGroupIds and any earlier choice from the mail body,
 * builds one row per code, and disables confirm if a choice exists. Confirming sends the mail id
 * and selected code; the reply callback only raises _confirmReturned, and Update then shows a
 * toast, locks the button and rows, and stores the choice under "choosed" in the mail body so the
 * popup opens locked next time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using I2.Loc;

using DB;

using UI;

public class 
MomentSelectCountryMailPopup : 
	BaseReportPopup
{
	[SerializeField]
	private	MomentCountryItem	_countryItem;
	[SerializeField]
	private UITable				_table;
	[SerializeField]
	private UIScrollView		_scrollView;
	[SerializeField]
	private	UIButton			_buttonConfirmSelect;
	private bool				_confirmReturned = false;
	
	private	string	_campaignId = string.Empty;
	private	string	_choosedCountry = string.Empty;
	
	private List<string>	_allCountry = new List<string>();
	private List<MomentCountryItem>	_allCountryItem = new List<MomentCountryItem>();
	
	private	bool	AlreadySelected
	{
		get
		{
			return !string.IsNullOrEmpty(_choosedCountry);
		}
	}
	
	public	override
	void	OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_confirmReturned = false;
		
		_countryItem.gameObject.SetActive(false);
		
		DatabaseTools.UpdateData(dtm.mail.body, "campaign_id", ref _campaignId);
		_allCountry.Clear();
		var rewardGroupIds = String.Empty;
		DatabaseTools.UpdateData(dtm.mail.body, "rewardGroupIds", ref rewardGroupIds);
		if (!String.IsNullOrEmpty(rewardGroupIds))
		{
			// Empty entries are dropped, so "a,,b" gives two codes; spaces are not trimmed.
			var countries = rewardGroupIds.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
			_allCountry.AddRange(countries);
		}
		DatabaseTools.UpdateData(dtm.mail.body, "choosed", ref _choosedCountry);
		
		UpdateCountryList();
		_buttonConfirmSelect.isEnabled = !AlreadySelected;
	}
	
	private	void	UpdateCountryList()
	{
		// Rows are built only while none exist, so a later OnShow on the same instance keeps the
		// rows from the first build.
		if (_allCountry != null && _allCountryItem.Count <= 0)
		{
			for (int i = 0; i < _allCountry.Count; ++i)
			{
				var countryCode = _allCountry[i].ToString();
				var temp= NGUITools.AddChild(_table.gameObject, _countryItem.gameObject);
				temp.SetActive(true);
				var countryItem = temp.GetComponent<MomentCountryItem>();
				_allCountryItem.Add(countryItem);
				countryItem.SetData(countryCode);
				countryItem.SetSelected(_choosedCountry == countryCode);
			}
			
			foreach (var countryItem in _allCountryItem)
			{
				countryItem.SetSelectable(!AlreadySelected);
			}
			
			_table.Reposition();
			_scrollView.ResetPosition();
		}
	}
	
	public	void	OnButtonConfirmSelectClicked()
	{
		var selectedCountryItem = _allCountryItem.Find(p=>p.IsSelected);
		// Find returns null when no row is checked, and UnityEngine.Object's bool conversion
		// treats that as false.
		if (!selectedCountryItem)
		{
			UIManager.inst.toast.Show(ScriptLocalization.Get("toast_select_country", true), null, 3f, false);
			return;
		}
		_choosedCountry = selectedCountryItem.CountryCode;
		var parameters = new Hashtable()
		{
			{"mailId", dtm.mail.mailID},
			{"rewardGroupId", selectedCountryItem.CountryCode},
		};
		
		RequestManager.inst.SendRequest("Aws:sendMomentsReward", parameters, delegate(bool result, object orgData) 
		{
			if (result)
			{
				_confirmReturned = true;
			}
			return;
		}, true);
	}
	
	private	void	Update()
	{
		if (_confirmReturned)
		{
			_confirmReturned = false;
			UIManager.inst.toast.Show(ScriptLocalization.Get("toast_submit_complete", true), null, 3f, false);
			_buttonConfirmSelect.isEnabled = false;
			for (int j = 0; j < _allCountryItem.Count; ++j)
			{
				_allCountryItem[j].SetSelectable(false);
			}
			
			dtm.mail.body["choosed"] = _choosedCountry;
		}
	}
}
