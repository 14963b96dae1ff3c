// Stand-in for Gaia (terrain tool): the game names the namespace but calls nothing in it.
namespace Gaia
{
	public static class GaiaConstants { }
}
