// Stand-in for the Ixnelix SDK's payment side (the store): it keeps the currency whitelist it is
// given and completes no purchase: every buy is answered unpaid.
using System;
using System.Collections;

namespace Ixnelix
{
	public class IxnelixPayment
	{
		static IxnelixPayment sInstance;

		public static IxnelixPayment Instance
		{
			get
			{
				if (sInstance == null) sInstance = new IxnelixPayment();
				return sInstance;
			}
		}

		public ArrayList CurrencyWhitelist { get; private set; }

		public void SetCurrencyWhitelist (ArrayList list) { CurrencyWhitelist = list; }

		public void BuyProduct (string productId, string payload, Action<bool> onResult) { onResult(false); }
	}
}
