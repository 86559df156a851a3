/*
 * Holds one step of a binding result as one of a value, an exception or TargetNull, and the Type
 * property tells which. HasValue is true only in the value case.
 */
using System;

namespace Dratavo.Bindings
{
    public class BindingValue<T>
    {
        public virtual T Value { get; private set; }
        public virtual BindingValueType Type { get; private set; }
        public Exception Exception { get; private set; }
        public bool HasValue { get { return Type == BindingValueType.Value; } }

        public BindingValue( Exception exception ) : this( BindingValueType.Exception, default(T), exception ) { }
        public BindingValue( T value ) : this( BindingValueType.Value, value, null ) { }

        protected BindingValue( BindingValueType type, T value, Exception exception )
        {
            Type = type;
            Value = value;
            Exception = exception;
        }

        /// <summary>
        /// Returns a new instance on every read, so compare results by Type or IsSameAs, not by
        /// reference.
        /// </summary>
        public static BindingValue<T> TargetNull
        {
            get
            {
                return new BindingValue<T>( BindingValueType.TargetNull, default(T), null );
            }
        }

        /// <summary>
        /// Value types compare by Equals and references by identity: two distinct string objects
        /// with the same text are not the same, while two boxed 5s are. The argument must not be
        /// null.
        /// </summary>
        public bool IsSameAs( BindingValue<T> that )
        {
            if ( Type != that.Type )
                return false;

            switch( Type )
            {
                case BindingValueType.TargetNull:
                    return true;
                case BindingValueType.Exception:
                    return Exception == that.Exception;
                case BindingValueType.Value:
                    return Value is ValueType ? Equals( Value, that.Value ) : ( object )Value == ( object )that.Value;
                default:
                    throw new NotSupportedException( string.Format( "Non-supported {0}: '{1}'", typeof( BindingValueType ).Name, Type ) );
            }
        }
    }
}
