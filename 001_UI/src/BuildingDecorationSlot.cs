/*
 * Draws one decoration group tile. It shows the icon and quality frame, whether the group is
 * active, permanent or timed, any level requirement, and a red point when an unused group has an
 * item ready to use. A null group turns the tile into the default appearance, which shows a small
 * city prefab instead. While a group is set, a once-a-second tick rewrites the remaining time.
 * Clicking a tile moves the highlight to it and reports its internalId, or -1 for the default
 * tile.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class BuildingDecorationSlot : MonoBehaviour
{
	[SerializeField] private GameObject _objActive;
	[SerializeField] private GameObject _objPermanent;
	[SerializeField] private UILabel _labelValidTime;
	[SerializeField] private UILabel _labelLevel;
	[SerializeField] private GameObject _objRedPoint;
	[SerializeField] private GameObject _objHighlight;
	[SerializeField] private UITexture _textureItem;
	[SerializeField] private UITexture _textureFrame;
	[SerializeField] private GameObject _kingdomTarget;

	private CityDecorationVFX _cityDecorationVFX;
	private GameObject _vfx;

	private CastleDisplayGroupInfo _groupInfo;
	/// <summary>
	/// Seconds until the decoration ends, computed as finish time minus server time; zero or less
	/// means there is no time left to show.
	/// </summary>
	private long _leftTime;

	public CastleDisplayGroupInfo CurGroupInfo { get { return _groupInfo; } }

	public Action<long> OnGroupItemClick;

	public void SetData(CastleDisplayGroupInfo groupInfo)
	{
		if (groupInfo == null)
        {
			_groupInfo = null;
			RemoveEventHandler();
			NGUITools.SetActive(_objActive, false);
			NGUITools.SetActive(_objPermanent, false);
			NGUITools.SetActive(_objRedPoint, false);
			NGUITools.SetActive(_objHighlight, false);
			NGUITools.SetActive(_labelValidTime.gameObject, false);
			// This second call decides the result: the default tile shows as active only when the
			// player has no decoration set.
			NGUITools.SetActive(_objActive, string.IsNullOrEmpty(PlayerData.inst.playerCityData.decoration));

			Utils.SetItemNormalBackground(_textureFrame, 0);
			ShowMiniStronghold();
			return;
		}
		_groupInfo = groupInfo;
		_leftTime = DecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.id) - NetServerTime.inst.ServerTimestamp;
		UpdateUI();
		OnSecond(0);
		// Removing first avoids a double tick subscription when SetData is called again on the
		// same tile.
		RemoveEventHandler();
		AddEventHandler();
	}

	public void ClearData()
	{
		RemoveEventHandler();
		// Destroys the mini stronghold copy that only the default tile creates.
		if (_cityDecorationVFX)
        {
			_cityDecorationVFX.Clear();
			Destroy(_cityDecorationVFX.gameObject);
		}
	}

	public void HideHighlight()
    {
		NGUITools.SetActive(_objHighlight, false);
    }

	public void OnSlotClick()
    {
		var parent = this.transform.parent;
		// Every sibling slot under the grid loses its highlight, so only the clicked slot shows
		// one.
		var slots = parent.GetComponentsInChildren<BuildingDecorationSlot>();
		if(slots!=null)
        {
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].HideHighlight();
			}
		}
		NGUITools.SetActive(_objHighlight, true);
		if (OnGroupItemClick != null)
		{
			OnGroupItemClick(_groupInfo !=null ? _groupInfo.internalId : -1);
		}
	}

	private void UpdateUI()
	{
		if(_groupInfo == null)
        {
			return;
        }
		NGUITools.SetActive(_objActive, DecorationPayload.Instance.IsDecorationActive(_groupInfo.id));
		if (DecorationPayload.Instance.IsPermanentDecoration(_groupInfo.id))
		{
			NGUITools.SetActive(_objPermanent, true);
			NGUITools.SetActive(_labelValidTime.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(_objPermanent, false);
			// The visibility of the time label is decided here from the value computed in SetData;
			// OnSecond only changes its text.
			NGUITools.SetActive(_labelValidTime.gameObject, _leftTime > 0);
		}
		NGUITools.SetActive(_objRedPoint, !DecorationPayload.Instance.IsDecorationUsed(_groupInfo.id) && DecorationPayload.Instance.HasDecorationItem2Use(_groupInfo.id));
		NGUITools.SetActive(_objHighlight, false);
		List<CastleDisplayMainInfo> mainInfos = ConfigManager.inst.DB_CastleDisplayMain.GetInfoListByGroupId(_groupInfo.internalId);
		if (mainInfos != null && mainInfos.Count > 0)
		{
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(mainInfos[0].itemId);
			if (itemInfo != null)
			{
				UpdateLevelRequirement(itemInfo);
				BuilderFactory.Instance.HandyBuild(_textureItem, itemInfo.ImagePath, null, true, true, string.Empty);
				Utils.SetItemNormalBackground(_textureFrame, DecorationPayload.Instance.GetQualityByGroupId(itemInfo.internalId));
			}
		}
		// Groups that are not in use are greyed.
		if(DecorationPayload.Instance.IsDecorationUsed(_groupInfo.id))
        {
			GreyUtility.Normal(_textureItem.gameObject);
			GreyUtility.Normal(_textureFrame.gameObject);
		}
        else
        {
			GreyUtility.Grey(_textureItem.gameObject);
			GreyUtility.Grey(_textureFrame.gameObject);
		}
	}

	private void UpdateLevelRequirement(ItemStaticInfo itemInfo)
    {
		// The requirement label is changed only for unused groups; for used groups it keeps its
		// current state.
		if (!DecorationPayload.Instance.IsDecorationUsed(_groupInfo.id))
		{
			if (PlayerData.inst.CityData.mStronghold.mLevel >= itemInfo.RequireLev)
			{
				_labelLevel.gameObject.SetActive(false);
			}
			else
			{
				_labelLevel.gameObject.SetActive(true);
				Dictionary<string, string> para = new Dictionary<string, string>();
				para.Add("0", itemInfo.RequireLev.ToString());
				_labelLevel.text = ScriptLocalization.GetWithPara("stronghold_level_num", para, true);
			}
		}
	}

	private void OnSecond(int time)
    {
		if (_groupInfo == null) return;
		_leftTime = DecorationPayload.Instance.GetDecorationFinishTime(_groupInfo.id) - NetServerTime.inst.ServerTimestamp;
		if (_leftTime > 0)
		{
			// Example: a finish time 90 seconds after the server time gives _leftTime 90, which
			// Utils.FormatTime formats.
			_labelValidTime.text = Utils.FormatTime(_leftTime, true, false, true);
		}
		else
		{
			_labelValidTime.text = string.Empty;
		}
	}

	private void AddEventHandler()
    {
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void RemoveEventHandler()
    {
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	private void ShowMiniStronghold()
	{
		string path = string.Empty;
		DB.CityData cityData = PlayerData.inst.playerCityData;
		long prefabLevel = System.Math.Min(System.Math.Max(0, cityData.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);
		path = "Prefab/Tiles/" + MapUtils.CityPrefabNames[prefabLevel];
		var asset = AssetManager.Instance.HandyLoad(path, null) as GameObject;
		// The copy is made once; later calls do nothing while it exists.
		if (asset && _cityDecorationVFX == null)
		{
			var instance = Utils.DuplicateGOB(asset, _kingdomTarget.transform, true);
			EffectSwitch.SetState(instance, EffectSwitch.State.ForceClose);
			_vfx = instance;
			_cityDecorationVFX = instance.GetComponent<CityDecorationVFX>();

			var scale = _kingdomTarget.transform.localScale;
			scale.x = scale.y = GetScale(prefabLevel);
			_kingdomTarget.transform.localScale = scale;
			// Scale and height come from the prefab index. For stronghold level 35, index 34 gives
			// scale 0.55 and y -70, as long as the name table reaches that index.
			_cityDecorationVFX.transform.localPosition = Vector3.up * GetPositionY(prefabLevel);

			Utils.StopParticles(_cityDecorationVFX.gameObject, false);
		}
	}
	/// <summary>
	/// Indexes up to 15 give 1, 16 to 30 give 0.65, 31 to 40 give 0.55, and above 40 give 0.65.
	/// </summary>
	private float GetScale(long level)
	{
		if (level <= 12)
		{
			return 1f;
		}
		else if (level <= 15)
		{
			return 1f;
		}
		else if (level <= 30)
		{
			return 0.65f;
		}
		else if (level <= 40)
		{
			return 0.55f;
		}
		else
		{
			return 0.65f;
		}
	}
	/// <summary>
	/// Only indexes 31 to 40 are lowered, by 70; all others stay at 0.
	/// </summary>
	private float GetPositionY(long level)
	{
		if (level <= 12)
		{
			return 0f;
		}
		else if (level <= 15)
		{
			return 0f;
		}
		else if (level <= 30)
		{
			return 0f;
		}
		else if (level <= 40)
		{
			return -70f;
		}
		else
		{
			return 0f;
		}
	}
}
