/*
 * Covariant source contracts: a base with a ValueChanged event and debug text, and a variant
 * adding a synchronous LatestValue.
 */
using System;

namespace Dratavo.Bindings
{
    public interface IBindingSourceBase<out T>
    {
        event Action<T> ValueChanged;

        string DebugInfo { get; }
    }

    public interface IBindingSource<out T> : IBindingSourceBase<T>
    {
        T LatestValue { get; }
    }
}
