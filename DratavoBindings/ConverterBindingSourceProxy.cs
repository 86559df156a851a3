/*
 * Wraps a binding source so that every value it produces passes through a converter before
 * listeners see it. Each proxy subscribes to the inner source's change event at construction. It
 * converts through the dispatcher captured at that time and raises its own event through a
 * WeakEventAction. LatestValue converts again on every read instead of caching. In the async
 * variant the converter returns a task, and the event is raised only after that task completes.
 * Dispose detaches from the inner source and disposes it if it is disposable.
 */
using System;
using System.Threading.Tasks;

namespace Dratavo.Bindings
{
    /// <summary>
    /// This is the async counterpart. LatestValue hands out the conversion task, while change
    /// listeners get the task's unwrapped result.
    /// </summary>
    internal class AsyncConverterBindingSourceProxy<TFrom, TTo> : IAsyncBindingSource<TTo>
    {
        public event Action<TTo> ValueChanged
        {
            add
            {
                _valueChanged.Add(value);
            }

            remove
            {
                _valueChanged.Remove(value);
            }
        }

        /// <summary>
        /// The event's add and remove accessors forward listeners to this store.
        /// </summary>
        private readonly WeakEventAction<TTo> _valueChanged = new WeakEventAction<TTo>();

        private readonly IBindingSource<TFrom> _bindingSource;
        private readonly IConverter<TFrom, Task<TTo>> _converter;

        /// <summary>
        /// The dispatcher is captured at construction, so later changes to the manager's default do
        /// not affect this proxy.
        /// </summary>
        private readonly IBindingDispatcher _dispatcher;

        public AsyncConverterBindingSourceProxy(IBindingSource<TFrom> bindingSource, IConverter<TFrom, Task<TTo>> converter)
        {
            if (bindingSource == null)
            {
                throw new ArgumentNullException("bindingSource");
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            _bindingSource = bindingSource;
            _converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            // Subscribing here means the proxy receives changes from the moment it exists until
            // Dispose, before any binding is built over it.
            _bindingSource.ValueChanged += DispatchOnValueChanged;
        }
        
        /// <summary>
        /// Gets the value of the converted value provided by the binding source's LatestValue.
        /// </summary>
        /// <returns>The value of the <see cref="Dratavo.Bindings.IBindingSource`1"/>'s LatestValue
        /// as the specified destination type.</returns>
        public Task<TTo> LatestValue
        {
            get
            {
                // Each read runs the converter again, so two reads in a row start two conversions.
                return DispatchTryConvert(_bindingSource.LatestValue);
            }
        }

        private void DispatchOnValueChanged(TFrom value)
        {
            var latestValueTask = DispatchTryConvert(value);
            // A converter may return a null task, and then no event is raised.
            if (latestValueTask == null)
            {
                return;
            }

            // Listeners run after the conversion task completes, on whichever thread runs the
            // continuation. A faulted task makes t.Result throw inside the continuation, so
            // nothing is raised and the error is logged.
            latestValueTask.ContinueWith(t => RaiseValueChanged(t.Result))
                .ContinueWith(t => Utility.Logger.Error(t.Exception, "Failed TryConvert."), TaskContinuationOptions.OnlyOnFaulted);
        }

        private void RaiseValueChanged(TTo value)
        {
            _valueChanged.Invoke(value);
        }

        private Task<TTo> DispatchTryConvert(TFrom value)
        {
            // Only starting the conversion goes through the dispatcher. The task's result arrives
            // later, outside the dispatcher.
            return _dispatcher.Invoke(() => TryConvert(value));
        }

        private Task<TTo> TryConvert(TFrom value)
        {
            try
            {
                return _converter.Convert(value);
            }
            catch (Exception ex)
            {
                Utility.Logger.Error(ex, "Failed TryConvert.");
                // A synchronous throw from the converter becomes a task for default(TTo), so
                // listeners still get a value, for example null for a string.
                return Utility.TaskFromResult(default(TTo));
            }
        }

        /// <summary>
        /// Releases the event handler and description source.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing first stops conversions triggered by the inner source before that
            // source is disposed.
            _bindingSource.ValueChanged -= DispatchOnValueChanged;

            var disposable = _bindingSource as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Gets a debugger display string for the converter.
        /// </summary>
        /// <returns></returns>
        public string DebugInfo
        {
            get
            {
                // An inner source shown as Person.Age and converted to string is displayed as
                // Person.Age->[String].
                return string.Format("{0}->[{1}]", _bindingSource.DebugInfo, typeof(TTo).Name);
            }
        }
    }

