using System;
using System.Diagnostics;
using System.Text;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Provides a binding source is the composite of five child binding sources.
    /// </summary>
    /// <typeparam name="TFrom">The source data type.</typeparam>
    /// <typeparam name="TFrom1">The source1 data type.</typeparam>
    /// <typeparam name="TFrom2">The source2 data type.</typeparam>
    /// <typeparam name="TFrom3">The source3 data type.</typeparam>
    /// <typeparam name="TFrom4">The source4 data type.</typeparam>
    /// <typeparam name="TTo">The destination data type.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public class MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> :
        IBindingSource<TTo>
    {
        /// <summary>
        /// Assigned on ValueChanged subscribers.
        /// </summary>
        public event Action<TTo> ValueChanged;

        /// <summary>
        /// The 0th binding source.
        /// </summary>
        public IBindingSource<TFrom> Source0 { get; private set; }

        /// <summary>
        /// The 1th binding source.
        /// </summary>
        public IBindingSource<TFrom1> Source1 { get; private set; }

        /// <summary>
        /// The 2th binding source.
        /// </summary>
        public IBindingSource<TFrom2> Source2 { get; private set; }

        /// <summary>
        /// The 3th binding source.
        /// </summary>
        public IBindingSource<TFrom3> Source3 { get; private set; }

        /// <summary>
        /// The 4th binding source.
        /// </summary>
        public IBindingSource<TFrom4> Source4 { get; private set; }

        /// <summary>
        /// The converter that will convert source to destination.
        /// </summary>
        public IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> Converter
            { get; private set; }

        /// <summary>
        /// The queriable latest value.
        /// </summary>
        public TTo LatestValue
        {
            get
            {
                return DispatchTryConvert(
                    Source0.LatestValue, Source1.LatestValue, 
                    Source2.LatestValue, Source3.LatestValue,
                    Source4.LatestValue);
            }
        }

        /// <summary>
        /// Construct the source.
        /// </summary>
        /// <param name="source0">The source0</param>
        /// <param name="source1">The source1</param>
        /// <param name="source2">The source2</param>
        /// <param name="source3">The source3</param>
        /// <param name="source4">The source4</param>
        /// <param name="converter">The conditional converter.</param>
        public MultiBindingSource(
            IBindingSource<TFrom> source0, IBindingSource<TFrom1> source1, 
            IBindingSource<TFrom2> source2, IBindingSource<TFrom3> source3,
            IBindingSource<TFrom4> source4,
            IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> converter)
        {
            if (null == source0)
                throw new ArgumentNullException("source0");
            if (null == source1)
                throw new ArgumentNullException("source1");
            if (null == source2)
                throw new ArgumentNullException("source2");
            if (null == source3)
                throw new ArgumentNullException("source3");
            if (null == source4)
                throw new ArgumentNullException("source4");
            if (null == converter)
                throw new ArgumentNullException("converter");

            Source0 = source0;
            Source1 = source1;
            Source2 = source2;
            Source3 = source3;
            Source4 = source4;
            Converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            Source0.ValueChanged += DispatchOnValueChanged0;
            Source1.ValueChanged += DispatchOnValueChanged1;
            Source2.ValueChanged += DispatchOnValueChanged2;
            Source3.ValueChanged += DispatchOnValueChanged3;
            Source4.ValueChanged += DispatchOnValueChanged4;
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged0(TFrom bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged0(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged0(TFrom bindingValue)
        {
            var convertedValue = TryConvert(
                bindingValue, Source1.LatestValue, 
                Source2.LatestValue, Source3.LatestValue,
                Source4.LatestValue);

            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged1(TFrom1 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged1(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged1(TFrom1 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, bindingValue, 
                Source2.LatestValue, Source3.LatestValue,
                Source4.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged2(TFrom2 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged2(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged2(TFrom2 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue,
                bindingValue, Source3.LatestValue,
                Source4.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged3(TFrom3 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged3(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged3(TFrom3 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue,
                Source2.LatestValue, bindingValue,
                Source4.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged4(TFrom4 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged4(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged4(TFrom4 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue,
                Source2.LatestValue, Source3.LatestValue,
                bindingValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles calling all ValueChanged's subscribers.
        /// </summary>
        private void RaiseValueChanged(TTo value)
        {
            var v = ValueChanged;
            if (null != v)
                v(value);
        }

        /// <summary>
        /// Dispatch TryConvert.
        /// </summary>
        private TTo DispatchTryConvert(
            TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3,
            TFrom4 value4)
        {
            return _dispatcher.Invoke(() =>
                {
                    return TryConvert(value0, value1, value2, value3, value4);
                }
            );
        }

        /// <summary>
        /// Attempt to convert with a conditional converter, pipe exceptions.
        /// </summary>
        private TTo TryConvert(
            TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, 
            TFrom4 value4)
        {
            try
            {
                return Converter.Convert(value0, value1, value2, value3, value4);
            }
            catch (Exception e)
            {
                Utility.Logger.Error(e, "Failed TryConvert.", null);
                return default(TTo);
            }
        }

        /// <summary>
        /// Unbinds all listeners to sources, will result in source being
        /// garbage collected.
        /// </summary>
        public void Dispose()
        {
            Source4.ValueChanged -= DispatchOnValueChanged4;
            Source3.ValueChanged -= DispatchOnValueChanged3;
            Source2.ValueChanged -= DispatchOnValueChanged2;
            Source1.ValueChanged -= DispatchOnValueChanged1;
            Source0.ValueChanged -= DispatchOnValueChanged0;
        }

        public string DebugInfo
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine("MultiBinding - ");
                builder.Append("\t Source0-");
                builder.AppendLine(Source0.DebugInfo);
                builder.Append("\t Source1-");
                builder.AppendLine(Source1.DebugInfo);
                builder.Append("\t Source2-");
                builder.AppendLine(Source2.DebugInfo);
                builder.Append("\t Source3-");
                builder.AppendLine(Source3.DebugInfo);
                builder.Append("\t Source4-");
                builder.AppendLine(Source4.DebugInfo);
                builder.AppendFormat("\t ->[{0}]", typeof(TTo).Name);
                return builder.ToString();
            }
        }

        private readonly IBindingDispatcher _dispatcher;
    }

    /// <summary>
    /// Provides a binding source is the composite of four child binding 
    /// sources.
    /// </summary>
    /// <typeparam name="TFrom">The source data type.</typeparam>
    /// <typeparam name="TFrom1">The source1 data type.</typeparam>
    /// <typeparam name="TFrom2">The source2 data type.</typeparam>
    /// <typeparam name="TFrom3">The source3 data type.</typeparam>
    /// <typeparam name="TTo">The destination data type.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public class MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TTo> :
        IBindingSource<TTo>
    {
        /// <summary>
        /// Assigned on ValueChanged subscribers.
        /// </summary>
        public event Action<TTo> ValueChanged;

        /// <summary>
        /// The 0th binding source.
        /// </summary>
        public IBindingSource<TFrom> Source0 { get; private set; }

        /// <summary>
        /// The 1th binding source.
        /// </summary>
        public IBindingSource<TFrom1> Source1 { get; private set; }

        /// <summary>
        /// The 2th binding source.
        /// </summary>
        public IBindingSource<TFrom2> Source2 { get; private set; }

        /// <summary>
        /// The 3th binding source.
        /// </summary>
        public IBindingSource<TFrom3> Source3 { get; private set; }

        /// <summary>
        /// The converter that will convert source to destination.
        /// </summary>
        public IConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo> Converter
            { get; private set; }

        /// <summary>
        /// The queriable latest value.
        /// </summary>
        public TTo LatestValue
        {
            get
            {
                return DispatchTryConvert(
                    Source0.LatestValue, Source1.LatestValue, 
                    Source2.LatestValue,
                    Source3.LatestValue);
            }
        }

        /// <summary>
        /// Construct the source.
        /// </summary>
        /// <param name="source0">The source0</param>
        /// <param name="source1">The source1</param>
        /// <param name="source2">The source2</param>
        /// <param name="source3">The source3</param>
        /// <param name="converter">The conditional converter.</param>
        public MultiBindingSource(
            IBindingSource<TFrom> source0, IBindingSource<TFrom1> source1, 
            IBindingSource<TFrom2> source2, IBindingSource<TFrom3> source3,
            IConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo> converter)
        {
            if (null == source0)
                throw new ArgumentNullException("source0");
            if (null == source1)
                throw new ArgumentNullException("source1");
            if (null == source2)
                throw new ArgumentNullException("source2");
            if (null == source3)
                throw new ArgumentNullException("source3");
            if (null == converter)
                throw new ArgumentNullException("converter");

            Source0 = source0;
            Source1 = source1;
            Source2 = source2;
            Source3 = source3;
            Converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            Source3.ValueChanged += DispatchOnValueChanged3;
            Source2.ValueChanged += DispatchOnValueChanged2;
            Source1.ValueChanged += DispatchOnValueChanged1;
            Source0.ValueChanged += DispatchOnValueChanged0;
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged0(TFrom bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged0(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged0(TFrom bindingValue)
        {
            var convertedValue = TryConvert(
                bindingValue, Source1.LatestValue, 
                Source2.LatestValue, Source3.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged1(TFrom1 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged1(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged1(TFrom1 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, bindingValue, 
                Source2.LatestValue, Source3.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged2(TFrom2 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged2(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged2(TFrom2 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue,
                bindingValue, Source3.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged3(TFrom3 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged3(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged3(TFrom3 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue,
                Source2.LatestValue, bindingValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles calling all ValueChanged's subscribers.
        /// </summary>
        private void RaiseValueChanged(TTo value)
        {
            var v = ValueChanged;
            if (null != v)
                v(value);
        }

        /// <summary>
        /// Dispatch TryConvert.
        /// </summary>
        private TTo DispatchTryConvert(
            TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3)
        {
            return _dispatcher.Invoke(() =>
                {
                    return TryConvert(value0, value1, value2, value3);
                }
            );
        }

        /// <summary>
        /// Attempt to convert with a conditional converter, pipe exceptions.
        /// </summary>
        private TTo TryConvert(
            TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3)
        {
            try
            {
                return Converter.Convert(value0, value1, value2, value3);
            }
            catch (Exception e)
            {
                Utility.Logger.Error(e, "Failed TryConvert.", null);
                return default(TTo);
            }
        }

        /// <summary>
        /// Unbinds all listeners to sources, will result in source being
        /// garbage collected.
        /// </summary>
        public void Dispose()
        {
            Source3.ValueChanged -= DispatchOnValueChanged3;
            Source2.ValueChanged -= DispatchOnValueChanged2;
            Source1.ValueChanged -= DispatchOnValueChanged1;
            Source0.ValueChanged -= DispatchOnValueChanged0;
        }

        public string DebugInfo
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine("MultiBinding - ");
                builder.Append("\t Source0-");
                builder.AppendLine(Source0.DebugInfo);
                builder.Append("\t Source1-");
                builder.AppendLine(Source1.DebugInfo);
                builder.Append("\t Source2-");
                builder.AppendLine(Source2.DebugInfo);
                builder.Append("\t Source3-");
                builder.AppendLine(Source3.DebugInfo);
                builder.AppendFormat("\t ->[{0}]", typeof(TTo).Name);
                return builder.ToString();
            }
        }

        private readonly IBindingDispatcher _dispatcher;
    }

    /// <summary>
    /// Provides a binding source is the composite of three child binding sources.
    /// </summary>
    /// <typeparam name="TFrom">The source data type.</typeparam>
    /// <typeparam name="TFrom1">The source1 data type.</typeparam>
    /// <typeparam name="TFrom2">The source2 data type.</typeparam>
    /// <typeparam name="TTo">The destination data type.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public class MultiBindingSource<TFrom, TFrom1, TFrom2, TTo> :
        IBindingSource<TTo>
    {
        /// <summary>
        /// Assigned on ValueChanged subscribers.
        /// </summary>
        public event Action<TTo> ValueChanged;

        /// <summary>
        /// The 0th binding source.
        /// </summary>
        public IBindingSource<TFrom> Source0 { get; private set; }

        /// <summary>
        /// The 1th binding source.
        /// </summary>
        public IBindingSource<TFrom1> Source1 { get; private set; }

        /// <summary>
        /// The 2th binding source.
        /// </summary>
        public IBindingSource<TFrom2> Source2 { get; private set; }

        /// <summary>
        /// The converter that will convert source to destination.
        /// </summary>
        public IConverter<TFrom, TFrom1, TFrom2, TTo> Converter
            { get; private set; }

        /// <summary>
        /// The queriable latest value.
        /// </summary>
        public TTo LatestValue
        {
            get
            {
                return DispatchTryConvert(
                    Source0.LatestValue, Source1.LatestValue, 
                    Source2.LatestValue);
            }
        }

        /// <summary>
        /// Construct the source.
        /// </summary>
        /// <param name="source0">The source0</param>
        /// <param name="source1">The source1</param>
        /// <param name="source2">The source2</param>
        /// <param name="converter">The conditional converter.</param>
        public MultiBindingSource(
            IBindingSource<TFrom> source0, IBindingSource<TFrom1> source1, 
            IBindingSource<TFrom2> source2,
            IConverter<TFrom, TFrom1, TFrom2, TTo> converter)
        {
            if (null == source0)
                throw new ArgumentNullException("source0");
            if (null == source1)
                throw new ArgumentNullException("source1");
            if (null == source2)
                throw new ArgumentNullException("source2");
            if (null == converter)
                throw new ArgumentNullException("converter");

            Source0 = source0;
            Source1 = source1;
            Source2 = source2;
            Converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            Source0.ValueChanged += DispatchOnValueChanged0;
            Source1.ValueChanged += DispatchOnValueChanged1;
            Source2.ValueChanged += DispatchOnValueChanged2;
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged0(TFrom bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged0(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged0(TFrom bindingValue)
        {
            var convertedValue = TryConvert(
                bindingValue, Source1.LatestValue, Source2.LatestValue);

            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged1(TFrom1 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged1(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged1(TFrom1 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, bindingValue, Source2.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged2(TFrom2 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged2(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged2(TFrom2 bindingValue)
        {
            var convertedValue = TryConvert(
                Source0.LatestValue, Source1.LatestValue, bindingValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles calling all ValueChanged's subscribers.
        /// </summary>
        private void RaiseValueChanged(TTo value)
        {
            var v = ValueChanged;
            if (null != v)
                v(value);
        }

        /// <summary>
        /// Dispatch TryConvert.
        /// </summary>
        private TTo DispatchTryConvert(TFrom value0, TFrom1 value1, TFrom2 value2)
        {
            return _dispatcher.Invoke(() =>
                {
                    return TryConvert(value0, value1, value2);
                }
            );
        }

        /// <summary>
        /// Attempt to convert with a conditional converter, pipe exceptions.
        /// </summary>
        private TTo TryConvert(TFrom value0, TFrom1 value1, TFrom2 value2)
        {
            try
            {
                return Converter.Convert(value0, value1, value2);
            }
            catch (Exception e)
            {
                Utility.Logger.Error(e, "Failed TryConvert.", null);
                return default(TTo);
            }
        }

        /// <summary>
        /// Unbinds all listeners to sources, will result in source being
        /// garbage collected.
        /// </summary>
        public void Dispose()
        {
            Source2.ValueChanged -= DispatchOnValueChanged2;
            Source1.ValueChanged -= DispatchOnValueChanged1;
            Source0.ValueChanged -= DispatchOnValueChanged0;
        }

        public string DebugInfo
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine("MultiBinding - ");
                builder.Append("\t Source0-");
                builder.AppendLine(Source0.DebugInfo);
                builder.Append("\t Source1-");
                builder.AppendLine(Source1.DebugInfo);
                builder.Append("\t Source2-");
                builder.AppendLine(Source2.DebugInfo);
                builder.AppendFormat("\t ->[{0}]", typeof(TTo).Name);
                return builder.ToString();
            }
        }

        private readonly IBindingDispatcher _dispatcher;
    }

    /// <summary>
    /// Provides a binding source is the composite of two child binding sources.
    /// </summary>
    /// <typeparam name="TFrom">The source data type.</typeparam>
    /// <typeparam name="TFrom1">The source1 data type.</typeparam>
    /// <typeparam name="TTo">The destination data type.</typeparam>
    [DebuggerDisplay("{DebugInfo}")]
    public class MultiBindingSource<TFrom, TFrom1, TTo> :
        IBindingSource<TTo>
    {
        /// <summary>
        /// Assigned on ValueChanged subscribers.
        /// </summary>
        public event Action<TTo> ValueChanged;

        /// <summary>
        /// The 0th binding source.
        /// </summary>
        public IBindingSource<TFrom> Source0 { get; private set; }

        /// <summary>
        /// The 1th binding source.
        /// </summary>
        public IBindingSource<TFrom1> Source1 { get; private set; }

        /// <summary>
        /// The converter that will convert source to destination.
        /// </summary>
        public IConverter<TFrom, TFrom1, TTo> Converter
            { get; private set; }

        /// <summary>
        /// The queriable latest value.
        /// </summary>
        public TTo LatestValue
        {
            get
            {
                return DispatchTryConvert(
                    Source0.LatestValue, Source1.LatestValue);
            }
        }

        /// <summary>
        /// Construct the source.
        /// </summary>
        /// <param name="source0">The source0</param>
        /// <param name="source1">The source1</param>
        /// <param name="converter">The conditional converter.</param>
        public MultiBindingSource(
            IBindingSource<TFrom> source0, IBindingSource<TFrom1> source1, 
            IConverter<TFrom, TFrom1, TTo> converter)
        {
            if (null == source0)
                throw new ArgumentNullException("source0");
            if (null == source1)
                throw new ArgumentNullException("source1");
            if (null == converter)
                throw new ArgumentNullException("converter");

            Source0 = source0;
            Source1 = source1;
            Converter = converter;

            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;

            Source0.ValueChanged += DispatchOnValueChanged0;
            Source1.ValueChanged += DispatchOnValueChanged1;
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged0(TFrom bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged0(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged0(TFrom bindingValue)
        {
            var convertedValue = TryConvert(bindingValue, Source1.LatestValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher, delegates actual
        /// handling to OnValueChangedX.
        /// </summary>
        private void DispatchOnValueChanged1(TFrom1 bindingValue)
        {
            _dispatcher.BeginInvoke(() => OnValueChanged1(bindingValue));
        }

        /// <summary>
        /// Handles the ValueChanged event in the dispatcher.
        /// </summary>
        private void OnValueChanged1(TFrom1 bindingValue)
        {
            var convertedValue = TryConvert(Source0.LatestValue, bindingValue);
            RaiseValueChanged(convertedValue);
        }

        /// <summary>
        /// Handles calling all ValueChanged's subscribers.
        /// </summary>
        private void RaiseValueChanged(TTo value)
        {
            var v = ValueChanged;
            if (null != v)
                v(value);
        }

        /// <summary>
        /// Dispatch TryConvert.
        /// </summary>
        private TTo DispatchTryConvert(TFrom value0, TFrom1 value1)
        {
            return _dispatcher.Invoke(() =>
                {
                    return TryConvert(value0, value1);
                }
            );
        }

        /// <summary>
        /// Attempt to convert with a conditional converter, pipe exceptions.
        /// </summary>
        private TTo TryConvert(TFrom value0, TFrom1 value1)
        {
            try
            {
                return Converter.Convert(value0, value1);
            }
            catch (Exception e)
            {
                Utility.Logger.Error(e, "Failed TryConvert.", null);
                return default(TTo);
            }
        }

        /// <summary>
        /// Unbinds all listeners to sources, will result in source being
        /// garbage collected.
        /// </summary>
        public void Dispose()
        {
            Source1.ValueChanged -= DispatchOnValueChanged1;
            Source0.ValueChanged -= DispatchOnValueChanged0;
        }

        public string DebugInfo
        {
            get
            {
                var builder = new StringBuilder();
                builder.AppendLine("MultiBinding - ");
                builder.Append("\t Source0-");
                builder.AppendLine(Source0.DebugInfo);
                builder.Append("\t Source1-");
                builder.AppendLine(Source1.DebugInfo);
                builder.AppendFormat("\t ->[{0}]", typeof(TTo).Name);
                return builder.ToString();
            }
        }

        private readonly IBindingDispatcher _dispatcher;
    }
}
