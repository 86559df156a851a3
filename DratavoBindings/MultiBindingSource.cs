/*
 * Combines up to six binding sources into one value computed by a converter. The static class
 * builds the combined source from either a converter object or a plain delegate, which it wraps in
 * AnonymousConverter. The six-source class subscribes to each source's ValueChanged and hands
 * every change to the default binding dispatcher. That work reruns the converter, with the new
 * value in its slot and the other sources' LatestValue elsewhere, then raises its own ValueChanged
 * with the result. Converter failures are logged and become default(TTo), and Dispose detaches all
 * six handlers.
 */
using System;
using System.Diagnostics;
using System.Text;
using Dratavo.Logging;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Factory overloads for two to six sources; type inference lets callers leave out the generic
    /// arguments.
    /// </summary>
    public static class MultiBindingSource
    {
        /// <summary>
        /// Each overload passes its sources and converter straight to the constructor of the
        /// combined source that takes the same number of inputs.
        /// </summary>
        public static MultiBindingSource<TFrom, TFrom1, TTo> Create<TFrom, TFrom1, TTo>(
            IBindingSource< TFrom > source0,
            IBindingSource< TFrom1 > source1,
            IConverter< TFrom, TFrom1, TTo > converter )
        {
            return new MultiBindingSource<TFrom, TFrom1, TTo>( source0, source1, converter );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TTo> Create<TFrom, TFrom1, TFrom2, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IConverter<TFrom, TFrom1, TFrom2, TTo> converter )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TTo>( source0, source1, source2, converter );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            IConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo> converter )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TTo>( source0, source1, source2, source3, converter );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            IBindingSource<TFrom4> source4,
            IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> converter )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>( source0, source1, source2, source3, source4, converter );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            IBindingSource<TFrom4> source4,
            IBindingSource<TFrom5> source5,
            IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> converter )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>( source0, source1, source2, source3, source4, source5, converter );
        }

        // ReSharper disable TooManyArguments
        // ReSharper disable LocalVariableHidesMember
        public static MultiBindingSource<TFrom, TFrom1, TTo> Create<TFrom, TFrom1, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            Func<TFrom, TFrom1, TTo> convert )
        {
            // Wraps the lambda in AnonymousConverter so delegate callers share the converter path.
            // For example, Create(a, b, (x, y) => x + y) sums two int sources.
            return new MultiBindingSource<TFrom, TFrom1, TTo>( source0, source1, new AnonymousConverter<TFrom, TFrom1, TTo>( convert ) );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TTo> Create<TFrom, TFrom1, TFrom2, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            Func<TFrom, TFrom1, TFrom2, TTo> convert )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TTo>( source0, source1, source2, new AnonymousConverter<TFrom, TFrom1, TFrom2, TTo>( convert ) );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            Func<TFrom, TFrom1, TFrom2, TFrom3, TTo> convert )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TTo>( source0, source1, source2, source3, new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo>( convert ) );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            IBindingSource<TFrom4> source4,
            Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> convert )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>( source0, source1, source2, source3, source4, new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>( convert ) );
        }
        
        public static MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5,TTo>(
            IBindingSource<TFrom> source0,
            IBindingSource<TFrom1> source1,
            IBindingSource<TFrom2> source2,
            IBindingSource<TFrom3> source3,
            IBindingSource<TFrom4> source4,
            IBindingSource<TFrom5> source5,
            Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> convert )
        {
            return new MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>( source0, source1, source2, source3, source4, source5, new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5,TTo>( convert ) );
        }
        // ReSharper restore LocalVariableHidesMember
        // ReSharper restore TooManyArguments
    }

    /// <summary>
    /// The six sources and the converter are fixed after construction, and the debugger shows
    /// DebugInfo for instances of this class.
    /// </summary>
    [DebuggerDisplay("{DebugInfo}")]
    public class MultiBindingSource<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> : IBindingSource<TTo>
    {
        /// <summary>
        /// A plain field-like event, raised only by RaiseValueChanged.
        /// </summary>
        public event Action<TTo> ValueChanged;
        public IBindingSource<TFrom> Source0 { get; private set; }
        public IBindingSource<TFrom1> Source1 { get; private set; }
        public IBindingSource<TFrom2> Source2 { get; private set; }
        public IBindingSource<TFrom3> Source3 { get; private set; }
        public IBindingSource<TFrom4> Source4 { get; private set; }
        public IBindingSource<TFrom5> Source5 { get; private set; }
        public IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> Converter { get; private set; }
        /// <summary>
        /// All change handling and every LatestValue conversion go through this dispatcher.
        /// </summary>
        private readonly IBindingDispatcher _dispatcher;

        /// <summary>
        /// Reads all six LatestValue properties on the calling thread, then runs the conversion
        /// through the dispatcher's Invoke and returns its result. A converter failure therefore
        /// yields default(TTo) here too.
        /// </summary>
        public TTo LatestValue
        {
            get { return DispatchTryConvert( Source0.LatestValue, Source1.LatestValue, Source2.LatestValue, Source3.LatestValue, Source4.LatestValue, Source5.LatestValue ); }
        }

        /// <summary>
        /// Every argument is null-checked before any field is set, so a failed call leaves no
        /// handler attached to any source.
        /// </summary>
        public MultiBindingSource( IBindingSource<TFrom> source0, IBindingSource<TFrom1> source1, IBindingSource<TFrom2> source2, IBindingSource<TFrom3> source3, IBindingSource<TFrom4> source4, IBindingSource<TFrom5> source5, IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> converter )
        {
            if ( source0 == null )
                throw new ArgumentNullException( "source0" );

            if ( source1 == null )
                throw new ArgumentNullException( "source1" );

            if ( source2 == null )
                throw new ArgumentNullException( "source2" );

            if ( source3 == null )
                throw new ArgumentNullException( "source3" );

            if ( source4 == null )
                throw new ArgumentNullException( "source4" );

            if ( source5 == null )
                throw new ArgumentNullException( "source5" );

            if ( converter == null )
                throw new ArgumentNullException( "converter" );

            Source0 = source0;
            Source1 = source1;
            Source2 = source2;
            Source3 = source3;
            Source4 = source4;
            Source5 = source5;
            Converter = converter;
            // The dispatcher is read once here. A later change to BindingManager's default does
            // not affect this instance.
            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;
            // Subscribing comes last, after the sources, the converter and the dispatcher are
            // stored, because every handler reads all of them.
            Source0.ValueChanged += DispatchOnValueChanged0;
            Source1.ValueChanged += DispatchOnValueChanged1;
            Source2.ValueChanged += DispatchOnValueChanged2;
            Source3.ValueChanged += DispatchOnValueChanged3;
            Source4.ValueChanged += DispatchOnValueChanged4;
            Source5.ValueChanged += DispatchOnValueChanged5;
        }

        /// <summary>
        /// The lambda captures the new value now, but the other sources' LatestValue is read only
        /// when the dispatcher runs OnValueChanged0.
        /// </summary>
        private void DispatchOnValueChanged0( TFrom bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged0( bindingValue ) );
        }

        /// <summary>
        /// Example: if Source0 reports 7 while Source1 to Source5 hold 1, 2, 3, 4 and 5, the
        /// converter gets (7, 1, 2, 3, 4, 5) and its result is raised.
        /// </summary>
        private void OnValueChanged0( TFrom bindingValue )
        {
            // When another source is a BindingSource, its LatestValue already stands in
            // SourceNullValue or FallbackValue for a null target or a failed read.
            var convertedValue = TryConvert( bindingValue, Source1.LatestValue, Source2.LatestValue, Source3.LatestValue, Source4.LatestValue, Source5.LatestValue );
            RaiseValueChanged( convertedValue );
        }

        private void DispatchOnValueChanged1( TFrom1 bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged1( bindingValue ) );
        }

        /// <summary>
        /// Works like OnValueChanged0 but puts the fresh value in the second slot. The handlers for
        /// sources 2 to 5 follow the same pattern for their own slots.
        /// </summary>
        private void OnValueChanged1( TFrom1 bindingValue )
        {
            var convertedValue = TryConvert( Source0.LatestValue, bindingValue, Source2.LatestValue, Source3.LatestValue, Source4.LatestValue, Source5.LatestValue );
            RaiseValueChanged( convertedValue );
        }

        private void DispatchOnValueChanged2( TFrom2 bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged2( bindingValue ) );
        }

        private void OnValueChanged2( TFrom2 bindingValue )
        {
            var convertedValue = TryConvert( Source0.LatestValue, Source1.LatestValue, bindingValue, Source3.LatestValue, Source4.LatestValue, Source5.LatestValue );
            RaiseValueChanged( convertedValue );
        }

        private void DispatchOnValueChanged3( TFrom3 bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged3( bindingValue ) );
        }

        private void OnValueChanged3( TFrom3 bindingValue )
        {
            var convertedValue = TryConvert( Source0.LatestValue, Source1.LatestValue, Source2.LatestValue, bindingValue, Source4.LatestValue, Source5.LatestValue );
            RaiseValueChanged( convertedValue );
        }

        private void DispatchOnValueChanged4( TFrom4 bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged4( bindingValue ) );
        }

        private void OnValueChanged4( TFrom4 bindingValue )
        {
            var convertedValue = TryConvert( Source0.LatestValue, Source1.LatestValue, Source2.LatestValue, Source3.LatestValue, bindingValue, Source5.LatestValue );
            RaiseValueChanged( convertedValue );
        }

        private void DispatchOnValueChanged5( TFrom5 bindingValue )
        {
            _dispatcher.BeginInvoke( () => OnValueChanged5( bindingValue ) );
        }

        private void OnValueChanged5( TFrom5 bindingValue )
        {
            var convertedValue = TryConvert( Source0.LatestValue, Source1.LatestValue, Source2.LatestValue, Source3.LatestValue, Source4.LatestValue, bindingValue );
            RaiseValueChanged( convertedValue );
        }

        private void RaiseValueChanged( TTo value )
        {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var valueChanged = ValueChanged;
            if ( valueChanged != null ) valueChanged( value );
        }

        /// <summary>
        /// The arguments are evaluated before dispatch, so only the converter call runs inside the
        /// dispatcher.
        /// </summary>
        private TTo DispatchTryConvert( TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4, TFrom5 value5 )
        {
            return _dispatcher.Invoke( () => TryConvert( value0, value1, value2, value3, value4, value5 ) );
        }

        /// <summary>
        /// Any exception from Converter.Convert is logged and swallowed. The result is then
        /// default(TTo), for example 0 for int or null for string, with no separate fallback value.
        /// </summary>
        private TTo TryConvert( TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4, TFrom5 value5 )
        {
            try
            {
                // The converter always receives all six values in source order, whichever source
                // changed.
                return Converter.Convert( value0, value1, value2, value3, value4, value5 );
            }
            catch(Exception ex)
            {
                Utility.Logger.Error( ex, "Failed TryConvert." );
                return default( TTo );
            }
        }

        /// <summary>
        /// Detaches the handlers in reverse order of attachment. The sources themselves are not
        /// disposed here and keep raising to any other subscribers.
        /// </summary>
        public void Dispose()
        {
            Source5.ValueChanged -= DispatchOnValueChanged5;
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
                // Example layout: a "MultiBinding - " line, then one tab-indented line per source,
                // such as "\t Source0-" followed by that source's DebugInfo.
                var builder = new StringBuilder();
                builder.AppendLine( "MultiBinding - " );
                builder.Append("\t Source0-");
                builder.AppendLine(Source0.DebugInfo );
                builder.Append( "\t Source1-" );
                builder.AppendLine( Source1.DebugInfo );
                builder.Append( "\t Source2-" );
                builder.AppendLine( Source2.DebugInfo );
                builder.Append( "\t Source3-" );
                builder.AppendLine( Source3.DebugInfo );
                builder.Append( "\t Source4-" );
                builder.AppendLine( Source4.DebugInfo );
                builder.Append( "\t Source5-" );
                builder.AppendLine( Source5.DebugInfo );
                // Ends with the result type name in brackets, for example "\t ->[Int32]", and adds
                // no trailing newline.
                builder.AppendFormat( "\t ->[{0}]", typeof(TTo).Name );
                return builder.ToString();
            }
        }
    }
}
