/*
 * Names two ground shapes: Diamond is pinned to zero, and Rectangle follows as one.
 */
namespace IxneLix.Map.Sample
{
	public enum GroundShape
	{
		Diamond = 0,
		Rectangle
	}
}
