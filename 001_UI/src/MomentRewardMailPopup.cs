/*
 * Mail popup that reads reward_url and deadline from the mail body, shows the deadline after a
 * localized prefix along with the URL, and opens the URL through Application.OpenURL from the goto
 * button.
 */
using UnityEngine;
using UI;

public class 
MomentRewardMailPopup : 
	BaseReportPopup
{
	[SerializeField]
	private	UIButton	_buttonGoto;
	[SerializeField]
	private	UILabel		_labelLeftTime;
	[SerializeField]
	private	UILabel		_labelUrl;
	
	private string	_rewardUrl = string.Empty;
	private string	_deadline = string.Empty;
	
	public 	override 
	void 	OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		
		DB.DatabaseTools.UpdateData(dtm.mail.body, "reward_url", ref _rewardUrl);
		DB.DatabaseTools.UpdateData(dtm.mail.body, "deadline", ref _deadline);
		
		System.DateTime deadlineDateTime;
		// A deadline that fails to parse, including an empty one, leaves the time label blank.
		if (System.DateTime.TryParse(_deadline, out deadlineDateTime))
		{
			_labelLeftTime.text = I2.Loc.ScriptLocalization.Get ("account_exchange_end_in", true) + deadlineDateTime.ToString("yyyy/MM/dd HH:mm:ss");
		}
		else
		{
			_labelLeftTime.text = string.Empty;
		}
		
		_labelUrl.text = _rewardUrl;
	}
	
	public 	void	OnButtonGotoClicked()
	{
		Application.OpenURL(_rewardUrl);
	}
}
