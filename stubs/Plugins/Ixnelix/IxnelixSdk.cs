// Stand-in for the publisher's Ixnelix SDK (native account/analytics bridge): no native side here;
// the user events it would report are written to the log.
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixSdk
	{
		static IxnelixSdk sInstance;

		public static IxnelixSdk Instance
		{
			get
			{
				if (sInstance == null) sInstance = new IxnelixSdk();
				return sInstance;
			}
		}

		/// <summary>
		/// Whether the native SDK is there: never, off a device.
		/// </summary>
		public bool IsSdkInstalled () { return false; }

		public void LogNewUser (string uid) { Debug.Log("ixnelix: new user " + uid); }

		public void LogUserLogin (string uid) { Debug.Log("ixnelix: login " + uid); }
	}
}
