using System;
using System.Diagnostics.CodeAnalysis;

namespace Dratavo.Bindings
{
    /// <summary>
    /// A binding target that encapsulates a simple lambda specified at
    /// construction.
    /// </summary>
    /// <typeparam name="T">The bi-directional binding type.</typeparam>
    public class AnonymousBindingTarget<T> : IBindingTarget<T>
    {
        /// <summary>
        /// Construct the target.
        /// </summary>
        /// <param name="onValueChanged">Called on OnValueChanged.</param>
        public AnonymousBindingTarget(Action<T> onValueChanged)
        {
            if (null == onValueChanged)
                throw new ArgumentNullException("onValueChanged");
            _onValueChanged = new WeakDelegate<T>(onValueChanged);
        }

        /// <summary>
        /// Simply invokes the provided delegate on this instance.
        /// </summary>
        /// <param name="value">The new value.</param>
        public bool OnValueChanged(T value)
        {
            return _onValueChanged.TryInvoke(value);
        }

        public string DebugInfo
        {
            get
            {
                return "AnonymousBindingTarget";
            }
        }

        private readonly WeakDelegate<T> _onValueChanged;
    }
}
