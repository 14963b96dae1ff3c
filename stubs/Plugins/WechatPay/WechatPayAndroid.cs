// Stand-in for the WeChat Pay Android bridge (the WeChat app on the device): no WeChat app is
// installed on this machine, so WeChat payment is never supported and nothing can be paid through it.
public class WechatPayAndroid
{
	static WechatPayAndroid sInstance;

	public static WechatPayAndroid Instance
	{
		get
		{
			if (sInstance == null) sInstance = new WechatPayAndroid();
			return sInstance;
		}
	}

	public bool CallWechatIsPaymentSupported()
	{
		return false;
	}
}
