/*
 * Lock-free list of weak handlers kept in an array that is replaced through
 * Interlocked.CompareExchange. Add and Remove compute a new array from a snapshot, and
 * UpdateHandlers retries until no other thread has swapped the field in between. Invoke walks a
 * snapshot and, if any slot is empty or a handler reports failure, tries once to publish a pruned
 * copy. Cleanup drops null and dead entries and returns null when nothing is left.
 */
using System;
using System.Linq;
using System.Threading;

namespace Dratavo.Bindings
{
    public abstract class WeakEventBase<T> where T : WeakDelegateBase
    {
        T[] _handlers;

        protected void Add(T handler)
        {
            if (handler == null) return;

            UpdateHandlers(handler, (list, h) =>
            {
                // With newCount 1 Cleanup returns a fresh array with one spare slot at the end;
                // e.g. two live and one dead handler give a length-3 array holding the two live
                // ones.
                var newList = Cleanup(list, 1);
                newList[newList.Length - 1] = h;

                return newList;
            });
        }

        public void Remove(T handler)
        {
            if (handler == null)
                return;

            var list = _handlers;
            if (list == null || list.Length == 0)
                return;

            UpdateHandlers(handler, (handlers, h) =>
            {
                if (handlers == null || handlers.Length == 0)
                    return handlers;

                var cleanup = false;
                for (var i = handlers.Length - 1; i >= 0; i--)
                {
                    var th = handlers[i];
                    // The slot is nulled in place in the shared array, so concurrent Invoke
                    // snapshots see the gap; scanning from the end removes only the last matching
                    // entry.
                    if (th == h && Interlocked.CompareExchange(ref handlers[i], null, th) == th)
                    {
                        cleanup = true;
                        break;
                    }

                    // Dead or empty slots met during the scan also trigger a pruning pass.
                    if (th == null || !th.IsAlive)
                        cleanup = true;
                }

                return !cleanup ? handlers : Cleanup(handlers);
            });
        }

        public void Invoke(Func<T, bool> invoke)
        {
            var list = _handlers;
            if (list == null || list.Length == 0)
                return;

            var needsCleanup = false;
            // Every entry is still invoked; a null slot or a false return only marks the list for
            // pruning.
            foreach (var handler in list)
                if (handler == null || !invoke(handler))
                    needsCleanup = true;

            if (needsCleanup)
            {
                var newList = Cleanup(list);
                // A failed swap is left alone, and pruning happens on a later call.
                Interlocked.CompareExchange(ref _handlers, newList, list);
            }
        }

        private void UpdateHandlers(T handler, Func<T[], T, T[]> update)
        {
            T[] current = _handlers, previous;
            do
            {
                previous = current;
                var next = update(previous, handler);
                // Retries if _handlers changed between the read and the swap, so update may run
                // several times for one call.
                current = Interlocked.CompareExchange(ref _handlers, next, previous);
            } while (current != previous);
        }

        private static T[] Cleanup(T[] list, int newCount = 0)
        {
            if (list == null || list.Length == 0)
                return newCount <= 0 ? list : new T[newCount];

            var count = newCount + list.Count(h => h != null && h.IsAlive);
            // A list with no live handlers collapses to null, which Remove and Invoke treat as
            // empty.
            if (count == 0) return null;
            // With nothing to drop and no slot to add, the same array is returned unchanged.
            if (newCount == 0 && count == list.Length) return list;

            var items = new T[count];
            var i = 0;

            foreach (var h in list.Where(h => h != null && h.IsAlive))
                items[i++] = h;

            return items;
        }
    }
}
