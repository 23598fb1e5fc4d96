// Stand-in for the UnityEngine.Rendering and UnityEngine.Serialization namespaces (Unity engine): plain; src only imports them.
namespace UnityEngine.Rendering
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.Serialization
{
    internal static class NamespacePlaceholder { }
}
