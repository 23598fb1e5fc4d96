using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 可绑定属性：值改变时通知 OnValueChanged(旧值, 新值)
    /// </summary>
    public class BindableProperty<T>
    {
        public delegate void ValueChangedHandler(T oldValue, T newValue);

        /// <summary>
        /// A plain delegate field, so views may add, remove or clear (= null) handlers.
        /// </summary>
        public ValueChangedHandler OnValueChanged;

        private T mValue;

        /// <summary>
        /// Setting an equal value (EqualityComparer of T) changes nothing and fires nothing.
        /// </summary>
        public T Value
        {
            get
            {
                return mValue;
            }
            set
            {
                if (EqualityComparer<T>.Default.Equals(mValue, value))
                {
                    return;
                }
                T oldValue = mValue;
                mValue = value;
                ValueChanged(oldValue, mValue);
            }
        }

        protected void ValueChanged(T _oldValue, T _newValue)
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(_oldValue, _newValue);
            }
        }
    }
}
