/*
 * Three weak event types that wrap EventHandler, EventHandler<TEventArgs> and Action<TEventArg>
 * subscribers into weak delegates and keep them in the handler array of WeakEventBase. Add and
 * Remove create a new wrapper on every call, so removal relies on wrappers of the same method and
 * target comparing equal. Invoke passes TryInvoke to the base, and a false result marks the list
 * for pruning.
 */
using System;

namespace Dratavo.Bindings
{
    public class WeakEvent : WeakEventBase<WeakDelegate<object, EventArgs>>
    {
        public void Add(EventHandler handler)
        {
            Add(WeakDelegate.Create(handler));
        }

        public void Remove(EventHandler handler)
        {
            Remove(WeakDelegate.Create(handler));
        }

        public void Invoke(object sender, EventArgs e)
        {
            // sender and e are captured by the lambda and handed to each stored handler in array
            // order.
            Invoke(h => h.TryInvoke(sender, e));
        }
    }

    public class WeakEvent<TEventArgs> : WeakEventBase<WeakDelegate<object, TEventArgs>> where TEventArgs : EventArgs
    {
        public void Add(EventHandler<TEventArgs> handler)
        {
            Add(WeakDelegate.Create<TEventArgs>(handler));
        }

        public void Remove(EventHandler<TEventArgs> handler)
        {
            Remove(WeakDelegate.Create<TEventArgs>(handler));
        }

        public void Invoke(object sender, TEventArgs e)
        {
            Invoke(h => h.TryInvoke(sender, e));
        }
    }

    public class WeakEventAction<TEventArg> : WeakEventBase<WeakDelegate<TEventArg>>
    {
        public void Add(Action<TEventArg> handler)
        {
            Add(WeakDelegate.Create<TEventArg>(handler));
        }

        public void Remove(Action<TEventArg> handler)
        {
            Remove(WeakDelegate.Create<TEventArg>(handler));
        }

        public void Invoke(TEventArg e)
        {
            base.Invoke(h => h.TryInvoke(e));
        }
    }
}
