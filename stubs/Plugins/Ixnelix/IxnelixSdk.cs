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

		/// <summary>
		/// The SDK's server environment ("sandbox" or "production"), set by its native configuration: none here.
		/// </summary>
		public string Environment { get { return string.Empty; } }

		/// <summary>
		/// Native windows (CMS pages...) the SDK has open over the game: none here.
		/// </summary>
		public int GetNativeWindowCount () { return 0; }

		public void LogNewUser (string uid) { Debug.Log("ixnelix: new user " + uid); }

		public void LogUserLogin (string uid) { Debug.Log("ixnelix: login " + uid); }
	}
}
