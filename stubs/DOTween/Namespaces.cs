// Stand-in for DG.Tweening.Core and DG.Tweening.Plugins (namespaces imported by src, nothing used): plain stand-in.
namespace DG.Tweening.Core
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace DG.Tweening.Plugins
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}
