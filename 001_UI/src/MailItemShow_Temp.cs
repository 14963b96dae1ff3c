/*
 * Shows the items attached to a mail. From param["data"]["item_show"]["item"], a table of item id
 * to count, each pair is parsed into a reward pair, the pool supplies that many icon components,
 * and each icon is fed its item and count. The object is hidden when the item_show key is absent,
 * and the grid is repositioned in every case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DB;

public class 
MailItemShow_Temp:
	MonoBehaviour
{
	public UIGrid grid;
	public PrefabPool prefabPool;

	public void
	SetData(Hashtable param)
	{
		Hashtable temp = null;

		bool bIsShow = false;
		if (param != null && param.ContainsKey("data"))
		{ 
			temp = param["data"] as Hashtable;
			if (temp != null)
			{
				bIsShow = temp.ContainsKey("item_show");
			}
		}
		NGUITools.SetActive(this.gameObject, bIsShow);

		if (bIsShow)
		{
			List<Reward.RewardsValuePair> RewardsValueList = new List<Reward.RewardsValuePair>();
			Hashtable itemShow = temp["item_show"] as Hashtable;
			if (itemShow != null)
			{ 
				itemShow = itemShow["item"] as Hashtable;
				if (itemShow != null)
				{
					// Hashtable enumeration order is unspecified, so icon order need not match the
					// mail data.
					IDictionaryEnumerator enumerator = itemShow.GetEnumerator();
					while (enumerator.MoveNext())
					{
						long itemId = 0;
						DatabaseTools.UpdateData (enumerator.Key.ToString(), ref itemId);

						int value = 0;
						DatabaseTools.UpdateData (enumerator.Value.ToString(),ref value);

						Reward.RewardsValuePair itemvalue = new Reward.RewardsValuePair(itemId,value);
						RewardsValueList.Add(itemvalue);
					}
				}

				List<ItemStaticInfoComponent> itemIcons = null;
				int cnt = RewardsValueList.Count;
				prefabPool.GetSpawnCount<ItemStaticInfoComponent>(cnt, ref itemIcons, true);
				for (int i = 0; i < cnt; ++ i)
				{
					itemIcons[i].SetData(RewardsValueList[i].internalID, RewardsValueList[i].value, null);
				}
			}
		}

		grid.Reposition();
	}
}
