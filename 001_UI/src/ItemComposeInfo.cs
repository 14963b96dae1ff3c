/*
 * Turns the recipe's parsed Reward into a lookup from ingredient internalId to count, built once
 * on first read and then reused.
 */
using System.Collections.Generic;

/// <summary>
/// 物品合成表（item_compose）的一行：材料（物品internalId -> 数量）合成出的物品与数量。
/// </summary>
public class ItemComposeInfo : BaseInfo
{
	[Config(Name = "compose_items", CustomParse = true, CustomType = typeof(Reward))]
	public Reward composeItems;
	[Config(Name = "compose_result_item_id")]
	public long compose_result_item_id;
	[Config(Name = "compose_result_item_value")]
	public long compose_result_item_value;

	Dictionary<long, int> _composeItems;

	public Dictionary<long, int> ComposeItems
	{
		get
		{
			if (_composeItems == null)
			{
				_composeItems = new Dictionary<long, int>();
				if (composeItems != null)
				{
					foreach (Reward.RewardsValuePair pair in composeItems.GetRewards())
					{
						// A repeated internalId keeps the later value instead of adding to it; a
						// null Reward leaves the lookup empty.
						_composeItems[pair.internalID] = pair.value;
					}
				}
			}
			return _composeItems;
		}
	}
}
