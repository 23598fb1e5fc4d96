// Stand-in for the Loxodon framework namespaces that src imports without using anything from them: plain stand-in.
// The project's own MVVM/messaging/context types (ObservableList, ViewModelBase, IMessenger, Context ...) are NOT declared here.
namespace Loxodon.Framework.Binding
{
    /// <summary>Target of a `using DataBinding = ...` alias in src; never used otherwise.</summary>
    public class DataBinding
    {
    }
}

namespace Loxodon.Framework.Binding.Builder
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Binding.Contexts
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Binding.Enums
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Binding.ViewStates
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Commands
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Contexts
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Localizations
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Localizations.Formats.Xml
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Messaging
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Observables
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Services
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.ViewModels
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Views
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Framework.Views.Lifecycle
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Loxodon.Update.BundleUpdater
{
    /// <summary>Keeps the namespace declared; nothing from it is used.</summary>
    internal static class NamespacePlaceholder { }
}
