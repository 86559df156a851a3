/*
 * Dispatcher contract: Invoke runs a Func and returns its value; BeginInvoke takes an Action with
 * no result.
 */
using System;

namespace Dratavo.Bindings
{
    public interface IBindingDispatcher
    {
        T Invoke<T>(Func<T> operationToDispatch);
        void BeginInvoke(Action operationToDispatch);
    }
}
