/// <summary>
/// Two plain enums whose values run upward from zero.
/// </summary>
public enum
ENUM_BUTTON_PRESS_TYPE
{
	E_NONE = 0,
	E_WISH = 1,
	E_GETMORE_CHEST = 2,
	E_GETMORE_KEY = 3,
}

public enum
ENUM_CHEST_VIEW_TYPE
{
	E_ALL = 0,
	E_CHEST = 1,
	E_REWARD = 2,
}

