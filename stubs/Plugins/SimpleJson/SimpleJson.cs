// Stand-in for SimpleJson: the game names the namespace but calls nothing in it.
namespace SimpleJson
{
	public static class SimpleJson { }
}
