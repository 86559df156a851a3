/*
 * Pairs a source object with an expression tree selecting the bound value from it.
 */
using System;
using System.Linq.Expressions;

namespace Dratavo.Bindings
{
    public interface IDataContext<TFrom, TTo>
    {
        TFrom Source { get; }
        Expression<Func<TFrom, TTo>> Path { get; }
    }
}
