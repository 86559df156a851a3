/*
 * Keeps a target in step with a source whose latest value comes as a task. UpdateTarget takes the
 * source's pending task and, once it completes, passes the result to the base class dispatch,
 * which sends it through the dispatcher to the target. Change notifications from the source reach
 * the same dispatch path through the base class.
 *
 * Supplies a factory for asynchronous bindings. It returns a new binding that is not yet bound,
 * and the caller calls Bind to subscribe it.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Dratavo.Bindings
{
    /// <summary/>
    public static class AsyncBinding
    {
        /// <summary>
        /// Creates a new async <see cref="Binding{T}" />.
        /// </summary>
        /// <param name="source">The <see cref="IAsyncBindingSource{T}"/> that represents the binding source.</param>
        /// <param name="target">The <see cref="IBindingTarget{T}"/> that represents the binding target to create the binding with.</param>
        /// <typeparam name="T">The type of the value being bound.</typeparam>
        /// <returns>The <see cref="Binding{T}"/> between the source and target.</returns>
        public static AsyncBinding<T> Create<T>(IAsyncBindingSource<T> source, IBindingTarget<T> target)
        {
            // The base constructor throws ArgumentNullException if source or target is null.
            return new AsyncBinding<T>(source, target);
        }
    }

    /// <summary>
    /// Represents an asynchronous binding between a source of type <typeparamref name="T"/> and a target of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of data that is bound from source to target.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public sealed class AsyncBinding<T> : BindingBase<T>
    {
        /// <summary>
        /// This is a typed copy of the source the base class stores, so LatestValue can be read as
        /// a Task&lt;T&gt; without casting.
        /// </summary>
        private readonly IAsyncBindingSource<T> _source;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncBinding"/> class.
        /// </summary>
        /// <param name="source">The source <see href="Dratavo.Bindings.IBindingSource`1"/>.</param>
        /// <param name="target">The target <see href="Dratavo.Bindings.IBindingTarget`1"/>.</param>
        public AsyncBinding(IAsyncBindingSource<T> source, IBindingTarget<T> target)
            : base(source, target)
        {
            _source = source;
        }

        /// <summary>
        /// Performs an immediate update of the target based on the value of the binding's source.
        /// </summary>
        public sealed override void UpdateTarget()
        {
            Task<T> latestValueTask = _source.LatestValue;
            // A null task means there is no value to deliver, so the target is left unchanged.
            if (latestValueTask == null)
            {
                return;
            }

            // The continuation reads t.Result, so a faulted or cancelled task throws inside the
            // continuation, the target is not updated and the error is logged.
            latestValueTask.ContinueWith(t => DispatchOnValueChanged(t.Result))
                .ContinueWith(t => Utility.Logger.Error(t.Exception, "Failed UpdateTarget."), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
