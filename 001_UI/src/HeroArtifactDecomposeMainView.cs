/*
 * Previews the decomposition of a hero artifact. It shows the artifact, its tier and whether it is
 * equipped, then merges its materials into one entry per item and shows them as icons. The same
 * merged totals are queued into RewardsCollectionAnimator, after it is cleared, so that a later
 * collection call can animate them.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroArtifactDecomposeMainView : MonoBehaviour
{
	public ItemStaticInfoComponent itemComponent;
	public UITexture subscriptTexture;
	public UILabel stageLabel;
	public GameObject equipedObj;

	public UIGrid grid;
	public PrefabPool prefabPool;
	public UIScrollView scrollView;
	private List<Icon> _iconItemList;

	public void SetData(HeroArtifactDataVO dataVO)
	{
		itemComponent.SetData(dataVO.HeroArtifactInfo.itemInternalId);
		BuilderFactory.Instance.Build(subscriptTexture, dataVO.HeroArtifactInfo.SubscriptImage);
		stageLabel.text = Utils.XLAT("help_weapon_quality_tier", 0, dataVO.HeroArtifactInfo.stage);
		NGUITools.SetActive(equipedObj, dataVO.IsEquiped);

		// Maps item internal ID to the summed amount.
		Dictionary<long, int> newMaterials = new Dictionary<long, int>();

		List<Materials.MaterialElement> strongholdList = dataVO.HeroArtifactInfo.Materials.GetMaterials();

		for (int i = 0; i < strongholdList.Count; i++)
		{
			AddMaterialElement(strongholdList[i], ref newMaterials);
		}

		int cnt = newMaterials.Count;
		// One icon is filled per distinct item, in dictionary enumeration order.
		prefabPool.GetSpawnCount<Icon>(cnt, ref _iconItemList, true);

		var itor = newMaterials.GetEnumerator();
		int index = 0;

		while (itor.MoveNext())
		{
			long internalId = itor.Current.Key;
			int num = itor.Current.Value;
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(internalId);
			_iconItemList[index].FeedData(new IconData(info.ImagePath, new string[] { info.LocName, num.ToString() }));
			index ++;
		}

		grid.Reposition();
		scrollView.ResetPosition();

		RewardsCollectionAnimator.Instance.Clear();
		// A second pass over the same totals queues reward data for the collection animation.
		itor = newMaterials.GetEnumerator();

		while (itor.MoveNext())
		{
			long internalId = itor.Current.Key;
			int num = itor.Current.Value;
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(internalId);
			ItemRewardInfo.Data data = new ItemRewardInfo.Data();
			data.icon = info.ImagePath;
			data.count = num;
			RewardsCollectionAnimator.Instance.items.Add(data);
		}
	}

	/// <summary>
	/// Zero or negative amounts are skipped and repeats are summed. For example, (A, 3), (B, 2),
	/// (A, 4) gives A = 7 and B = 2. Amounts are cast to int.
	/// </summary>
	private void AddMaterialElement(Materials.MaterialElement element, ref Dictionary<long, int> materials)
	{
		if (element.amount > 0)
		{
			if (!materials.ContainsKey(element.internalID))
			{
				materials.Add(element.internalID, (int)element.amount);
			}
			else
			{
				materials[element.internalID] += (int)element.amount;
			}
		}
	}

}
