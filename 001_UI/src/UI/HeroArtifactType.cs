/*
 * Artifact kinds: None is -1 and All is zero, so the eight weapon types run from one to eight.
 */
namespace UI
{
	public enum HeroArtifactType
	{
		None = -1,
		All,
		Sword,
		Pike,
		Hammer,
		Dagger,
		Bow,
		Halberd,
		Staff,
		Axe
	}
}
