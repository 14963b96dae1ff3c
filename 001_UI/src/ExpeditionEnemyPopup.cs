/*
 * Shows the enemy of one expedition level with its troop count and lets the player attack it, or
 * jump to the current level on the map if it is still locked. OnShow needs a Parameter with the
 * level id and loads that level's config before UpdateUI runs.
 */
using UI;
using UnityEngine;

public class ExpeditionEnemyPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public long LevelID;
	}

	public UITexture _image;

	public UILabel _troops;

	public UILabel _tips;

	public UILabel _monsterName;

	public GameObject _attackGo;

	public GameObject _checkGo;

	private ExpeditionMainInfo _levelInfo;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		long levelID = (orgParam as Parameter).LevelID;
		_levelInfo = ConfigManager.inst.DB_Expedition_Main.GetData(levelID);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);
	}

	private void UpdateUI()
	{
		ExpeditionMainInfo data = ConfigManager.inst.DB_Expedition_Main.GetData(_levelInfo.internalId);
		BuilderFactory.Instance.HandyBuild(_image, data.MonsterImagePath, null, true, false, string.Empty);
		_troops.text = Utils.XLAT("trial_challenge_troops_num", "0", data.InitMarchCapacity);
		_monsterName.text = data.LocName;
		// A locked level gets the challenge tip, an unlocked and passed level gets the completed
		// text, and an unlocked level not yet passed gets an empty tip. The attack and check
		// objects swap on unlock alone, so a passed level still offers attack.
		bool unlocked = ExpeditionManager.Instance.CheckLevelUnlocked(_levelInfo.internalId);
		bool passed = ExpeditionManager.Instance.CheckLevelPassed(_levelInfo.internalId);
		if (unlocked)
		{
			if (passed)
			{
				_tips.text = Utils.XLAT("trial_challenge_completed_button");
			}
			else
			{
				_tips.text = string.Empty;
			}
		}
		else
		{
			_tips.text = Utils.XLAT("trial_challenge_tip");
		}
		_attackGo.SetActive(unlocked);
		_checkGo.SetActive(!unlocked);
	}

	public void OnCloseClick()
	{
		Close();
	}

	public void OnAttackClick()
	{
		// Closes this popup first, then opens the march allocation dialog for the same level.
		Close();
		UIManager.inst.OpenDlg("Expedition/ExpeditionMarchAllocDialog", new ExpeditionMarchAllocDialog.Parameter
		{
			LevelID = _levelInfo.internalId
		});
	}

	public void OnCheckClick()
	{
		UIManager.inst.CloseAllPopup();
		ExpeditionMainInfo expeditionMainInfo = ExpeditionManager.Instance.CurrentLevel;
		ExpeditionMainDialog dlg = UIManager.inst.GetDlg<ExpeditionMainDialog>("Expedition/ExpeditionMainDialog");
		dlg.FocusCity(expeditionMainInfo.internalId);
	}

	private void Close()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
