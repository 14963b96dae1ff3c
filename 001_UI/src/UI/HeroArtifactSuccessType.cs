/*
 * Tells which of two artifact actions succeeded: level-up or make.
 */
namespace UI
{
	public enum HeroArtifactSuccessType
	{
		LevelUpSuccess,
		MakeSuccess
	}
}