    /// <summary>
    /// A binding source that converts the values of another binding source.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class ConverterBindingSourceProxy<TFrom, TTo> : IBindingSource<TTo>
    {
        /// <summary>
        /// Raised when the converted value changes.
        /// </summary>
        public event Action<TTo> ValueChanged
        {
            add
            {
                _valueChanged.Add(value);
            }

            remove
            {
                _valueChanged.Remove(value);
            }
        }

        /// <summary>
        /// Listeners are kept here rather than in a plain event field, and the accessors above
        /// forward to it.
        /// </summary>
        private readonly WeakEventAction<TTo> _valueChanged = new WeakEventAction<TTo>();

        private readonly IBindingSource<TFrom> _bindingSource;
        private readonly IConverter<TFrom, TTo> _converter;

        /// <summary>
        /// The dispatcher is captured once from the manager when the proxy is constructed.
        /// </summary>
        private readonly IBindingDispatcher _dispatcher;

        /// <summary>
        /// Creates a new proxy over the specified binding source using the specified converter.
        /// </summary>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="converter">The converter.</param>
        public ConverterBindingSourceProxy(IBindingSource<TFrom> bindingSource, IConverter<TFrom, TTo> converter)
        {
            if (bindingSource == null)
            {
                throw new ArgumentNullException("bindingSource");
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            _bindingSource = bindingSource;
            _converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            // From construction until Dispose, every change of the inner source is converted and
            // re-raised by this proxy.
            _bindingSource.ValueChanged += DispatchOnValueChanged;
        }

        /// <summary>
        /// Gets the value of the converted value provided by the binding source's <see cref="Dratavo.Bindings.IConverter`2"/>.
        /// </summary>
        /// <returns>The value of the <see cref="Dratavo.Bindings.IBindingSource`1"/>'s <see cref="Dratavo.Bindings.IConverter`2"/>
        /// as the specified destination type.</returns>
        public TTo LatestValue
        {
            get
            {
                // Nothing is cached, so every read converts the inner source's current value
                // again.
                return DispatchTryConvert(_bindingSource.LatestValue);
            }
        }

        private void DispatchOnValueChanged(TFrom value)
        {
            // Conversion runs synchronously inside the inner source's notification, and the result
            // is raised at once. A failed conversion still raises default(TTo).
            RaiseValueChanged(DispatchTryConvert(value));
        }

        private void RaiseValueChanged(TTo value)
        {
            _valueChanged.Invoke(value);
        }

        private TTo DispatchTryConvert(TFrom value)
        {
            // Invoke returns the converter's result. With the default dispatcher this is a direct
            // call on the current thread.
            return _dispatcher.Invoke(() => TryConvert(value));
        }

        private TTo TryConvert(TFrom value)
        {
            try
            {
                return _converter.Convert(value);
            }
            catch (Exception ex)
            {
                Utility.Logger.Error(ex, "Failed TryConvert.");
                // This fallback matters for converters that throw. AnonymousConverter already
                // catches its own exceptions and returns default itself.
                return default(TTo);
            }
        }

        /// <summary>
        /// Releases the event handler and description source.
        /// </summary>
        public void Dispose()
        {
            // Detaching before disposing means no conversion is triggered from a source that is
            // being disposed.
            _bindingSource.ValueChanged -= DispatchOnValueChanged;

            var disposable = _bindingSource as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Gets a debugger display string for the converter.
        /// </summary>
        /// <returns></returns>
        public string DebugInfo
        {
            get
            {
                // The debugger string is the inner source's text followed by the target type name
                // in brackets, for example Person.Name->[String].
                return string.Format("{0}->[{1}]", _bindingSource.DebugInfo, typeof(TTo).Name);
            }
        }
    }
}
