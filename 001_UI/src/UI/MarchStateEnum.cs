/*
 * March states: None is zero, so IDLE is one and the last state is ten.
 */
namespace UI
{
	public enum MarchStateEnum
	{
		None,
		IDLE,
		MARCH,
		STATION,
		GATHER,
		GOHOME,
		MASS,
		DISMANTLE,
		GARRISON,
		BUILD_OR_GARRISON,
		AC_BUENDING_BUILDING
	}
}
