/*
 * Follows a property path from a source object and reports the typed value at its end. The
 * constructor turns the path expression into BindingPart links and wires each link's
 * NextBindingValue to the next link's WeakOnNext. It hooks the last link back to this instance and
 * then pushes the source into the first link. Each value leaving the last link is cast to TTo and
 * unwrapped before ValueChanged subscribers get it. Dispose undoes the wiring from the end back to
 * the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Dratavo.Logging;

namespace Dratavo.Bindings
{
    public class BindingSource<TFrom, TTo> : IBindingSource<TTo>, IDisposable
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
        /// The static constructor builds this once per closed generic type, and each instance binds
        /// it to itself in the constructor.
        /// </summary>
        private static readonly Action<BindingSource<TFrom, TTo>,BindingValue<object>> UnboundLastPartOnNextBindingValue;

        private readonly WeakEventAction<TTo> _valueChanged = new WeakEventAction<TTo>();
        private readonly Expression<Func<TFrom, TTo>> _path;
        private readonly List<BindingPart> _parts = new List<BindingPart>();
        private readonly BindingPart _lastPart;
        private readonly WeakDelegate<BindingValue<object>> _lastPartOnNextBindingValue;

        public TTo SourceNullValue { get; private set; }
        public TTo FallbackValue { get; private set; }

        /// <summary>
        /// Reads the last link's stored value through the same Cast and Unwrap that events use, so
        /// a null target or an exception maps to SourceNullValue or FallbackValue here too.
        /// </summary>
        public TTo LatestValue { get { return Unwrap( Cast( _lastPart.LatestValue ) ); } }

        public BindingSource( TFrom source, Expression<Func<TFrom, TTo>> path ) : this( source, path, default(TTo), default(TTo) ) { }

        public BindingSource( TFrom source, Expression<Func<TFrom, TTo>> path, TTo sourceNullValue, TTo fallbackValue )
        {
            if ( source == null )
                throw new ArgumentNullException( "source" );

            if ( path == null )
                throw new ArgumentNullException( "path" );

            _path = path;
            SourceNullValue = sourceNullValue;
            FallbackValue = fallbackValue;
            foreach ( var part in ExpressionUtility.GetPropertyPathParts<TFrom, TTo>(path) )
            {
                _parts.Add(new BindingPart(part));
            }

            var first = _parts.FirstOrDefault();
            if( first == null )
                throw new ArgumentException( "There were 0 bindingSource parts.  The expression specified is invalid.", "path" );

            // Starts at 1 so each part is linked to its predecessor. With three parts, part 0
            // feeds part 1 and part 1 feeds part 2.
            for ( int i = 1; i < _parts.Count; i++ )
            {
                _parts[i - 1].NextBindingValue += _parts[i].WeakOnNext.Invoke;
            }

            _lastPart = _parts.Last();
            _lastPartOnNextBindingValue = WeakDelegate.Create( this, UnboundLastPartOnNextBindingValue );
            _lastPart.NextBindingValue += _lastPartOnNextBindingValue.Invoke;
            
            // Runs only after every link is hooked up, so the source's value travels the whole
            // chain. No outside ValueChanged handler can exist yet, so callers see this first
            // result through LatestValue.
            first.OnNext(source);
        }

        static BindingSource()
        {
            UnboundLastPartOnNextBindingValue = UnboundDelegate.Create<BindingSource<TFrom, TTo>, BindingValue<object>>( x => x.LastPartOnNextBindingValue );
        }

        private void LastPartOnNextBindingValue( BindingValue<object> bindingValue )
        {
            RaiseValueChanged( Cast( bindingValue ) );
        }

        private void RaiseValueChanged( BindingValue<TTo> value )
        {
            _valueChanged.Invoke( Unwrap( value ) );
        }

        /// <summary>
        /// The (TTo) cast unboxes or downcasts the object value. A value of an incompatible type
        /// makes it throw InvalidCastException.
        /// </summary>
        private static BindingValue<TTo> Cast( BindingValue<object> value )
        {
            switch ( value.Type )
            {
                case BindingValueType.TargetNull:
                    return BindingValue<TTo>.TargetNull;
                case BindingValueType.Exception:
                    return new BindingValue<TTo>( value.Exception );
                case BindingValueType.Value:
                    return new BindingValue<TTo>( ( TTo )value.Value );
                default:
                    throw new NotSupportedException( string.Format( "Non-supported {0}: '{1}'", typeof( BindingValueType ).Name, value.Type ) );
            }
        }

        /// <summary>
        /// Example: with SourceNullValue "-" and FallbackValue "?", a TargetNull yields "-", an
        /// Exception yields "?", and a Value of "x" yields "x".
        /// </summary>
        public TTo Unwrap( BindingValue<TTo> value )
        {
            switch ( value.Type )
            {
                case BindingValueType.TargetNull:
                    return SourceNullValue;
                case BindingValueType.Exception:
                    return FallbackValue;
                case BindingValueType.Value:
                    return value.Value;
                default:
                    throw new NotSupportedException();
            }
        }

        public void Dispose()
        {
            _lastPart.NextBindingValue -= _lastPartOnNextBindingValue.Invoke;

            // Walks backwards and stops at 1. With three parts it unhooks 1→2 and disposes part 2,
            // then unhooks 0→1 and disposes part 1; part 0 is disposed after the loop.
            for ( int i = _parts.Count - 1; i > 0; i-- )
            {
                _parts[i - 1].NextBindingValue -= _parts[i].WeakOnNext.Invoke;
                _parts[i].Dispose();
            }

            _parts[0].Dispose();
        }

        public string DebugInfo
        {
            get
            {
                return String.Format("{0}.{1}", typeof (TFrom).Name, ExpressionUtility.GetPropertyPath(_path));
            }
        }
    }
}
