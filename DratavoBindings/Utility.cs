/*
 * Small binding helpers: a log category, a default-value test, an already-completed task, a
 * one-shot disposer for a group of objects, and delegate wrappers. UnboundDelegate turns a method
 * group written against a type into an open delegate that takes the target as its first argument.
 * WeakDelegate.Create pairs such an unbound delegate with a target kept by the base class and
 * passes that target back in on each invocation. The other Create overloads wrap a bound delegate,
 * or return the existing weak delegate when the bound one already points at it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Reflection;

namespace Dratavo.Bindings {
  public static class Utility {
    public static readonly Dratavo.Logging.LogCategory Logger = new Dratavo.Logging.LogCategory("Dratavo.Bindings");

    /// <summary>
    /// The default comparer is used, so null for references and zero for numbers count as default.
    /// </summary>
    public static bool IsDefault<T>(T value) {
      return EqualityComparer<T>.Default.Equals(value, default(T));
    }

    /// <summary>
    /// The task is already completed with value when returned.
    /// </summary>
    public static Task<T> TaskFromResult<T>(T value) {
      var completionSource = new TaskCompletionSource<T>();
      completionSource.SetResult(value);
      return completionSource.Task;
    }
  }

  public sealed class Disposables : IDisposable {
    private readonly object _lock = new object();

    private IDisposable[] _disposables;
    private bool _isDisposed;

    public Disposables(params IDisposable[] disposables) {
      _disposables = disposables;
    }
    /// <summary>
    /// The lock guards only the flag, so repeated or concurrent calls dispose the items once; the
    /// disposing itself runs outside the lock.
    /// </summary>
    public void Dispose() {
      // After a finished Dispose the array is null, so later calls return here without taking the
      // lock.
      if (_disposables == null) {
        return;
      }
      lock (_lock) {
        if (_isDisposed) {
          return;
        }
        _isDisposed = true;
      }

      foreach (var disposable in _disposables)
        disposable.Dispose();

      _disposables = null;
    }
  }

  public static class UnboundDelegate {
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<MethodInfo, Delegate> _typedDelegateCache = new System.Collections.Concurrent.ConcurrentDictionary<MethodInfo, Delegate>();

    public static Action<TTarget> Create<TTarget>(Expression<Func<TTarget, Action>> expression) {
      return GetDelegate<Action<TTarget>>(UnwrapExpression(expression));
    }

    public static Action<TTarget, T1> Create<TTarget, T1>(Expression<Func<TTarget, Action<T1>>> expression) {
      return GetDelegate<Action<TTarget, T1>>(UnwrapExpression(expression));
    }

    public static Action<TTarget, T1, T2> Create<TTarget, T1, T2>(Expression<Func<TTarget, Action<T1, T2>>> expression) {
      return GetDelegate<Action<TTarget, T1, T2>>(UnwrapExpression(expression));
    }

    public static Action<TTarget, object, TEventArgs> Create<TTarget, TEventArgs>(Expression<Func<TTarget, EventHandler<TEventArgs>>> expression) where TEventArgs : EventArgs {
      return GetDelegate<Action<TTarget, object, TEventArgs>>(UnwrapExpression(expression));
    }

    public static Action<TTarget, object, EventArgs> Create<TTarget>(Expression<Func<TTarget, EventHandler>> expression) {
      return GetDelegate<Action<TTarget, object, EventArgs>>(UnwrapExpression(expression));
    }

    /// <summary>
    /// Accepts only a body that converts a call made on a constant MethodInfo, the shape a method
    /// group such as x =&gt; x.OnChanged takes inside an expression tree. The method must be
    /// declared on T itself; one inherited from a base type is rejected.
    /// </summary>
    private static MethodInfo UnwrapExpression<T, TAction>(Expression<Func<T, TAction>> expression) {
      var unaryExpression = expression.Body as UnaryExpression;
      if (unaryExpression == null) {
        throw new ArgumentException("Cast to " + typeof(TAction).Name + " not found", "expression");
      }

      var methodCallExpression = unaryExpression.Operand as MethodCallExpression;
      if (methodCallExpression?.Object == null) {
        throw new ArgumentException("Call to CreateDelegate not found", "expression");
      }

      var constantExpression = methodCallExpression.Object as ConstantExpression;
      if (constantExpression == null) {
        throw new ArgumentException("Call.Object to CreateDelegate is not a constant", "expression");
      }

      var methodInfo = constantExpression.Value as MethodInfo;
      if (methodInfo == null || methodInfo.DeclaringType != typeof(T)) {
        throw new ArgumentException("MethodInfo not found or not defined on type T", "expression");
      }

      return methodInfo;
    }

    internal static T GetDelegate<T>(MethodInfo method) where T : class {
      // A null target binds the instance method as open, taking the instance as its first
      // argument; the result is cached per MethodInfo.
      return _typedDelegateCache.GetOrAdd(method, m => Delegate.CreateDelegate(typeof(T), null, m)) as T;
    }
  }

  public class WeakDelegate : WeakDelegateBase {
    public WeakDelegate(Delegate action) : base(action) {
    }

    internal WeakDelegate(object target, Delegate invoke)
      : base(target, invoke) {
    }

    public void Invoke() {
      TryInvoke();
    }

    /// <summary>
    /// Target is read into a local first so the liveness check and the invoke use the same
    /// reference; the call runs only when IsAlive is true, and the result tells whether it ran.
    /// </summary>
    public bool TryInvoke() {
      var target = Target;
      if (!IsAlive) {
        return false;
      }

      ((Action<object>)_invoke).Invoke(target);
      return true;
    }

    public static WeakDelegate Create(Action action) {
      return UnwrapOrCreate(action, a => new WeakDelegate(a));
    }

    /// <summary>
    /// The wrapping lambda captures only unbound, not target, so the target reaches it through the
    /// base class on each call.
    /// </summary>
    public static WeakDelegate Create<TTarget>(TTarget target, Action<TTarget> unbound) {
      if (unbound == null) {
        return null;
      }

      return new WeakDelegate(target, (Action<object>)(t => unbound((TTarget)t)));
    }

    public static WeakDelegate<T1> Create<T1>(Action<T1> action) {
      return UnwrapOrCreate(action, a => new WeakDelegate<T1>(a));
    }

    public static WeakDelegate<T1> Create<TTarget, T1>(TTarget target, Action<TTarget, T1> unbound) {
      if (unbound == null) {
        return null;
      }

      return new WeakDelegate<T1>(target, (Action<object, T1>)((t, arg1) => unbound((TTarget)t, arg1)));
    }

    public static WeakDelegate<T1, T2> Create<T1, T2>(Action<T1, T2> action) {
      return UnwrapOrCreate(action, a => new WeakDelegate<T1, T2>(a));
    }

    public static WeakDelegate<T1, T2> Create<TTarget, T1, T2>(TTarget target, Action<TTarget, T1, T2> unbound) {
      if (unbound == null) {
        return null;
      }

      return new WeakDelegate<T1, T2>(target, (Action<object, T1, T2>)((t, arg1, arg2) => unbound((TTarget)t, arg1, arg2)));
    }

    public static WeakDelegate<object, TEventArgs> Create<TEventArgs>(EventHandler<TEventArgs> handler) where TEventArgs : EventArgs {
      return UnwrapOrCreate(handler, h => new WeakDelegate<object, TEventArgs>(h));
    }

    public static WeakDelegate<object, EventArgs> Create(EventHandler handler) {
      return UnwrapOrCreate(handler, h => new WeakDelegate<object, EventArgs>(h));
    }

    /// <summary>
    /// If the delegate was made from a weak delegate's own method, such as weak.Invoke, its Target
    /// is that weak delegate and it is returned rather than wrapped again; null input gives null.
    /// </summary>
    private static TWeak UnwrapOrCreate<TWeak>(Delegate action, Func<Delegate, TWeak> create) where TWeak : WeakDelegateBase {
      if (action == null) {
        return null;
      }

      var weakDelegate = action.Target as TWeak;
      if (weakDelegate != null) {
        return weakDelegate;
      }

      return create(action);
    }
  }

  public class WeakDelegate<T1> : WeakDelegateBase {
    public WeakDelegate(Delegate action) : base(action) {
    }

    internal WeakDelegate(object target, Delegate invoke)
      : base(target, invoke) {
    }

    public void Invoke(T1 arg1) {
      TryInvoke(arg1);
    }

    public bool TryInvoke(T1 arg1) {
      var target = Target;
      if (!IsAlive) {
        return false;
      }

      ((Action<object, T1>)_invoke).Invoke(target, arg1);
      return true;
    }
  }
}
