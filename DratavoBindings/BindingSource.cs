/*
 * Offers factory methods for property-path binding sources. Callers name the source object and a
 * lambda path, and the compiler infers both type parameters. The second overload also takes the
 * values to use when the source is null and when the property value is null.
 */
using System;
using System.Linq.Expressions;
namespace Dratavo.Bindings
{
    /// <summary>
    /// A utility class that provides access to binding source API.
    /// </summary>
    public static class BindingSource
    {
        /// <summary>
        /// Creates a binding source from the specified source and property.
        /// </summary>
        /// <typeparam name="TFrom">The type of the binding source.</typeparam>
        /// <typeparam name="TTo">The type of the binding property to bind to.</typeparam>
        /// <param name="source">The source from which to create the binding source.</param>
        /// <param name="property">The path to the property to bind to.</param>
        /// <returns>A binding source from the specified source and property.</returns>
        public static BindingSource<TFrom, TTo> Create<TFrom, TTo>(
            TFrom source,
            Expression<Func<TFrom, TTo>> property)
        {
            // For example, BindingSource.Create(person, p => p.Name) infers TFrom as person's type
            // and TTo as string.
            return new BindingSource<TFrom, TTo>(source, property);
        }

        /// <summary>
        /// Creates a binding source from the specified source and property, with fallback values to specify if the source
        /// or the property value in the binding path are null.
        /// </summary>
        /// <typeparam name="TFrom">The type of the binding source.</typeparam>
        /// <typeparam name="TTo">The type of the binding property to bind to.</typeparam>
        /// <param name="source">The source from which to create the binding source.</param>
        /// <param name="property">The path to the property to bind to.</param>
        /// <param name="sourceNullValue">The value to bind to if the source object being bound from is null.</param>
        /// <param name="fallbackValue">The fallback value to return if the value of the property is null.</param>
        /// <returns>A binding source from the specified source and property, with the specified fallback values.</returns>
        public static BindingSource<TFrom, TTo> Create<TFrom, TTo>(
            TFrom source,
            Expression<Func<TFrom, TTo>> property,
            TTo sourceNullValue,
            TTo fallbackValue)
        {
            // Both extra values must already be of type TTo. For an int property they are ints,
            // for example -1 for a null source and 0 as the fallback.
            return new BindingSource<TFrom, TTo>(source, property, sourceNullValue, fallbackValue);
        }
    }
}
