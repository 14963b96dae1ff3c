// Stand-in for the Ixnelix SDK's analytics (BI) side: no native side here; the events it would
// report are written to the log.
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixBi
	{
		static IxnelixBi sInstance;

		public static IxnelixBi Instance
		{
			get
			{
				if (sInstance == null) sInstance = new IxnelixBi();
				return sInstance;
			}
		}

		public void TraceEvent (string eventName, string json) { Debug.Log("ixnelix: event " + eventName + " " + json); }
	}
}
