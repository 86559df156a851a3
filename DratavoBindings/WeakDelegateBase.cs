/*
 * Splits a delegate into a weakly held target and a cached open delegate that takes the target as
 * an extra argument, so a stored handler does not keep its subscriber alive. The open delegate is
 * built once per MethodInfo by reflection: CreateDelegate picks a Builder by parameter count and
 * closes it over the parameter types plus the declaring type, and the builder wraps a typed
 * delegate in one that casts an object target. Equality compares the open delegate and the current
 * target, so two wrappers of the same method on the same object match.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Dratavo.Bindings
{
    public abstract class WeakDelegateBase : IEquatable<WeakDelegateBase>
    {
        private readonly WeakReference _target;
        protected readonly Delegate _invoke;

        protected object Target => _target?.Target;
        /// <summary>
        /// A null _target means the method is static, which is treated as always alive.
        /// </summary>
        public bool IsAlive => _target == null || _target.IsAlive;

        protected WeakDelegateBase(Delegate action) : this(action.Target, Unbind(action.Method))
        {
        }

        protected WeakDelegateBase(object target, Delegate invoke)
        {
            _target = target != null ? new WeakReference(target) : null;
            _invoke = invoke;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WeakDelegateBase);
        }

        public bool Equals(WeakDelegateBase other)
        {
            // Target is read fresh each time; two wrappers of the same method whose targets were
            // both collected compare equal.
            return other != null && _invoke == other._invoke && Target == other.Target;
        }

        public override int GetHashCode()
        {
            // The hash uses only the open delegate, because Target can become null after
            // collection and equal objects must keep the same hash.
            return _invoke.GetHashCode();
        }

        public static bool operator ==(WeakDelegateBase a, WeakDelegateBase b)
        {
            // When a is null, the result is true only if b is also null.
            return a?.Equals(b) ?? Equals(b, null);
        }

        public static bool operator !=(WeakDelegateBase a, WeakDelegateBase b)
        {
            return !(a == b);
        }

        protected interface IBuilder
        {
            Delegate Build(MethodInfo method);
        }

        static readonly ConcurrentDictionary<MethodInfo, Delegate> _untypedDelegateCache =
            new ConcurrentDictionary<MethodInfo, Delegate>();

        /// <summary>
        /// Indexed by parameter count, so only methods with zero to two parameters are supported;
        /// more parameters throw IndexOutOfRangeException.
        /// </summary>
        static readonly Type[] _builderTypes = new[]
        {
            typeof(Builder<>),
            typeof(Builder<,>),
            typeof(Builder<,,>)
        };

        private class Builder<TTarget> : IBuilder
        {
            public Delegate Build(MethodInfo method)
            {
                var handler = UnboundDelegate.GetDelegate<Action<TTarget>>(method);
                // Casts the weakly held object back to the declaring type before calling the typed
                // delegate.
                return new Action<object>(t => handler((TTarget) t));
            }
        }

        private class Builder<T1, TTarget> : IBuilder
        {
            public Delegate Build(MethodInfo method)
            {
                var handler = UnboundDelegate.GetDelegate<Action<TTarget, T1>>(method);
                return new Action<object, T1>((t, arg1) => handler((TTarget) t, arg1));
            }
        }

        private class Builder<T1, T2, TTarget> : IBuilder
        {
            public Delegate Build(MethodInfo method)
            {
                var handler = UnboundDelegate.GetDelegate<Action<TTarget, T1, T2>>(method);
                return new Action<object, T1, T2>((t, arg1, arg2) => handler((TTarget) t, arg1, arg2));
            }
        }

        private static Delegate Unbind(MethodInfo method)
        {
            // Under contention CreateDelegate may run more than once, but GetOrAdd stores and
            // returns a single result per method.
            return _untypedDelegateCache.GetOrAdd(method, CreateDelegate);
        }

        private static Delegate CreateDelegate(MethodInfo method)
        {
            var callParams = method.GetParameters();
            var callParamTypes = new Type[callParams.Length + 1];
            for (var i = 0; i < callParams.Length; i++)
                callParamTypes[i] = callParams[i].ParameterType;

            // The declaring type goes last because each Builder lists argument types first and
            // TTarget last; e.g. an instance method M(int) on Foo yields Builder<int, Foo>.
            callParamTypes[callParamTypes.Length - 1] = method.DeclaringType;

            var t = _builderTypes[callParams.Length].MakeGenericType(callParamTypes);
            var builder = (IBuilder) Activator.CreateInstance(t);
            return builder.Build(method);
        }
    }
}
