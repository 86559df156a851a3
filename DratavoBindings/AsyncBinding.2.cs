/*
 * Supplies a factory for asynchronous bindings. It returns a new binding that is not yet bound,
 * and the caller calls Bind to subscribe it.
 */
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
}
