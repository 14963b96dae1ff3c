// Stand-in for the Unity engine: namespaces that the game's files name in a using directive.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering
{
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
}
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
