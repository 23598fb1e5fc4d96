/*
 * A view bound to a view model. Assigning BindingContext hands the model to the binder and stores
 * it in a bindable property, whose change handler unbinds the old model and binds the new one.
 */
namespace SELBETO.UI
{
    public class VMUIViewBase<T> : UIViewBase where T : ViewModelBase
    {
        protected readonly  PropertyBinder<T> Binder = new PropertyBinder<T>();

        public readonly BindableProperty<T> ViewModelProperty =  new BindableProperty<T>();

        public VMUIViewBase()
        {
            ViewModelProperty.OnValueChanged += OnBindingContextChanged;
        }

        public T BindingContext
        {
            get { return ViewModelProperty.Value; }
            set
            {
                Binder.ViewModel = value;
                ViewModelProperty.Value = value;
            }
        }

        public virtual void OnBindingContextChanged(T oldValue, T newValue)
        {
            Binder.Unbind(oldValue);
            Binder.Bind(newValue);
        }

        public override void Dispose()
        {
            // BindingContext must be non-null here, since it is disposed before being cleared.
            base.Dispose();         
            BindingContext.Dispose();   
            BindingContext = null;
            ViewModelProperty.OnValueChanged = null;
        }
    }
}
