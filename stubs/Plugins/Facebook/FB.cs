// Stand-in for the Facebook SDK (Facebook.Unity): the game names the namespace but calls nothing in it.
namespace Facebook.Unity
{
	public static class FB { }
}
