// Stand-in for UniRx: the game names the namespace but calls nothing in it.
namespace UniRx
{
	public struct Unit { }
}
