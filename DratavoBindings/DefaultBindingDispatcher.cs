/*
 * Runs each dispatched operation at once on the calling thread. The manager hands out this
 * dispatcher unless another one is assigned.
 */
using System;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Dispatches binding property change propagations to the target object.
    /// </summary>
    public class DefaultBindingDispatcher : IBindingDispatcher
    {
        /// <summary>
        /// Invokes the specified operation.
        /// </summary>
        /// <typeparam name="T">The return type of the operation.</typeparam>
        /// <param name="operationToDispatch">The delegate to perform.</param>
        /// <returns>The result from performing the operation.</returns>
        public T Invoke<T>(Func<T> operationToDispatch)
        {
            // Exceptions thrown by the operation propagate unchanged to the caller.
            return operationToDispatch();
        }

        /// <summary>
        /// Begins performing the specified operation, no return.
        /// </summary>
        /// <param name="operationToDispatch">The delegate to perform.</param>
        public void BeginInvoke(Action operationToDispatch)
        {
            // The action completes before this method returns, even though the method is named
            // BeginInvoke.
            operationToDispatch();
        }
    }
}
