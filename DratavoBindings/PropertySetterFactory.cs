/*
 * Write-side counterpart of the getter factory: resolves a property's setter, public or not,
 * caches it under a "FullName.propertyName" key, and turns it into a cached Action<object, object>
 * taking the target and the value.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace Dratavo.Bindings {
  /// <summary>
  /// Provides an efficent means for dynamically setting properties based on a type and property name.
  /// </summary>
  public class PropertySetterFactory {

    public static Action<object, object> BuildSetter(System.Type type, string propertyName) {
      var key = String.Join(".", new [] { type.FullName, propertyName });

      Action<object, object> setter;
      if (!WeaklyTypedSetterCache.TryGetValue(key, out setter)) {
        // A missing or read-only property is not cached, and CreateSetter throws ArgumentException
        // on the null it receives, so each later call repeats the lookup.
        setter = CreateSetter(type, FindSetterMethodInfo(type, propertyName));
        WeaklyTypedSetterCache[key] = setter;
      }

      return setter;
    }

    private static readonly ConcurrentDictionary<string, Action<object, object>> WeaklyTypedSetterCache = new ConcurrentDictionary<string, Action<object, object>>();

    private static readonly MethodInfo CreateSetterMethod = typeof(PropertySetterFactory).GetMethod("CreateWeaklyTypedSetter", BindingFlags.NonPublic | BindingFlags.Static);

    public static Action<object, object> CreateSetter(System.Type type, MethodInfo setterMethod) {
      if (setterMethod == null) {
        throw new ArgumentException("The property does not exist or has no setter.", "setterMethod");
      }
      // The value type comes from the setter's single parameter, so for an int property the
      // generic method is closed as <type, int>.
      return (Action<object, object>)CreateSetterMethod.MakeGenericMethod(new [] { type, setterMethod.GetParameters()[0].ParameterType }).Invoke(null, new object[] { setterMethod });
    }

    private static Action<object, object> CreateWeaklyTypedSetter<TTarget, TValue>(MethodInfo method) {
      var handler = (Action<TTarget, TValue>) Delegate.CreateDelegate(typeof(Action<TTarget, TValue>), null, method);
      // Both arguments are cast back from object; a value of the wrong type throws
      // InvalidCastException, and null for a value-type property throws when unboxed.
      return (t,v) => handler((TTarget) t, (TValue) v);
    }

    private static readonly ConcurrentDictionary<string, MethodInfo> SetterMethodInfoCache = new ConcurrentDictionary<string, MethodInfo>();

    public static MethodInfo FindSetterMethodInfo(Type type, string propertyName) {
      var key = String.Join(".", new [] { type.FullName, propertyName });

      MethodInfo propMethod;
      if (!SetterMethodInfoCache.TryGetValue(key, out propMethod)) {
        var propertyInfo = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (propertyInfo == null || !propertyInfo.CanWrite) {
          return null;
        }

        propMethod = propertyInfo.GetSetMethod(true);
        SetterMethodInfoCache[key] = propMethod;
      }

      return propMethod;
    }
  }
}
