/*
 * Pairs a root object with an expression path that starts at it. Concat and the data-context
 * binding sources consume this pair to build longer paths from the same root. Both values are
 * stored as given, without checks. Private setters keep them fixed after construction.
 */
using System;
using System.Linq.Expressions;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Contains methods for creating data contexts.
    /// </summary>
    public static class DataContext
    {
        /// <summary>
        /// Creates a data context from the specified source and property path.
        /// </summary>
        /// <typeparam name="TFrom">The type of the source.</typeparam>
        /// <typeparam name="TTo">The type at the end of the property path.</typeparam>
        /// <param name="source">The source object.</param>
        /// <param name="path">The property path.</param>
        /// <returns>A data context for the specified source and property path.</returns>
        public static DataContext<TFrom, TTo> Create<TFrom, TTo>(TFrom source, Expression<Func<TFrom, TTo>> path)
        {
            // Type arguments come from the arguments, so a caller with a person object can write
            // DataContext.Create(person, p => p.Address).
            return new DataContext<TFrom, TTo>(source, path);
        }
    }

    /// <summary>
    /// Pairs a source object with a property path that starts at that source.
    /// </summary>
    /// <typeparam name="TFrom">The type of data that is being bound from.</typeparam>
    /// <typeparam name="TTo">The type of data that is being bound to.</typeparam>
    public class DataContext<TFrom, TTo> : IDataContext<TFrom, TTo>
    {
        /// <summary>
        /// Gets the source object.
        /// </summary>
        public TFrom Source { get; private set; }

        /// <summary>
        /// Gets the property path.
        /// </summary>
        public Expression<Func<TFrom, TTo>> Path { get; private set; }

        /// <summary>
        /// Creates a new data context from the specified source and property path.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <param name="path">The property path.</param>
        public DataContext(TFrom source, Expression<Func<TFrom, TTo>> path)
        {
            // A null source is stored as it is, and there is no check on either argument.
            Source = source;
            Path = path;
        }
    }
}
