namespace SELBETO
{
    /// <summary>
    /// 记录视图当前绑定的 ViewModel（VMUIViewBase 在切换 BindingContext 时调用）
    /// </summary>
    public class PropertyBinder<T> where T : ViewModelBase
    {
        private T mViewModel;

        /// <summary>
        /// The model the next Bind is meant for.
        /// </summary>
        public T ViewModel
        {
            set { mViewModel = value; }
        }

        /// <summary>
        /// Makes _viewModel the bound model. A null model binds nothing.
        /// </summary>
        public void Bind(T _viewModel)
        {
            if (_viewModel != null)
            {
                mViewModel = _viewModel;
            }
        }

        /// <summary>
        /// Releases _viewModel if it is the bound model.
        /// </summary>
        public void Unbind(T _viewModel)
        {
            if (_viewModel != null && ReferenceEquals(mViewModel, _viewModel))
            {
                mViewModel = null;
            }
        }
    }
}
