/*
 * Holds the lifecycle shared by every binding. It validates source and target and captures the
 * given dispatcher, else the manager's default one, at construction. On Bind it subscribes to the
 * source's change event through a per-instance delegate wrapper, registers with the manager and can
 * update the target at once. Each value goes through the dispatcher to the target. When the target
 * reports it could not take a value, the binding marks its target as collected and unbinds, so a
 * later manager sweep can drop it. Bind and Unbind share one lock and do nothing when repeated.
 */
using System;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Represents a binding between a source of type <typeparamref name="T"/> and a target of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of data that is bound from source to target.</typeparam>
    public abstract class BindingBase<T> : IBinding, IBindingManagerBinding
    {
        /// <summary>
        /// Serializes the _isBound check with subscribing, unsubscribing and manager registration,
        /// so concurrent Bind and Unbind calls cannot interleave those steps.
        /// </summary>
        private readonly object _lock = new object();

        private readonly IBindingSourceBase<T> _source;
        private readonly IBindingTarget<T> _target;

        private readonly IBindingDispatcher _dispatcher;

        /// <summary>
        /// Built once per instance. Bind and Unbind both use this same instance's Invoke as the
        /// handler, so the two delegates compare equal and the removal in Unbind matches the
        /// earlier addition.
        /// </summary>
        private readonly WeakDelegate<T> _dispatchOnValueChanged;

        private bool _isBound;

        /// <summary>
        /// There is one such delegate per closed type T, shared by every binding of that T, and it
        /// takes the binding as its first argument.
        /// </summary>
        private static readonly Action<BindingBase<T>, T> UnboundDispatchOnValueChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingBase"/> class.
        /// </summary>
        /// <param name="source">The source <see href="Dratavo.Bindings.IBindingSource`1"/>.</param>
        /// <param name="target">The target <see href="Dratavo.Bindings.IBindingTarget`1"/>.</param>
        /// <param name="dispatcher">The dispatcher of the target updates; null takes the manager's default.</param>
        protected BindingBase(IBindingSourceBase<T> source, IBindingTarget<T> target, IBindingDispatcher dispatcher = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            _source = source;
            _target = target;

            // The dispatcher is read once here, so a later change to the manager's
            // DefaultBindingDispatcher affects only bindings created afterwards.
            _dispatcher = dispatcher ?? BindingManager.Instance.DefaultBindingDispatcher;

            _dispatchOnValueChanged = WeakDelegate.Create(this, UnboundDispatchOnValueChanged);
        }

        static BindingBase()
        {
            // A static constructor runs once per closed type T before first use, so all bindings
            // of that T share this delegate.
            UnboundDispatchOnValueChanged = UnboundDelegate.Create<BindingBase<T>, T>(x => x.DispatchOnValueChanged);
        }

        /// <summary>
        /// Gets a value indicating whether this binding is bound.
        /// </summary>
        /// <returns>A value indicating whether this binding is bound.</returns>
        public bool IsBound
        {
            get
            {
                return _isBound;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this binding's target has been garbage collected.
        /// </summary>
        /// <returns>A value indicating whether this binding's target has been garbage collected.</returns>
        public bool IsTargetGarbageCollected { get; private set; }

        /// <summary>
        /// Performs an immediate update of the target based on the value of the binding's source.
        /// </summary>
        public abstract void UpdateTarget();

        /// <summary>
        /// Binds the source to the target. Calling this method multiple times has no effect.
        /// </summary>
        /// <param name="deferUpdateTarget">A flag indicating whether to automatically perform an immediate update of the target after the binding is created.</param>
        public void Bind(bool deferUpdateTarget = false)
        {
            lock (_lock)
            {
                // A repeated call returns here, so the handler is attached at most once per bound
                // period.
                if (_isBound)
                {
                    return;
                }

                _source.ValueChanged += _dispatchOnValueChanged.Invoke;

                // Registration lets the manager find this binding and drop it once its target is
                // reported collected.
                BindingManager.Instance.Add(this);

                // Marked bound before the first update, so a target that refuses it can unbind.
                _isBound = true;

                if (!deferUpdateTarget)
                {
                    // With the default dispatcher this updates the target synchronously while the
                    // lock is still held.
                    UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Unbinds the source from the target. After unbinding, no further calls to transforms are made and the target will not reprsent the source.
        /// </summary>
        public void Unbind()
        {
            lock (_lock)
            {
                if (!_isBound)
                {
                    return;
                }

                // Removal returns false without error if a sweep has already dropped the binding.
                BindingManager.Instance.Remove(this);

                _source.ValueChanged -= _dispatchOnValueChanged.Invoke;

                _isBound = false;
            }
        }

        /// <summary>
        /// The method to be called each time the binding source is changed. The will cause the binding's transform property to be called with the new value.
        /// </summary>
        /// <param name="value">The new value of <typeparamref name="T"/> that has changed.</param>
        protected void DispatchOnValueChanged(T value)
        {
            // The closure captures value, and the dispatcher decides when and on which thread
            // OnValueChanged runs.
            _dispatcher.BeginInvoke(() => OnValueChanged(value));
        }

        private void OnValueChanged(T value)
        {
            bool didSet = _target.OnValueChanged(value);

            // A false result from the target is read as its target object having been collected.
            // The flag set here is what the manager's sweep checks, and the binding then unbinds
            // itself.
            IsTargetGarbageCollected = !didSet;

            if (!didSet)
            {
                Unbind();
            }
        }

        /// <summary>
        /// Gets a debugger display string for the binding.
        /// </summary>
        /// <returns></returns>
        public string DebugInfo
        {
            get
            {
                // The debugger shows this string for Binding and AsyncBinding through their
                // DebuggerDisplay attribute.
                return string.Format("[Binding: Source={0}, Target={1}]", _source.DebugInfo, _target.DebugInfo);
            }
        }
    }
}
