using System;
using System.Linq.Expressions;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Creates a binding, like any other PropertyPath-based binding source would, but specifies a null handling dynamic
    /// source in the middle of the property path.
    /// </summary>
    /// <typeparam name="TFrom">The type of data that is being bound from.</typeparam>
    /// <typeparam name="TDataContext">The type underlying the data context for this binding.</typeparam>
    /// <typeparam name="TTo">The type of data that is being bound to.</typeparam>
    public class BindingSource<TFrom, TDataContext, TTo> : BindingSource<TFrom, TTo>
    {
        /// <summary>
        /// Create a new BindingSource using the specified data context and value.
        /// </summary>
        /// <param name="dataContext">The <see cref="IDataContext`2"/>.</param>
        /// <param name="path">The <see cref="Expression`1"/> that describes the value being retrieved.</param>
        public BindingSource(IDataContext<TFrom, TDataContext> dataContext, Expression<Func<TDataContext, TTo>> path)
            : base(dataContext.Source, ExpressionUtility.ComposePropertyPaths(dataContext.Path, path, false))
        {
        }

        /// <summary>
        /// Create a new BindingSource using the specified data context, value, sourceNullValue, and fallbackValue.
        /// </summary>
        /// <param name="dataContext">The <see cref="IDataContext`2"/>.</param>
        /// <param name="path">The <see cref="Expression`1"/> that describes the value being retrieved.</param>
        /// <param name="sourceNullValue">The value to pass down if the source is null.</param>
        /// <param name="fallbackValue">The value to pass down if the value is null.</param>
        public BindingSource(IDataContext<TFrom, TDataContext> dataContext, Expression<Func<TDataContext, TTo>> path, TTo sourceNullValue, TTo fallbackValue)
            : base(dataContext.Source, ExpressionUtility.ComposePropertyPaths(dataContext.Path, path, false), sourceNullValue, fallbackValue)
        {
        }
    }
}
