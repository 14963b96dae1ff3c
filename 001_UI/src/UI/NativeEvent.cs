/*
 * Native event kinds: NONE is zero, followed by three CMS notifications.
 */
namespace UI
{
	public enum NativeEvent
	{
		NONE,
		CMS_NEWS_NOTIFY,
		CMS_SHARE_NOTIFY,
		CMS_GIFT_NOTIFY
	}
}
