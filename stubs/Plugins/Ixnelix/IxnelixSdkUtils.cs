// Stand-in for the Ixnelix SDK's device helpers: the OS version, time zone and language of this
// machine; the mobile device ids (IMEI, IDFA, IDFV, Android id) don't exist off a device and are empty.
using System;
using System.Globalization;

namespace Ixnelix
{
	public class IxnelixSdkUtils
	{
		static IxnelixSdkUtils sInstance;

		public static IxnelixSdkUtils Instance
		{
			get
			{
				if (sInstance == null) sInstance = new IxnelixSdkUtils();
				return sInstance;
			}
		}

		/// <summary>
		/// The device model: there is none off a device.
		/// </summary>
		public string GetDeviceType () { return string.Empty; }

		/// <summary>
		/// Passes a message to the native CMS page; there is none here, so it is written to the log.
		/// </summary>
		public void sendMessageToCmsSDK (string json) { UnityEngine.Debug.Log("ixnelix: cms " + json); }

		/// <summary>
		/// Opens the native CMS page; there is none here, so it is written to the log.
		/// </summary>
		public void ShowCMS () { UnityEngine.Debug.Log("ixnelix: show cms"); }

		public string GetOsVersion () { return Environment.OSVersion.VersionString; }

		public string GetCurrentTimeZone () { return TimeZoneInfo.Local.Id; }

		public string GetLanguage () { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }

		public string GetAndroidIMEI () { return string.Empty; }

		public string GetAndroidID () { return string.Empty; }

		public string GetIDFA () { return string.Empty; }

		public string GetIDFV () { return string.Empty; }
	}
}
