// Stand-in for InfinityCode's Hex Map Generator: the game names the namespace but calls nothing in it.
namespace InfinityCode.HexMapGenerator
{
	public static class HexMapGenerator { }
}
