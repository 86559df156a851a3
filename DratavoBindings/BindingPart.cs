/*
 * Turns one property-path step into a chain link. The base class gets the property name, the type
 * cast, the not-type, an object-to-object getter built by PropertyGetterFactory, and a flag that
 * is true for reference types.
 */
using System;
using Dratavo.Logging;

namespace Dratavo.Bindings
{
    internal class BindingPart : BindingPart<object, object>
    {
        public BindingPart( PropertyPathPart pathPart )
            : this( pathPart.Type, pathPart.PropertyName, pathPart.TypeCast, pathPart.NotType ) { }

        public BindingPart( Type type, string propertyName, Type typeCast, Type notType )
            : base( propertyName, TryCreateWeaklyTypedGetter( type, propertyName ), typeCast, notType, !type.IsValueType ) { }

        private static Func<object, object> TryCreateWeaklyTypedGetter( Type type, string propertyName )
        {
            try
            {
                return PropertyGetterFactory.BuildGetter( type, propertyName );
            }
            catch ( Exception ex )
            {
                // A getter that cannot be built is logged and then rethrown with its stack trace
                // intact, so constructing the part fails.
                Utility.Logger.Error(ex, "Failed to build WeaklyTypedGetter.");
                throw;
            }
        }
    }
}
