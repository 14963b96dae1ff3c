// Stand-in for the Ixnelix SDK's third-party (web) payment: there is no payment page here; a
// request is written to the log and nothing is paid.
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixThirdPartyPayment
	{
		static IxnelixThirdPartyPayment sInstance;

		public static IxnelixThirdPartyPayment Instance
		{
			get
			{
				if (sInstance == null) sInstance = new IxnelixThirdPartyPayment();
				return sInstance;
			}
		}

		public void pay (string channel, string productId, string payload) { Debug.Log("ixnelix: third-party pay " + channel + " " + productId + " (not paid)"); }
	}
}
