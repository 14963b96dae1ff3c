/// <summary>
/// Three plain int enums of bubble kinds, each with None = 0. DailyTaskBubbleType's values are not
/// contiguous (0-3, 5, 6, 40-43, 70-72), so they cannot be treated as a dense range.
/// </summary>
public enum
ArfifactBubbleType
{
	None = 0,
	FirstArfifactHandbookCanActivate = 1,
	FirstArfifactHandbookCanCraft = 2,
	FirstArfifactSlotCanInlaim = 3,
}

public enum
DailyTaskBubbleType
{
	None = 0,
	MerlinGift = 1,
	GiftGet = 2,
	DailyGift = 3,
	BarracksTrained = 40,
	StablesTrained = 41,
	RangeTrained = 42,
	WorkshopTrained = 43,
	HeroRecruit = 5,
	MerlinTrialReward = 6,
	BarracksIdle = 70,
	StablesIdle = 71,
	RangeIdle = 72,
}

public enum
DragonEmblemBubbleType
{
	None = 0,
	FirstDragonEmblemHandbookCanActivate = 1,
	FirstDragonEmblemHandbookCanCraft = 2,
	FirstDragonEmblemSlotCanInlaim = 3,
}
