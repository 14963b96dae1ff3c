/*
 * Shows one expedition level's chest in the state that its level and its layer are in, and opens
 * the chest popup for that level when tapped. SetData must run before OnChestClicked, since the
 * click reads the stored level.
 */
using UnityEngine;

public class ExpeditionChestComponent : MonoBehaviour
{
	[SerializeField]
	private GameObject _goNotPassed;

	[SerializeField]
	private GameObject _goPassed;

	[SerializeField]
	private GameObject _goClaimed;

	[SerializeField]
	private GameObject _goNotPassedUpgraded;

	[SerializeField]
	private GameObject _goPassedUpgraded;

	[SerializeField]
	private GameObject _goClaimedUpgraded;

	[SerializeField]
	private GameObject _goVFX;

	private ExpeditionMainInfo _levelInfo;

	public void SetData(ExpeditionMainInfo levelInfo)
	{
		_levelInfo = levelInfo;
		DB.ExpeditionData.LayerState layerState = ExpeditionManager.Instance.GetLayerState(levelInfo.LayerID);
		bool flag = layerState == DB.ExpeditionData.LayerState.Upgraded;
		DB.ExpeditionData.LevelState levelState = ExpeditionManager.Instance.GetLevelState(_levelInfo.internalId);
		// When the level state is NotPassed, Passed or Claimed, exactly one of the six chest
		// objects is active: the upgraded flag picks the set and the level state picks the member.
		// For example, a layer in Upgraded with a level in Passed turns on _goPassedUpgraded, and
		// the VFX rule below adds the effect.
		Utils.SetActive(_goNotPassed.gameObject, !flag && levelState == DB.ExpeditionData.LevelState.NotPassed);
		Utils.SetActive(_goPassed.gameObject, !flag && levelState == DB.ExpeditionData.LevelState.Passed);
		Utils.SetActive(_goClaimed.gameObject, !flag && levelState == DB.ExpeditionData.LevelState.Claimed);
		Utils.SetActive(_goNotPassedUpgraded.gameObject, flag && levelState == DB.ExpeditionData.LevelState.NotPassed);
		Utils.SetActive(_goPassedUpgraded.gameObject, flag && levelState == DB.ExpeditionData.LevelState.Passed);
		Utils.SetActive(_goClaimedUpgraded.gameObject, flag && levelState == DB.ExpeditionData.LevelState.Claimed);
		Utils.SetActive(_goVFX, levelState == DB.ExpeditionData.LevelState.Passed);
	}

	public void OnChestClicked()
	{
		UI.UIManager.inst.OpenPopup("Expedition/ExpeditionChestPopup", new ExpeditionChestPopup.Parameter
		{
			LevelID = _levelInfo.internalId
		});
	}
}
