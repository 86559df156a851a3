/*
 * Wraps a binding value so that a reference-type value is held only weakly. The base class is
 * given default(T), Value reads the weak reference, and Type reports TargetNull once the referent
 * has been collected.
 */
using System;

namespace Dratavo.Bindings
{
    public class WeakBindingValue<T> : BindingValue<T>
    {
        private readonly WeakReference _weakReference;
        private readonly object _boxedValueType;

        public override T Value
        {
            get
            {
                var value = _weakReference.Target;
                // A collected referent reads as default(T), which is null for reference types.
                if ( value == null )
                    return default(T);

                return ( T )value;
            }
        }

        public override BindingValueType Type
        {
            get
            {
                if ( base.Type != BindingValueType.Value )
                    return base.Type;

                // Only a Value result is turned into TargetNull; Exception and the base's other
                // types pass through unchanged.
                if(!_weakReference.IsAlive)
                    return BindingValueType.TargetNull;

                return BindingValueType.Value;
            }
        }

        public WeakBindingValue( Exception exception ) : this( BindingValueType.Exception, default(T), exception ) { }
        public WeakBindingValue( T value ) : this( BindingValueType.Value, value, null ) { }

        private WeakBindingValue( BindingValueType type, T value, Exception exception ) : base( type, default(T), exception )
        {
            // A boxed value type has no other reference, so this instance holds it.
            _boxedValueType = value is ValueType ? ( object )value : null;
            _weakReference = new WeakReference( _boxedValueType ?? value );
        }
    }
}
