/*
 * Provides the fluent surface for building bindings. Concat extends a data context's path. The
 * Convert and AddConverter overloads wrap a source in a converting proxy, and the Bind overloads
 * create a binding and bind it at once. A typical chain wraps a property source with Convert,
 * which subscribes the proxy to the inner source, then calls Bind with a delegate or target. Bind
 * builds a Binding or an AsyncBinding, subscribes it and pushes the current value. Overload
 * resolution on the source interface decides which binding type is built.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Extension methods for <see cref="Binding{T}"/>.
    /// </summary>
    public static class BindingExtensions
    {
        /// <summary>
        /// Concatenates the <paramref name="propertyPath"/> onto the previous property path.
        /// </summary>
        /// <typeparam name="TFrom">The type of data that is bound from source.</typeparam>
        /// <typeparam name="TDataContext">The type of data that is in this <see href="Dratavo.Bindings.IDataContext`2"/>.</typeparam>
        /// <typeparam name="TTo">The type of data that is bound to target.</typeparam>
        /// <param name="dataContext">The data context.</param>
        /// <param name="propertyPath">The property path.</param>
        /// <returns>A new data context with the specified <paramref name="propertyPath"/>.</returns>
        public static IDataContext<TFrom, TTo> Concat<TFrom, TDataContext, TTo>(
            this IDataContext<TFrom, TDataContext> dataContext,
            Expression<Func<TDataContext, TTo>> propertyPath)
        {
            // Both arguments are checked before any path work is done.
            if (dataContext == null)
            {
                throw new ArgumentNullException("dataContext");
            }

            if (propertyPath == null)
            {
                throw new ArgumentNullException("propertyPath");
            }

            // We don't want to allow the null checks for intermediate dereferences to continue any further, because we virtually
            // guarantee that when we do the concatenation, it's going to be warping around an object we created.
            var concatPropertyPath = ExpressionUtility.ComposePropertyPaths(dataContext.Path, propertyPath, true);
            // The result keeps dataContext's source object and replaces only the path. The new
            // context still starts from the same root while its value type becomes TTo.
            return new DataContext<TFrom, TTo>(dataContext.Source, concatPropertyPath);
        }

        // --- Convert ---

        /// <summary>
        /// Creates a new binding using the specified converter.
        /// </summary>
        /// <typeparam name="TFrom">The type of data that is converted from.</typeparam>
        /// <typeparam name="TTo">The type of data that is converted to.</typeparam>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A binding source like the source, but that also performs the transform function before passing down the value.</returns>
        public static IBindingSource<TTo> AddConverter<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, Func<TFrom, TTo> convert)
        {
            // Wrapping the delegate fails before any proxy exists. A null delegate throws
            // ArgumentNullException, and a delegate bound to an object throws ArgumentException.
            var converter = new AnonymousConverter<TFrom, TTo>(convert);

            // The proxy subscribes to bindingSource in its constructor, so it is already listening
            // when returned, even if nothing ever binds to it.
            return new ConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        /// <summary>
        /// Creates a new binding using the specified converter.
        /// </summary>
        /// <typeparam name="TFrom">The type of data that is converted from.</typeparam>
        /// <typeparam name="TTo">The type of data that is converted to.</typeparam>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="converter">A <see cref="Dratavo.Bindings.IConverter`2"/> transform from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A binding source like the source, but that also performs the transform function before passing down the value.</returns>
        public static IBindingSource<TTo> AddConverter<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, IConverter<TFrom, TTo> converter)
        {
            // The proxy constructor rejects a null converter with ArgumentNullException.
            return new ConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        /// <summary>
        /// Converts the source binding to a target type using the provided lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of the source.</typeparam>
        /// <typeparam name="TTo">The type of the target.</typeparam>
        /// <param name="bindingSource">The source.</param>
        /// <param name="convert">The function that converts the source to the target.</param>
        /// <returns>A converter binding source.</returns>
        public static IBindingSource<TTo> Convert<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, Func<TFrom, TTo> convert)
        {
            // This is built the same way as AddConverter with a delegate. A failure inside the
            // delegate later yields default(TTo) rather than an exception.
            var converter = new AnonymousConverter<TFrom, TTo>(convert);

            // Converted values are raised synchronously, inside the inner source's change
            // notification.
            return new ConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        /// <summary>
        /// Converts the source binding to a target type using the provided converter.
        /// </summary>
        /// <typeparam name="TFrom">The type of the source.</typeparam>
        /// <typeparam name="TTo">The type of the target.</typeparam>
        /// <param name="bindingSource">The source.</param>
        /// <param name="converter">The converter that converts the source to the target.</param>
        /// <returns>A converter binding source.</returns>
        public static IBindingSource<TTo> Convert<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, IConverter<TFrom, TTo> converter)
        {
            // If this converter throws, the proxy catches the exception, logs it and passes
            // default(TTo) on.
            return new ConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        /// <summary>
        /// Converts the source binding to a target type using the provided lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of the source.</typeparam>
        /// <typeparam name="TTo">The type of the target.</typeparam>
        /// <param name="bindingSource">The source.</param>
        /// <param name="convert">The function that converts the source to the target.</param>
        /// <returns>An async converter binding source.</returns>
        public static IAsyncBindingSource<TTo> Convert<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, Func<TFrom, Task<TTo>> convert)
        {
            // The converter's output type is Task<TTo>, so its failure fallback is a null task,
            // which the async proxy skips without raising anything.
            var converter = new AnonymousConverter<TFrom, Task<TTo>>(convert);

            // Overload resolution picks this form whenever the delegate returns a task. The result
            // must then be bound through the IAsyncBindingSource overloads of Bind.
            return new AsyncConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        /// <summary>
        /// Converts the source binding to a target type using the provided converter.
        /// </summary>
        /// <typeparam name="TFrom">The type of the source.</typeparam>
        /// <typeparam name="TTo">The type of the target.</typeparam>
        /// <param name="bindingSource">The source.</param>
        /// <param name="converter">The converter that converts the source to the target.</param>
        /// <returns>An async converter binding source.</returns>
        public static IAsyncBindingSource<TTo> Convert<TFrom, TTo>(this IBindingSource<TFrom> bindingSource, IConverter<TFrom, Task<TTo>> converter)
        {
            // Inside the proxy, a synchronous throw from this converter becomes a task holding
            // default(TTo).
            return new AsyncConverterBindingSourceProxy<TFrom, TTo>(bindingSource, converter);
        }

        // --- Bind ---

        /// <summary>
        /// Creates a binding between the target and the source.
        /// </summary>
        /// <typeparam name="T">The type of data being bound.</typeparam>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="dispatcher">The dispatcher to use when dispatching the update target.</param>
        /// <returns></returns>
        public static IBinding Bind<T>(this IBindingTarget<T> target, IBindingSource<T> source, IBindingDispatcher dispatcher = null)
        {
            // This builds and binds a synchronous Binding as the source-first overload does, with the
            // requested dispatcher, or the manager's default one when none is given.
            var binding = new Binding<T>(source, target, dispatcher);
            binding.Bind(false);
            return binding;
        }

        /// <summary>
        /// Creates a binding between the target and the source.
        /// </summary>
        /// <typeparam name="T">The type of data being bound.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="onValueChanged">The delegate to call when the source's value changes.</param>
        /// <returns></returns>
        public static IBinding Bind<T>(this IBindingSource<T> source, Action<T> onValueChanged)
        {
            // Wrapping the delegate as a target lets it use the same binding path as an explicit
            // target.
            var target = new AnonymousBindingTarget<T>(onValueChanged);

            // This resolves to the IBindingTarget overload below, because target is now a binding
            // target.
            return source.Bind(target);
        }

        /// <summary>
        /// Creates a binding between the source and target.
        /// </summary>
        /// <typeparam name="T">The type of data being bound.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public static IBinding Bind<T>(this IBindingSource<T> source, IBindingTarget<T> target)
        {
            // Construction throws ArgumentNullException for a null source or target before
            // anything is subscribed.
            var binding = new Binding<T>(source, target);

            // False requests an immediate update. With the default dispatcher, the target
            // therefore holds the current value before this method returns.
            binding.Bind(false);

            // The binding is returned already bound and registered with the manager.
            return binding;
        }

        /// <summary>
        /// Creates a binding between the source and target.
        /// </summary>
        /// <typeparam name="T">The type of data being bound.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="onValueChanged">The delegate to call when the source's value changes.</param>
        /// <returns></returns>
        public static IBinding Bind<T>(this IAsyncBindingSource<T> source, Action<T> onValueChanged)
        {
            // This works like the synchronous overload, but the delegate runs only after each
            // conversion task completes.
            var target = new AnonymousBindingTarget<T>(onValueChanged);

            // This resolves to the async IBindingTarget overload, so an AsyncBinding is built.
            return source.Bind(target);
        }

        /// <summary>
        /// Creates a binding between the source and target.
        /// </summary>
        /// <typeparam name="T">The type of data being bound.</typeparam>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public static IBinding Bind<T>(this IAsyncBindingSource<T> source, IBindingTarget<T> target)
        {
            // An AsyncBinding reads LatestValue as a task and waits for it before updating the
            // target.
            var binding = new AsyncBinding<T>(source, target);

            // The immediate update only starts here. The target receives the value when the
            // source's task completes, which may be after this method returns.
            binding.Bind(false);

            return binding;
        }
    }
}
