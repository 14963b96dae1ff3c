/*
 * Four resource-need states, with AllEnough as zero and so the default value.
 */
using IxneLix;

namespace UI
{
	public enum NeedResourceState
	{
		AllEnough,
		AllCanGold,
		ExistIAPNotGold,
		ExistNotIAPNotGold
	}
}
