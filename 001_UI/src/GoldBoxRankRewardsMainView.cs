/*
 * Displays the rank rewards of a gold box event and a 3D preview of a castle decoration item. The
 * two list overloads of SetData switch between a server panel and a global panel, each filled from
 * its own prefab pool and component list. The third overload writes a description that names the
 * castle display group found among a rank's rewards. ShowCastleAppearance shows a cached
 * decoration under kingdomTarget, or asks Preload to load one asynchronously into _decorationDic.
 * Update reapplies the effect switch when a decoration reports a change, and Dispose destroys the
 * cached decorations and kingdomTarget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoldBoxRankRewardsMainView : MonoBehaviour
{
	public UIButtonBar tab;
	public UILabel descLabel;
	public UILabel castleNameLabel;
	public GameObject kingdomTarget;
	/// <summary>
	/// Local position given to each loaded city prefab copy under kingdomTarget.
	/// </summary>
	public Vector3 appearancePosition = new Vector3(-5.5f, 0f, 100f);
	public GameObject serverObj;
	public UIScrollView scrollView;
	public UITable table;
	public PrefabPool prefabPool;
	public GameObject globalObj;
	public UIScrollView globalScrollView;
	public UITable globalTable;
	public PrefabPool globalPrefabPool;
	private List<GBRankRewardsInfoComponent> infoComponents = new List<GBRankRewardsInfoComponent>();
	private List<GBRankRewardsInfoComponent> globalInfoComponents = new List<GBRankRewardsInfoComponent>();

	/// <summary>
	/// Loaded decorations keyed by item internal ID. A show or a completed load deactivates all
	/// earlier entries, so only the requested or newest one stays visible.
	/// </summary>
	private Dictionary<long, CityDecorationVFX> _decorationDic = new Dictionary<long, CityDecorationVFX>();
	/// <summary>
	/// Set by a decoration's UpdateUI callback and consumed by Update, which then forces the
	/// effects under kingdomTarget closed again.
	/// </summary>
	private bool _decorationDirty;

	public void SetData(List<GoldenBoxServerRankRewardInfo> infoList)
	{
		NGUITools.SetActive(serverObj, true);
		NGUITools.SetActive(globalObj, false);

		int cnt = infoList.Count;
		// The loop below relies on the pool leaving at least cnt components in infoComponents, so
		// that index i lines up with infoList[i].
		prefabPool.GetSpawnCount<GBRankRewardsInfoComponent>(cnt, ref infoComponents, true);

		for (int i = 0; i < cnt; i++)
		{
			infoComponents[i].SetData(infoList[i]);
		}

		// The table lays out its rows before the scroll view is reset to its start.
		table.Reposition();
		scrollView.ResetPosition();
	}

	public void SetData(List<GoldenBoxGlobalRankRewardInfo> infoList)
	{
		NGUITools.SetActive(serverObj, false);
		NGUITools.SetActive(globalObj, true);

		int cnt = infoList.Count;
		globalPrefabPool.GetSpawnCount<GBRankRewardsInfoComponent>(cnt, ref globalInfoComponents, true);

		for (int i = 0; i < cnt; i++)
		{
			globalInfoComponents[i].SetData(infoList[i]);
		}

		globalTable.Reposition();
		globalScrollView.ResetPosition();
	}

	/// <summary>
	/// Each loop picks the first reward whose item maps to a castle display entry that has an
	/// existing group, and stops at that match.
	/// </summary>
	public void SetData(GoldenBoxServerRankRewardInfo serverRankRewardInfo, GoldenBoxGlobalRankRewardInfo globalRankRewardInfo, int index)
	{
		long serverRankMax = serverRankRewardInfo.serverRankMax;
		CastleDisplayGroupInfo serverRunkCastleDisplayGroup = null;

		int cnt = serverRankRewardInfo.Rewards.GetRewards().Count;

		for (int i = 0; i < cnt; i++)
		{
			Reward.RewardsValuePair reward = serverRankRewardInfo.Rewards.GetRewards()[i];

			CastleDisplayMainInfo displayInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(reward.internalID);

			if (null != displayInfo)
			{
				CastleDisplayGroupInfo displayGroupInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(displayInfo.groupId);

				if (null != displayGroupInfo)
				{
					serverRunkCastleDisplayGroup = displayGroupInfo;
					break;
				}
			}
		}

		long globalRankMax = globalRankRewardInfo.globalRankMax;
		CastleDisplayGroupInfo globalRunkCastleDisplayGroup = null;

		cnt = globalRankRewardInfo.Rewards.GetRewards().Count;

		for (int i = 0; i < cnt; i++)
		{
			Reward.RewardsValuePair reward = globalRankRewardInfo.Rewards.GetRewards()[i];

			CastleDisplayMainInfo displayInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(reward.internalID);

			if (null != displayInfo)
			{
				CastleDisplayGroupInfo displayGroupInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(displayInfo.groupId);

				if (null != displayGroupInfo)
				{
					globalRunkCastleDisplayGroup = displayGroupInfo;
					break;
				}
			}
		}

		// Index 0 pairs the server rank group with the alliance ranking text, and index 1 pairs
		// the global group with the personal ranking text. Any other index leaves descLabel
		// unchanged.
		switch (index)
		{
			case 0:
				descLabel.text = Utils.XLAT("event_gold_chest_alliance_ranking_describe", 0, serverRunkCastleDisplayGroup.LocName);
				break;
			case 1:
				descLabel.text = Utils.XLAT("event_gold_chest_personal_ranking_describe", 0, globalRunkCastleDisplayGroup.LocName);
				break;
		}
	}

	public void ShowCastleAppearance(long itemId)
	{
		// kingdomTarget is unparented and placed 10000 units below the origin at unit scale before
		// any decoration is shown under it.
		kingdomTarget.transform.parent = null;
		kingdomTarget.transform.position = new Vector3(0f, -10000f, 0f);
		kingdomTarget.transform.localScale = Vector3.one;
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

		// Items without Param1 skip the decoration, but the castle name below is still set.
		if (null != itemStaticInfo && !string.IsNullOrEmpty(itemStaticInfo.Param1))
		{
			if (!_decorationDic.ContainsKey(itemId))
			{
				// For an uncached item, the decoration appears only when its asynchronous load
				// completes.
				Preload(itemStaticInfo);
			}
			else
			{
				using (Dictionary<long, CityDecorationVFX>.Enumerator iterator = _decorationDic.GetEnumerator())
				{
					while (iterator.MoveNext())
						NGUITools.SetActive(iterator.Current.Value.gameObject, false);
				}

				NGUITools.SetActive(_decorationDic[itemId].gameObject, true);
			}
		}

		// The name comes from the castle display group of itemId, whether or not a decoration was
		// shown.
		CastleDisplayMainInfo displayMainInfo = ConfigManager.inst.DB_CastleDisplayMain.GetByItemInternalId(itemId);

		CastleDisplayGroupInfo castleDisplayGroupInfo = ConfigManager.inst.DB_CastleDisplayGroup.Get(displayMainInfo.groupId);

		castleNameLabel.text = castleDisplayGroupInfo.LocName;
	}

	private void Preload(ItemStaticInfo info)
	{
		string path = string.Empty;
		DB.CityData cityData = PlayerData.inst.playerCityData;

		// Index = clamp(stronghold level - 1, 0, CityPrefabNames.Length - 1). For example, with 10
		// names a level 1 stronghold picks index 0 and a level 15 stronghold picks index 9.
		long index = Math.Min(Math.Max(0, cityData.buildings.level_stronghold - 1), MapUtils.CityPrefabNames.Length - 1);

		path = "Prefab/Tiles/" + MapUtils.CityPrefabNames[index];

		AssetManager.Instance.LoadAsync(path, (obj, ret) =>
		{
			var gameObject = obj as GameObject;

			// The cache check is repeated because ShowCastleAppearance can start several loads for
			// the same item before any of them completes.
			if (gameObject && !_decorationDic.ContainsKey(info.internalId))
			{
				var go = Utils.DuplicateGOB(gameObject, kingdomTarget.transform);
				go.transform.localPosition = appearancePosition;
				// The copy is shrunk to one hundredth scale and placed at appearancePosition.
				go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				var decorationVfx = go.GetComponent<CityDecorationVFX>();
				// The decoration is built from the item's Param1 and the city level. Its callback
				// only marks the view dirty.
				decorationVfx.UpdateUI(info.Param1, PlayerData.inst.playerCityData.level, () =>
					{
						_decorationDirty = true;
					});

				EffectSwitch.SetState(kingdomTarget, EffectSwitch.State.ForceClose);

				using (Dictionary<long, CityDecorationVFX>.Enumerator iterator = _decorationDic.GetEnumerator())
				{
					while (iterator.MoveNext())
						NGUITools.SetActive(iterator.Current.Value.gameObject, false);
				}

				// A later load of an item that is already cached is skipped above, so the key
				// is new here.
				_decorationDic.Add(info.internalId, decorationVfx);
			}
		});
	}

	private void Update()
	{
		if (_decorationDirty)
		{
			_decorationDirty = false;
			EffectSwitch.SetState(kingdomTarget, EffectSwitch.State.ForceClose);
		}
	}

	/// <summary>
	/// Clears and destroys each cached decoration, then destroys kingdomTarget.
	/// </summary>
	public void Dispose()
	{
		using (var itor = _decorationDic.GetEnumerator())
		{
			while (itor.MoveNext())
			{
				var decoration = itor.Current.Value;
				decoration.Clear();
				Destroy(decoration.gameObject);

				decoration = null;
			}
		}

		Destroy(kingdomTarget);
	}
}
