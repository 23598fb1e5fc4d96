/*
 * Holds a bindable zip-path string for views bound to this view model.
 */
using Loxodon.Framework.Observables;
using Loxodon.Framework.ViewModels;

namespace SELBETO
{
    public class ModelAssetViewModel:ViewModelBase
    {
        public BindableProperty<string> zipPath = new BindableProperty<string>();
    }
}
