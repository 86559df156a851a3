/*
 * Turns a runtime Type and property name into a cached Func<object, object> that reads that
 * property from an object. FindGetterMethodInfo resolves the getter, public or not, and caches it
 * under a "FullName.propertyName" key; BuildGetter then makes a typed delegate through the generic
 * CreateWeaklyTypedGetter, wraps it with casts and caches that under the same key.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Dratavo.Bindings {
  /// <summary>
  /// Provides an efficent means for dynamically retreiving properties based on a type and property name.
  /// </summary>
  public class PropertyGetterFactory {
    public static Func<object, object> BuildGetter(Type type, string propertyName) {
      var key = String.Join(".", new [] { type.FullName, propertyName });

      Func<object, object> getter;
      // A missing or write-only property is not cached, and CreateGetter throws ArgumentException,
      // so each later call repeats the lookup and throws again.
      if (!WeaklyTypedGetterCache.TryGetValue(key, out getter)) {
        getter = CreateGetter(type, FindGetterMethodInfo(type, propertyName));
        WeaklyTypedGetterCache[key] = getter;
      }

      return getter;
    }

    private static readonly ConcurrentDictionary<string, Func<object, object>> WeaklyTypedGetterCache = new ConcurrentDictionary<string, Func<object, object>>();

    private static readonly MethodInfo CreateGetterMethod = typeof(PropertyGetterFactory).GetMethod("CreateWeaklyTypedGetter", BindingFlags.NonPublic | BindingFlags.Static);

    private static Func<object, object> CreateGetter(Type type, MethodInfo getterMethod) {
      if (getterMethod == null) {
        throw new ArgumentException("The property does not exist or has no getter.", "getterMethod");
      }
      return (Func<object, object>)CreateGetterMethod.MakeGenericMethod(new [] { type, getterMethod.ReturnType }).Invoke(null, new object[] { getterMethod });
    }

    private static Func<object, object> CreateWeaklyTypedGetter<TTarget, TResult>(MethodInfo method) {
      // A null target with an instance method gives an open delegate whose first parameter is the
      // instance, so one delegate reads from any TTarget; passing an object that is not a TTarget
      // throws InvalidCastException.
      var handler = (Func<TTarget, TResult>) Delegate.CreateDelegate(typeof(Func<TTarget, TResult>), null, method);
      return t => handler((TTarget) t);
    }

    private static readonly ConcurrentDictionary<string, MethodInfo> GetterMethodInfoCache = new ConcurrentDictionary<string, MethodInfo>();

    public static MethodInfo FindGetterMethodInfo(Type type, string propertyName) {
      var key = String.Join(".", new [] { type.FullName, propertyName });

      MethodInfo propMethod;
      if (!GetterMethodInfoCache.TryGetValue(key, out propMethod)) {
        var propertyInfo = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (propertyInfo == null || !propertyInfo.CanRead) {
          return null;
        }

        propMethod = propertyInfo.GetGetMethod(true);
        GetterMethodInfoCache[key] = propMethod;
      }

      return propMethod;
    }
  }
}
