// Stand-in for the publisher's Ixnelix SDK: the priorities the SDK gives the game's own windows
// in the popup queue (a higher one opens first).
namespace Ixnelix
{
	public enum IxnelixSubPriority
	{
		NORMAL = 0,
		AUTO_OPEN = 1,
	}
}
