// Stand-in for the UnityEngine.Networking namespace (Unity engine): plain; src only imports it, so the namespace is declared with one internal type.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
