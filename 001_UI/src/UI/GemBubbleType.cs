/*
 * Gem bubble kinds: None is zero and so the default, followed by three cases prefixed First.
 */
namespace UI
{
	public enum GemBubbleType
	{
		None,
		FirstGemHandbookCanActivate,
		FirstGemHandbookCanCraft,
		FirstEquipedEquipCanInlaim
	}
}
