/*
 * Turns lambda expressions over property chains into a property name, a dotted path or typed path
 * parts, joins two such lambdas into one, and caches compiled getters for them. Each public
 * overload passes its lambda to a private walker; the unused obj argument on some overloads only
 * lets TObj be inferred. The walkers start at the lambda body and follow each member's inner
 * expression toward the parameter, so nodes arrive outermost first and are reversed where order
 * matters. Calls to As and Not may sit inside a path and are matched by name against MethodInfo
 * fields resolved once by reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Dratavo.Bindings {

  public static class ExpressionUtility {

    public static string GetPropertyName<TObj, TProperty>(TObj obj, Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    public static string GetPropertyName<TObj>(TObj obj, Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    public static string GetPropertyName<TObj, TProperty>(this Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    public static string GetPropertyName<TObj>(this Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    public static string GetPropertyName<T>(this Expression<Func<T>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    public static string GetPropertyName(this Expression<Func<object>> propertyExpression) {
      return GetPropertyNameInternal(propertyExpression);
    }

    /// <summary>
    /// Yields only the last property name: for x =&gt; x.Address.City it returns City. A value-type
    /// property in a lambda returning object is wrapped in a Convert node, which is why the unary
    /// operand is tried. A field, method call or constant throws ArgumentException.
    /// </summary>
    private static string GetPropertyNameInternal(LambdaExpression propertyExpression) {
      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null && propertyExpression.Body is UnaryExpression) {
        memberExpression = ((UnaryExpression) propertyExpression.Body).Operand as MemberExpression;
      }

      if (memberExpression == null) {
        throw new ArgumentException("Invalid argument", "propertyExpression");
      }
      if ((memberExpression.Member as PropertyInfo) == null) {
        throw new ArgumentException("Argument is not a property", "propertyExpression");
      }

      return memberExpression.Member.Name;
    }

    public static string GetPropertyPath<TObj, TProperty>(TObj obj, Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    public static string GetPropertyPath<TObj>(TObj obj, Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    public static string GetPropertyPath<TObj, TProperty>(this Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    public static string GetPropertyPath<TObj>(this Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    public static string GetPropertyPath<T>(this Expression<Func<T>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    public static string GetPropertyPath(this Expression<Func<object>> propertyExpression) {
      return GetPropertyPathInternal(propertyExpression);
    }

    /// <summary>
    /// Collects names from the outermost property inward and stops silently at the first node that
    /// is not a property access, such as the parameter, a field or an As call. Example: x =&gt;
    /// x.A.B.C collects C, B, A, and the reversed join gives A.B.C, while x =&gt;
    /// x.A.As&lt;T&gt;().B gives only B.
    /// </summary>
    private static string GetPropertyPathInternal(LambdaExpression propertyExpression) {
      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null && propertyExpression.Body is UnaryExpression) {
        memberExpression = ((UnaryExpression) propertyExpression.Body).Operand as MemberExpression;
      }

      if (memberExpression == null) {
        throw new ArgumentException("Invalid argument", "propertyExpression");
      }
      if ((memberExpression.Member as PropertyInfo) == null) {
        throw new ArgumentException("Argument is not a property", "propertyExpression");
      }

      var path = new List<string>();
      path.Add(memberExpression.Member.Name);
      var nextMemberExpression = memberExpression.Expression as MemberExpression;
      while (nextMemberExpression != null && (nextMemberExpression.Member as PropertyInfo) != null) {
        path.Add(nextMemberExpression.Member.Name);
        nextMemberExpression = nextMemberExpression.Expression as MemberExpression;
      }

      return string.Join(".", path.ToArray().Reverse());
    }

    public static PropertyPathPart[] GetPropertyPathParts<TObj, TProperty>(TObj obj, Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    public static PropertyPathPart[] GetPropertyPathParts<TObj>(TObj obj, Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    public static PropertyPathPart[] GetPropertyPathParts<TObj, TProperty>(this Expression<Func<TObj, TProperty>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    public static PropertyPathPart[] GetPropertyPathParts<TObj>(this Expression<Func<TObj, object>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    public static PropertyPathPart[] GetPropertyPathParts<T>(this Expression<Func<T>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    public static PropertyPathPart[] GetPropertyPathEx(this Expression<Func<object>> propertyExpression) {
      return GetPropertyPathPartsInternal(propertyExpression);
    }

    /// <summary>
    /// Each property access becomes a PropertyPathPart, and the list is reversed at the end so the
    /// first part is the one read from the parameter. An As or Not call is not a part of its own:
    /// its type is held as pending and attached to the next property found inward, whose value the
    /// call wraps. Example: x =&gt; x.A.As&lt;Foo&gt;().B collects B, then A with TypeCast Foo, and
    /// returns [A (TypeCast Foo), B].
    /// </summary>
    private static PropertyPathPart[] GetPropertyPathPartsInternal(LambdaExpression propertyExpression) {
      var parts = new List<PropertyPathPart>();
      Expression currentExpression = propertyExpression.Body;
      Type currentTypeCast = null;
      Type currentNotType = null;
      while (currentExpression != null) {
        var currentParameterExpression = currentExpression as ParameterExpression;
        if (currentParameterExpression != null) {
          // Reaching the lambda's own parameter ends the walk; any other parameter is rejected. A
          // static property has a null inner expression, which ends the loop instead.
          if (propertyExpression.Parameters.Count != 0 && currentParameterExpression == propertyExpression.Parameters[0]) {
            break;
          }

          throw new ArgumentException("Invalid argument.", "propertyExpression");
        }

        var currentMemberExpression = currentExpression as MemberExpression;
        if (currentMemberExpression == null) {
          var methodCallExpression = currentExpression as MethodCallExpression;
          if (methodCallExpression == null) {
            throw new ArgumentException("Invalid Expression found. ", "propertyExpression");
          }

          // A call here would be the final value of the path, so x => x.A.As<Foo>() throws.
          if (parts.Count == 0) {
            throw new ArgumentException("Invalid MethodCallExpression before path parts were supplied. ", "propertyExpression");
          }

          // Calls are matched by method name only, so a method named As or Not with the right
          // argument count is accepted.
          if (methodCallExpression.Method.Name == AsMethodInfo.Name) {
            if (methodCallExpression.Arguments.Count != 1) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }

            // As<T> returns T, so its return type is the cast target.
            currentTypeCast = methodCallExpression.Method.ReturnType;
            currentExpression = methodCallExpression.Arguments[0];
          } else if (methodCallExpression.Method.Name == NotMethodInfo.Name) {
            if (methodCallExpression.Arguments.Count != 2) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }

            // Not's type must appear as a constant such as typeof(Foo) written inline; a type held
            // in a captured variable arrives as a field access and fails this check.
            var typeExpression = methodCallExpression.Arguments[1] as ConstantExpression;
            if (typeExpression == null) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }

            currentNotType = typeExpression.Value as Type;
            if (currentNotType == null) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }

            currentExpression = methodCallExpression.Arguments[0];
          } else {
            throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
          }
        } else {
          if ((currentMemberExpression.Member as PropertyInfo) == null) {
            throw new ArgumentException("Argument is not a property", "propertyExpression");
          }

          // The pending cast and not-type belong only to this part, so they are cleared before
          // moving inward.
          parts.Add(new PropertyPathPart(currentMemberExpression, currentTypeCast, currentNotType));
          currentTypeCast = null;
          currentNotType = null;
          currentExpression = currentMemberExpression.Expression;
        }
      }

      if (parts.Count == 0) {
        throw new ArgumentException("Expression must contain at least one property.", "propertyExpression");
      }

      parts.Reverse();
      return parts.ToArray();
    }

    /// <summary>
    /// Result of Parse: the lambda's parameter plus the raw path nodes, properties and As or Not
    /// calls, ordered from the body inward.
    /// </summary>
    private class PropertyExpressionParts {
      public PropertyExpressionParts(ParameterExpression parameterExpression, IEnumerable<Expression> pathExpressions) {
        ParameterExpression = parameterExpression;
        PathExpressions = pathExpressions;
      }

      public ParameterExpression ParameterExpression { get; private set; }

      public IEnumerable<Expression> PathExpressions { get; private set; }
    }

    /// <summary>
    /// GetMethod with only a name throws if that name is overloaded, so each of As and Not must
    /// stay a single public static method.
    /// </summary>
    private static readonly MethodInfo AsMethodInfo = typeof (ExpressionUtility).GetMethod("As");
    private static readonly MethodInfo NotMethodInfo = typeof (ExpressionUtility).GetMethod("Not");

    /// <summary>
    /// Returns obj as T, or null when obj is not a T.
    /// </summary>
    public static T As<T>(this object obj) where T : class {
      return (obj as T);
    }

    /// <summary>
    /// Returns null when obj is an instance of type or a subclass of it, otherwise obj unchanged;
    /// the path walkers record that type as the part's NotType.
    /// </summary>
    public static T Not<T>(this T obj, System.Type type) where T : class {
      return type.IsInstanceOfType(obj) ? default (T) : obj;
    }

    /// <summary>
    /// Splices the second lambda's path nodes onto the first lambda's path. Example: a =&gt; a.B
    /// and b =&gt; b.C.D parse to [B] and [D, C]; the list [D, C, B, a] is rebuilt by BuildBody
    /// into a =&gt; a.B.C.D, dropping b. The first lambda may end in As or Not; the second only
    /// when allowTrailingMethodCall is true.
    /// </summary>
    public static Expression<Func<TFrom, TTo>> ComposePropertyPaths<TFrom, TMid, TTo>(this Expression<Func<TFrom, TMid>> propertyExpression0, Expression<Func<TMid, TTo>> propertyExpression1, bool allowTrailingMethodCall = false) {
      var expression0Parts = Parse(propertyExpression0, true);
      var expression1Parts = Parse(propertyExpression1, allowTrailingMethodCall);
      var newParts = new List<Expression>();
      newParts.AddRange(expression1Parts.PathExpressions);
      newParts.AddRange(expression0Parts.PathExpressions);
      newParts.Add(expression0Parts.ParameterExpression);
      return Expression.Lambda<Func<TFrom, TTo>>(BuildBody(newParts), expression0Parts.ParameterExpression);
    }

    /// <summary>
    /// Expects nodes ordered outermost first and ending with the parameter, and builds each node's
    /// inner expression by recursion before wrapping it. Properties are recreated with
    /// Expression.Property; As and Not are recreated as static calls whose first argument is the
    /// rebuilt inner expression, keeping their other arguments such as Not's type constant.
    /// </summary>
    private static Expression BuildBody(IEnumerable<Expression> expressions) {
      var currentExpression = expressions.First();
      var remainingExpressions = expressions.Skip(1);

      if (currentExpression is ParameterExpression) {
        return currentExpression;
      }

      var memberExpression = currentExpression as MemberExpression;
      if (memberExpression != null) {
        var propertyInfo = memberExpression.Member as PropertyInfo;
        if (propertyInfo == null) {
          throw new NotSupportedException("MemberExpression type was not supported.");
        }
        return Expression.Property(BuildBody(remainingExpressions), propertyInfo);
      }

      var methodCallExpression = currentExpression as MethodCallExpression;
      if (methodCallExpression != null) {
        var targetExpression = BuildBody(remainingExpressions);
        return Expression.Call(null, methodCallExpression.Method, new[] {targetExpression}.Concat(methodCallExpression.Arguments.Skip(1)));
      }

      throw new NotSupportedException("Expression type was not supported.");
    }

    /// <summary>
    /// Same inward walk as GetPropertyPathPartsInternal, but keeps the original nodes and the
    /// parameter so ComposePropertyPaths can rebuild them. With trailingMethodCallOk true the body
    /// itself may be an As or Not call; Not's type argument is not checked here.
    /// </summary>
    private static PropertyExpressionParts Parse<TFrom, TTo>(this Expression<Func<TFrom, TTo>> propertyExpression, bool trailingMethodCallOk) {
      ParameterExpression parameterExpression = null;
      var parts = new List<Expression>();
      Expression currentExpression = propertyExpression.Body;
      while (currentExpression != null) {
        var currentParameterExpression = currentExpression as ParameterExpression;
        if (currentParameterExpression != null) {
          // If the walk ends at null instead, as for a static property, the returned parameter
          // stays null.
          if (propertyExpression.Parameters.Count == 0 || currentParameterExpression != propertyExpression.Parameters[0]) {
            throw new ArgumentException("Invalid argument.", "propertyExpression");
          }

          parameterExpression = currentParameterExpression;
          break;
        }

        var currentMemberExpression = currentExpression as MemberExpression;
        if (currentMemberExpression == null) {
          var methodCallExpression = currentExpression as MethodCallExpression;
          if (methodCallExpression == null) {
            throw new ArgumentException("Invalid Expression found. ", "propertyExpression");
          }

          if (trailingMethodCallOk == false && parts.Count == 0) {
            throw new ArgumentException("Invalid MethodCallExpression before path parts were supplied. ", "propertyExpression");
          }

          if (methodCallExpression.Method.Name == AsMethodInfo.Name) {
            if (methodCallExpression.Arguments.Count != 1) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }
          } else if (methodCallExpression.Method.Name == NotMethodInfo.Name) {
            if (methodCallExpression.Arguments.Count != 2) {
              throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
            }
          } else {
            throw new ArgumentException("Supplied MethodCallExpression is not supported in propertyExpression. ", "propertyExpression");
          }

          parts.Add(methodCallExpression);
          currentExpression = methodCallExpression.Arguments[0];
        } else {
          if ((currentMemberExpression.Member as PropertyInfo) == null) {
            throw new ArgumentException("Argument is not a property", "propertyExpression");
          }

          parts.Add(currentMemberExpression);
          currentExpression = currentMemberExpression.Expression;
        }
      }

      if (parts.Count == 0) {
        throw new ArgumentException("Expression must contain at least one property.", "propertyExpression");
      }

      return new PropertyExpressionParts(parameterExpression, parts);
    }

    /// <summary>
    /// The static dictionary exists once per closed TType/TProperty pair.
    /// </summary>
    private class GetterCache<TType, TProperty> {
      private static readonly ConcurrentDictionary<string, Func<TType, TProperty>> _cache = new ConcurrentDictionary<string, Func<TType, TProperty>>();

      public static Func<TType, TProperty> GetGetter(Expression<Func<TType, TProperty>> property) {
        // GetPropertyPath refuses what is not a property path, but stops at an As or Not call, so the
        // key adds the whole expression and each call along it with its type arguments.
        var key = property.GetPropertyPath() + " " + property;
        for (var current = property.Body; current is MemberExpression || current is MethodCallExpression; ) {
          var methodCallExpression = current as MethodCallExpression;
          key += methodCallExpression == null ? "" : " " + methodCallExpression.Method;
          current = methodCallExpression == null ? ((MemberExpression) current).Expression : methodCallExpression.Arguments[0];
        }
        Func<TType, TProperty> value;
        // Lookup and store are separate steps, so two threads missing at once both compile; the
        // later store replaces the earlier delegate.
        if (_cache.TryGetValue(key, out value)) {
          return value;
        }
        value = property.Compile();
        _cache[key] = value;
        return value;
      }
    }

    /// <summary>
    /// The first call for an expression pays for Compile; later calls reuse the cached delegate.
    /// </summary>
    public static TTo GetValue<TFrom, TTo>(this TFrom source, Expression<Func<TFrom, TTo>> property) {
      return GetGetter(property)(source);
    }

    public static Func<TFrom, TTo> GetGetter<TFrom, TTo>(this Expression<Func<TFrom, TTo>> property) {
      return GetterCache<TFrom, TTo>.GetGetter(property);
    }
  }
}
