/*
 * Four march allocation kinds, with Normal as the zero default.
 */
namespace UI
{
	public enum MarchAllocType
	{
		Normal,
		MerlinTrials,
		DemonInvasion,
		Expedition
	}
}
