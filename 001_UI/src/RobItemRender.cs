using System;
using UnityEngine;

/// <summary>
/// One rival row of the magic ladder's rob tab: the rival's portrait, name and power (from the
/// user rows the server sends with the rivals) and the rob button.
/// </summary>
public class RobItemRender : MonoBehaviour
{
	public class RobItemRenderData
	{
		public DB.MagicLadderData.Rival rival;
	}

	public UITexture _playerImage;
	public UILabel _playerName;
	public UILabel _power;

	public event Action<RobItemRender> RobBtnClickEvent;

	protected RobItemRenderData _data;

	public RobItemRenderData Data
	{
		get { return _data; }
	}

	public void FeedData(RobItemRenderData data)
	{
		_data = data;
		UpdateUI();
	}

	public void Dispose()
	{
		_data = null;
	}

	private void UpdateUI()
	{
		DB.UserData user = DB.DBManager.inst.DB_User.Get(_data.rival.uid);
		// A rival whose user row has not arrived shows its uid and no power.
		_playerName.text = user != null ? user.userName : _data.rival.uid.ToString();
		_power.text = user != null ? Utils.FormatThousands(user.power.ToString()) : string.Empty;
		if (user != null)
		{
			BuilderFactory.Instance.HandyBuild(_playerImage, user.PortraitIconPath);
		}
	}

	public void OnRobBtnClicked()
	{
		if (RobBtnClickEvent != null)
		{
			RobBtnClickEvent(this);
		}
	}
}
