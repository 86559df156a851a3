/*
 * Keeps a target in step with a source that yields its latest value directly. The static factory
 * only constructs the binding. Subscription happens when Bind is called on the base class.
 * UpdateTarget reads the source synchronously and pushes the value through the base class dispatch
 * to the target.
 */
using System.Diagnostics;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Contains methods for creating bindings.
    /// </summary>
    public static class Binding
    {
        /// <summary>
        /// Creates a new <see cref="Binding{T}" />.
        /// </summary>
        /// <param name="source">The <see cref="IBindingSource{T}"/> that represents the binding source.</param>
        /// <param name="target">The <see cref="IBindingTarget{T}"/> that represents the binding target to create the binding with.</param>
        /// <typeparam name="T">The type of the value being bound.</typeparam>
        /// <returns>The <see cref="Binding{T}"/> between the source and target.</returns>
        public static Binding<T> Create<T>(IBindingSource<T> source, IBindingTarget<T> target)
        {
            // The binding starts unbound, and nothing flows until Bind is called on it.
            return new Binding<T>(source, target);
        }
    }

    /// <summary>
    /// Represents a binding between a source of type <typeparamref name="T"/> and a target of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of data that is bound from source to target.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public sealed class Binding<T> : BindingBase<T>
    {
        /// <summary>
        /// This is a typed copy of the source held by the base class, giving access to a
        /// synchronous LatestValue.
        /// </summary>
        private readonly IBindingSource<T> _source;

        /// <summary>
        /// Initializes a new instance of the <see cref="Binding{T}"/> class.
        /// </summary>
        /// <param name="source">The source <see href="Dratavo.Bindings.IBindingSource`1"/>.</param>
        /// <param name="target">The target <see href="Dratavo.Bindings.IBindingTarget`1"/>.</param>
        /// <param name="dispatcher">The dispatcher of the target updates; null takes the manager's default.</param>
        public Binding(IBindingSource<T> source, IBindingTarget<T> target, IBindingDispatcher dispatcher = null)
            : base(source, target, dispatcher)
        {
            _source = source;
        }

        /// <summary>
        /// Performs an immediate update of the target based on the value of the binding's source.
        /// </summary>
        public sealed override void UpdateTarget()
        {
            // The current value is read on the calling thread. Whether the target sees it at once
            // depends on the dispatcher captured when the binding was constructed.
            DispatchOnValueChanged(_source.LatestValue);
        }
    }
}
