/*
 * Represents one level's city on the expedition map, with passed and locked markers and a pop-out
 * circle menu for info and attack. The static Current holds the city whose menu is open, so
 * tapping a city closes another city's menu. Initialize sets the callback fired on selection and
 * Dispose clears it. SetData must run before any click, since clicks read the stored level.
 */
using UI;
using UnityEngine;

public class ExpeditionCityComponent : MonoBehaviour
{
	public static ExpeditionCityComponent Current;

	[SerializeField]
	private GameObject _goCircleMenu;

	[SerializeField]
	private GameObject _goPassed;

	[SerializeField]
	private UITexture _texEnemy;

	[SerializeField]
	private UITexture _texCity;

	[SerializeField]
	private GameObject _goLocked;

	[SerializeField]
	private GameObject _goBurnEffect;

	private ExpeditionMainInfo _levelInfo;

	private GameObject _city;

	private bool _isPassed;

	private bool _isUnlocked;

	private System.Action<ExpeditionMainInfo> _callbackSelect;

	private bool _state;

	public void Initialize(System.Action<ExpeditionMainInfo> callbackSelect)
	{
		_callbackSelect = callbackSelect;
	}

	public void Dispose()
	{
		_callbackSelect = null;
	}

	public void SetData(ExpeditionMainInfo levelInfo)
	{
		_goCircleMenu.transform.localScale = Vector3.zero;
		_levelInfo = levelInfo;
		DB.ExpeditionData.LevelState levelState = ExpeditionManager.Instance.GetLevelState(levelInfo.internalId);
		// A claimed level also counts as passed for the passed marker.
		_isPassed = (levelState == DB.ExpeditionData.LevelState.Passed || levelState == DB.ExpeditionData.LevelState.Claimed);
		_isUnlocked = ExpeditionManager.Instance.CheckLevelUnlocked(_levelInfo.internalId);
		Utils.SetActive(_goPassed, _isPassed);
		Utils.SetActive(_goLocked, !_isUnlocked);
		BuilderFactory.Instance.HandyBuild(_texEnemy, _levelInfo.MonsterIconPath);
		BuilderFactory.Instance.HandyBuild(_texCity, _levelInfo.CityIconPath);
	}

	public void OnCityClicked()
	{
		// Toggles the menu. Select(false) on the open city also clears Current, so tapping the
		// same city again leaves nothing selected. Tapping a different city closes the old menu
		// and opens this one.
		ExpeditionCityComponent previous = Current;
		if (Current != null)
		{
			Current.Select(state: false);
		}
		if (previous == this)
		{
			Current = null;
		}
		else
		{
			Select(state: true);
		}
	}

	public void OnInfoClicked()
	{
		Select(state: false);
		UIManager.inst.OpenPopup("Expedition/ExpeditionEnemyPopup", new ExpeditionEnemyPopup.Parameter
		{
			LevelID = _levelInfo.internalId
		});
	}

	public void OnAttackClicked()
	{
		Select(state: false);
		// Unlock is checked again at tap time instead of using the value cached in SetData.
		if (!ExpeditionManager.Instance.CheckLevelUnlocked(_levelInfo.internalId))
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_hero_crucible_complete_previous_challenge"));
		}
		else
		{
			UIManager.inst.OpenDlg("Expedition/ExpeditionMarchAllocDialog", new ExpeditionMarchAllocDialog.Parameter
			{
				LevelID = _levelInfo.internalId
			});
		}
	}

	public void Select(bool state)
	{
		_state = state;
		if (_state)
		{
			Current = this;
			// The menu grows from scale zero to one over 0.1 seconds, and the callback then
			// reports the selected level.
			_goCircleMenu.transform.localScale = Vector3.zero;
			TweenScale.Begin(_goCircleMenu, 0.1f, Vector3.one);
			if (_callbackSelect != null)
			{
				_callbackSelect(_levelInfo);
			}
		}
		else
		{
			Current = null;
			_goCircleMenu.transform.localScale = Vector3.zero;
		}
	}
}
