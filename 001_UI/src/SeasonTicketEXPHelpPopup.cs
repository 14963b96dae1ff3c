/*
 * Fills a help popup that explains the season pass experience bonus. OnOpen picks one of two modes
 * from its OpenParameter: RefreshAll writes ten pooled label rows that list each tier's bonus
 * rate, colours each row green once the player's current group has reached that tier, and splits
 * the player's experience into a base part and bonus parts; RefreshOne writes a single row
 * describing the bonus the next group would add. Both read the player's record for the current
 * season ticket activity and fill rows taken from the PrefabPool. They then reposition the table
 * and reset the scroll view so the new text lays out from the top.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class SeasonTicketEXPHelpPopup : Popup
{
	/// <summary>
	/// Row count for RefreshAll, which writes rows 0 to 9; a lower value would leave the later
	/// indices out of range.
	/// </summary>
	private const int CAllTxtRowNum = 10;
	private const int COneTxtRowNum = 1;

	public class OpenParameter : Popup.PopupParameter
	{
		public long m_seasonId;
		public long MSeasonGroupId;
		public bool isAll;
	}
		
	public UILabel m_titleLabel;
	public UIScrollView m_scrollView;
	public UITable m_table;
	public PrefabPool m_pool;
	private List<UILabel> m_itemViewList;

	
	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		
		NGUITools.SetActive(this.gameObject, true);
		
		var param = orgParam as OpenParameter;
		// With a missing or wrongly typed parameter the popup is still shown, but its rows keep
		// whatever text they last had.
		if (param == null)
		{
			return;
		}

		if (param.isAll)
			RefreshAll(param);
		else
			RefreshOne(param);
	}
	
	private void RefreshAll(OpenParameter openParameter)
	{
		m_titleLabel.text = Utils.XLAT("help_event_season_pass_exp_bonus_title");
		
		long activiId = SeasonTicketManager.Instance.SeasonTicketActivityInfo.id;
		var tmpData = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activiId);
		var expAddtions = ConfigManager.inst.DB_HonorPassGroup.GetAllExpAddtions(openParameter.m_seasonId);
		// The group rate is a multiplier, so subtracting 1 leaves only the bonus part: a rate of
		// 1.25 gives 0.25, which is shown as 25%, and the int cast truncates any further decimals.
		var curExp = tmpData.GetCurSeasonGroupExpRate() - 1;
		m_pool.GetSpawnCount(CAllTxtRowNum, ref m_itemViewList);
		m_itemViewList[0].text = Utils.XLAT("help_event_season_pass_exp_bonus_description");
		m_itemViewList[1].text = string.Empty;
		var extraTxt = (int)(curExp * 100);
		m_itemViewList[2].text = Utils.XLAT("help_event_season_pass_exp_bonus_activated",0,string.Format("{0}%",extraTxt));
		
		// Position of the player's current group within the season; 1 or more lights up the first
		// bonus tier, and 2 or more lights up the second.
		var tranLvl = ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(tmpData.seasonId, tmpData.seasonGroupId);
		var englishLvlTxt = (int)(expAddtions[1] * 100);
		m_itemViewList[3].text =  Utils.XLAT("help_event_season_pass_exp_bonus_honor",0,string.Format("{0}%",englishLvlTxt));
		if (tranLvl >=1)
		{
			m_itemViewList[3].color = Color.green;
		}
		else
		{
			m_itemViewList[3].color = Color.gray;
		}

		var supremeLvlTxt = (int)(expAddtions[2] * 100);
		m_itemViewList[4].text =  Utils.XLAT("help_event_season_pass_exp_bonus_royal",0,string.Format("{0}%",supremeLvlTxt));
		if (tranLvl >= 2)
		{
			m_itemViewList[4].color = Color.green;
		}
		else
		{
			m_itemViewList[4].color = Color.gray;
		}
		m_itemViewList[5].text = string.Empty;

		long exp = tmpData.exp;
		long oexp = tmpData.originExp;
		long expAdd1 = 0,expAdd2 = 0;
		if (tranLvl >= 1)
		{
			expAdd1 = (long) Math.Floor(oexp * expAddtions[1]);
		}

		if (tranLvl >= 2)
		{
			// The second tier's share is whatever experience is left after the base plus the
			// first-tier bonus: with oexp 1000, a first rate of 0.1 and exp 1250, expAdd1 is 100
			// and expAdd2 is floor(1250 - 1100) = 150.
			expAdd2 = (long) Math.Floor(exp - oexp*(1 + expAddtions[1]));
		}

		m_itemViewList[6].text =  Utils.XLAT("help_event_season_pass_exp_bonus_total",0,expAdd1 + expAdd2);
		m_itemViewList[7].text =  Utils.XLAT("help_event_season_pass_exp_bonus_base",0,oexp);
		m_itemViewList[8].text =  Utils.XLAT("help_event_season_pass_exp_bonus_from_honor",0,expAdd1);
		if (tranLvl >=1)
		{
			m_itemViewList[8].color = Color.green;
		}
		else
		{
			m_itemViewList[8].color = Color.gray;
		}

		m_itemViewList[9].text =  Utils.XLAT("help_event_season_pass_exp_bonus_from_royal",0,expAdd2);
		if (tranLvl >=2)
		{
			m_itemViewList[9].color = Color.green;
		}
		else
		{
			m_itemViewList[9].color = Color.gray;
		}
		
		m_table.Reposition();
		m_scrollView.ResetPosition();
	}

	private void RefreshOne(OpenParameter openParameter)
	{
		long activeId = SeasonTicketManager.Instance.SeasonTicketActivityInfo.id;
		var mySTD = DBManager.inst.DB_UserSeasonTicket.GetMySeasonTicketData(activeId);
		var expAddtions = ConfigManager.inst.DB_HonorPassGroup.GetAllExpAddtions(mySTD.seasonId);
		long endId = ConfigManager.inst.DB_HonorPassGroup.GetData(mySTD.seasonGroupId).nextInternalId;
		// A next id of 0 means the current group has no following group, so the method returns
		// without writing anything.
		if (endId == 0)
		{
			return;
		}
		m_pool.GetSpawnCount(COneTxtRowNum, ref m_itemViewList);
		// Bonus rate of the next group, looked up by that group's index; a rate of 0.2 is shown as
		// 20% in both the title and the description.
		var unlockIndex = ConfigManager.inst.DB_HonorPassGroup.GetUnlockGroupIndex(openParameter.m_seasonId, endId);

		var addExp = expAddtions[unlockIndex];

		var englishTxt = (int)((addExp) * 100); 
		m_titleLabel.text = Utils.XLAT("event_season_pass_exp_bonus_title", 0, string.Format("{0}%",englishTxt));
		
		//计算
		long exp = mySTD.exp;
		long oexp = mySTD.originExp;
		m_itemViewList[0].text = Utils.XLAT("event_season_pass_exp_bonus_description", 0,oexp, 1,string.Format("{0}%",englishTxt), 2,mySTD.ImmediatelyGetExp(endId), 3,string.Format("{0}%",englishTxt));
		
		m_table.Reposition();
		m_scrollView.ResetPosition();
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}
}
