/*
 * Two-argument handler that holds its target weakly and calls it through a cached open delegate
 * taking the target first, skipping the call once the target has been collected.
 */
using System;

namespace Dratavo.Bindings
{
    public class WeakDelegate<T1, T2> : WeakDelegateBase
    {
        public WeakDelegate(Delegate action) : base(action)
        {
        }

        internal WeakDelegate(object target, Delegate invoke) : base(target, invoke)
        {
        }

        public void Invoke(T1 arg1, T2 arg2)
        {
            TryInvoke(arg1, arg2);
        }

        public bool TryInvoke(T1 arg1, T2 arg2)
        {
            // Target is read into a local before IsAlive is checked, so the strong reference keeps
            // the object alive for the call; a static handler has no target and counts as alive.
            var t = Target;
            if (!IsAlive)
                return false;

            ((Action<object, T1, T2>)_invoke)(t, arg1, arg2);
            return true;
        }
    }
}
