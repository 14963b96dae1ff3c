// Stand-in for the UniCopipe plug-in (the device clipboard): the text lives in the engine
// stand-in's clipboard, GUIUtility.systemCopyBuffer.
public static class UniCopipe
{
	public static string Value
	{
		get { return UnityEngine.GUIUtility.systemCopyBuffer; }
		set { UnityEngine.GUIUtility.systemCopyBuffer = value; }
	}
}
