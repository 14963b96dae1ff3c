// Stand-in for the Unity engine (UnityEngine.GUIUtility): the clipboard, kept in memory.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
