/*
 * Describes one step of a property path: the property's declaring type and name, plus the type its
 * value is cast to by As and the type excluded by Not, either of which may be null.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Dratavo.Bindings {
  public class PropertyPathPart {
    public PropertyPathPart(MemberExpression expression, Type typeCast = null, Type notType = null)
      : this(expression.Member, typeCast, notType) {
    }

    public PropertyPathPart(MemberInfo member, Type typeCast = null, Type notType = null)
      : this(member.DeclaringType, member.Name, typeCast, notType) {
    }

    public PropertyPathPart(Type type, string propertyName, Type typeCast = null, Type notType = null) {
      Type = type;
      PropertyName = propertyName;
      TypeCast = typeCast;
      NotType = notType;
    }

    public Type Type { get; private set; }

    public string PropertyName { get; private set; }

    public Type TypeCast { get; private set; }

    public Type NotType { get; private set; }
  }
}
