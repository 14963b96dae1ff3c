/*
 * Shop categories: NONE is set to -1, so NORMAL is zero and SPECIAL is one.
 */
namespace UI
{
	public enum ENUM_SHOP_CATEGORY
	{
		NONE = -1,
		NORMAL,
		SPECIAL
	}
}
