/*
 * Turns each source value pushed into a binding chain into the value of one named property read
 * from it, and republishes the result to the subscribers of NextBindingValue. OnNext stores the
 * incoming source in _previous, raises the read result, and then listens to the source's
 * PropertyChanged event. When that property changes later, it is read again on the binding
 * dispatcher. Replacing the source or calling Dispose unhooks the stored source first.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Dratavo.Logging;

namespace Dratavo.Bindings
{
    internal class BindingPart<TFrom, TTo> : IDisposable
    {
        public event Action<BindingValue<TTo>> NextBindingValue
        {
            add
            {
                _nextBindingValue.Add(value);
            }
            remove
            {
                _nextBindingValue.Remove(value);
            }
        }
        
        /// <summary>
        /// Built once per closed generic type in the static constructor, then bound to each
        /// instance through WeakDelegate.Create in the constructor.
        /// </summary>
        internal static readonly Action<BindingPart<TFrom,TTo>, BindingValue<TFrom>> UnboundOnNext;
        private static readonly Action<BindingPart<TFrom,TTo>, object, PropertyChangedEventArgs> UnboundOnPropertyChanged;

        private readonly WeakEventAction<BindingValue<TTo>> _nextBindingValue = new WeakEventAction<BindingValue<TTo>>();
        private readonly string _propertyName;
        private readonly Func<TFrom, TTo> _getPropertyValue;
        private readonly Type _typeCast;
        private readonly Type _notType;
        private readonly bool _isSourceReferenceType;
        private readonly IBindingDispatcher _dispatcher;
        private readonly WeakDelegate<object, PropertyChangedEventArgs> _onPropertyChanged;
        private readonly WeakDelegate<BindingValue<TFrom>> _onNext;
        private BindingValue<TFrom> _previous;

        public BindingValue<TTo> LatestValue { get { return GetValue( _previous ); } }

        public WeakDelegate<BindingValue<TFrom>> WeakOnNext
        {
            get { return _onNext; }
        }

        /// <summary>
        /// Takes the property name and getter from the lambda and applies no type filter. Change
        /// listening is enabled only when TFrom is a reference type.
        /// </summary>
        public BindingPart( Expression<Func<TFrom, TTo>> property )
            : this( ExpressionUtility.GetPropertyName( property ), ExpressionUtility.GetGetter( property ), null, null, !typeof( TFrom ).IsValueType ) { }

        protected BindingPart( string propertyName, Func<TFrom, TTo> getPropertyValue, Type typeCast, Type notType, bool isSourceReferenceType )
        {
            if ( propertyName == null )
                throw new ArgumentNullException( "propertyName" );

            if ( getPropertyValue == null )
                throw new ArgumentNullException( "getPropertyValue" );

            _propertyName = propertyName;
            _getPropertyValue = getPropertyValue;
            _dispatcher = BindingManager.Instance.DefaultBindingDispatcher;
            _typeCast = typeCast;
            _notType = notType;
            _isSourceReferenceType = isSourceReferenceType;
            _onNext = WeakDelegate.Create( this, UnboundOnNext );
            _onPropertyChanged = WeakDelegate.Create( this, UnboundOnPropertyChanged );
        }

        static BindingPart()
        {
            UnboundOnNext = UnboundDelegate.Create<BindingPart<TFrom, TTo>, BindingValue<TFrom>>( x => x.OnNext );
            UnboundOnPropertyChanged = UnboundDelegate.Create<BindingPart<TFrom, TTo>, object, PropertyChangedEventArgs>( x => x.OnPropertyChanged );
        }

        public void OnNext( TFrom value )
        {
            OnNext(new BindingValue<TFrom>( value ) );
        }

        /// <summary>
        /// A null input is ignored. An input that IsSameAs the stored one raises nothing and keeps
        /// the existing subscription, so pushing the same object again does not notify again.
        /// Otherwise the old listener is removed before _previous is replaced. The new result is
        /// then raised, and only after that is the new source hooked, so change notifications start
        /// after the initial read has gone out.
        /// </summary>
        public void OnNext( BindingValue<TFrom> current )
        {
            if( current == null )
                return;

            if ( _previous != null )
            {
                if(current.IsSameAs( _previous ) )
                    return;

                TryRemovePropertyChangedHandler( _previous );
                _previous = null;
            }

            _previous = WrapPreviousValue( current );
            RaiseNextBindingValue( GetValue( current ) );
            TryAddPropertyChangedHandler( current );
        }

        /// <summary>
        /// Chooses what to keep as the stored source. A null value becomes TargetNull, a boxed
        /// value type is kept as is, and any other object is wrapped in a WeakBindingValue.
        /// Exception and TargetNull inputs are kept unchanged. Any other type is logged and yields
        /// null, leaving nothing stored.
        /// </summary>
        private static BindingValue<TFrom> WrapPreviousValue( BindingValue<TFrom> current )
        {
            switch ( current.Type )
            {
                case BindingValueType.Value:
                    if ( current.Value == null )
                        return BindingValue<TFrom>.TargetNull;

                    if ( current.Value.GetType().IsValueType )
                        return current;

                    return new WeakBindingValue<TFrom>( current.Value );
                case BindingValueType.Exception:
                case BindingValueType.TargetNull:
                    return current;
            }

            Logger.Error(string.Format("Unexpected '{0}' value '{1}'", typeof(TTo).Name, current.Type));
            return null;
        }

        private void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Events for other properties of the same source are ignored; the string comparison is
            // ordinal and case-sensitive.
            if(e.PropertyName != _propertyName)
                return;

            // The re-read runs later on the dispatcher, so it uses whatever _previous holds at
            // that moment. If the source was replaced or cleared in between, the newer source is
            // read or nothing is raised.
            _dispatcher.BeginInvoke( () =>
                                     {
                                         var bindingValue = _previous; //local copy for thread-safety
                                         if(bindingValue == null || !bindingValue.HasValue)
                                             return;

                                         RaiseNextBindingValue( GetValue( bindingValue ) );
                                     } );
        }

        private void RaiseNextBindingValue( BindingValue<TTo> value )
        {
            _nextBindingValue.Invoke( value );
        }

        /// <summary>
        /// Maps a stored source to the published result. An exception from the getter is logged and
        /// returned as an exception value instead of propagating. A null property value, or one
        /// filtered out by the type checks, becomes TargetNull.
        /// </summary>
        private BindingValue<TTo> GetValue(BindingValue<TFrom> value)
        {
            switch ( value.Type )
            {
                case BindingValueType.TargetNull:
                    return BindingValue<TTo>.TargetNull;
                case BindingValueType.Exception:
                    return new BindingValue<TTo>( value.Exception );
                case BindingValueType.Value:
                    if ( value.Value == null )
                        return BindingValue<TTo>.TargetNull;

                    try
                    {
                        var propertyValue = _getPropertyValue( value.Value );
                        if ( propertyValue == null )
                            return BindingValue<TTo>.TargetNull;

                        // _typeCast requires the exact runtime type: with _typeCast set to a base
                        // class, an instance of a derived class still yields TargetNull.
                        if ( _typeCast != null && propertyValue.GetType() != _typeCast )
                            return BindingValue<TTo>.TargetNull;

                        // _notType excludes its own type and every type assignable to it, so a
                        // subclass of _notType also yields TargetNull.
                        if ( _notType != null && _notType.IsAssignableFrom( propertyValue.GetType() ) )
                            return BindingValue<TTo>.TargetNull;

                        return new BindingValue<TTo>( propertyValue );
                    }
                    catch ( Exception ex )
                    {
                        Utility.Logger.Error(ex, "GetValue Failed.");
                        return new BindingValue<TTo>( ex );
                    }
                default:
                    throw new NotSupportedException( string.Format( "Non-supported {0}: '{1}'", typeof( BindingValueType ).Name, value.Type ) );
            }
        }

        private void TryAddPropertyChangedHandler( BindingValue<TFrom> value )
        {
            var notifyPropertyChanged = GetNotifyPropertyChanged( value );
            if( notifyPropertyChanged != null )
                notifyPropertyChanged.PropertyChanged += _onPropertyChanged.Invoke;
        }

        private void TryRemovePropertyChangedHandler( BindingValue<TFrom> value )
        {
            var notifyPropertyChanged = GetNotifyPropertyChanged( value );
            if( notifyPropertyChanged != null )
                notifyPropertyChanged.PropertyChanged -= _onPropertyChanged.Invoke;
        }

        /// <summary>
        /// A source is checked for INotifyPropertyChanged only if it is a reference type and
        /// currently holds a value. For value-type sources this returns null, so no listener is
        /// hooked.
        /// </summary>
        private INotifyPropertyChanged GetNotifyPropertyChanged( BindingValue<TFrom> value )
        {
            if ( value != null && value.HasValue && _isSourceReferenceType )
                return value.Value as INotifyPropertyChanged;

            return null;
        }

        /// <summary>
        /// Unhooks the stored source and clears it; afterwards OnNext can start again with a new
        /// source.
        /// </summary>
        public void Dispose()
        {
            TryRemovePropertyChangedHandler( _previous );
            _previous = null;
        }
    }
}
