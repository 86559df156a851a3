/*
 * Keeps a process-wide registry of bound bindings and the default dispatcher that new bindings and
 * proxies pick up. Bindings register on Bind and leave on Unbind. Every fiftieth registration
 * starts a background sweep, which copies the keys and removes each binding whose target was
 * reported collected. The last started sweep task is kept in a field, so a new sweep is not
 * started while it is still pending.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Dratavo.Logging;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Creates bindings between a binding source and a a binding target.
    /// </summary>
    public class BindingManager
    {
        /// <summary>
        /// The instance of the BindingManager.
        /// </summary>
        public static BindingManager Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        /// <summary>
        /// Lazy with its default thread-safe mode constructs the single instance once, on first
        /// access.
        /// </summary>
        private static readonly Lazy<BindingManager> _instance = new Lazy<BindingManager>(() => new BindingManager());

        /// <summary>
        /// The dictionary is used as a concurrent set. Add writes only DateTime.MinValue, so only
        /// the keys matter.
        /// </summary>
        private readonly ConcurrentDictionary<IBindingManagerBinding, DateTime> _bindings = new ConcurrentDictionary<IBindingManagerBinding, DateTime>();

        private IBindingDispatcher _defaultBindingDispatcher = new DefaultBindingDispatcher();

        /// <summary>
        /// The dispatcher that will be used to dispatch the UpdateTarget call that is made after every
        /// binding is bound.
        /// </summary>
        /// <returns>The dispatcher that will be used to dispatch the UpdateTarget call.</returns>
        public IBindingDispatcher DefaultBindingDispatcher
        {
            get
            {
                return _defaultBindingDispatcher;
            }

            set
            {
                // Assigning null installs a fresh default dispatcher, so the getter never returns
                // null.
                _defaultBindingDispatcher = value ?? new DefaultBindingDispatcher();
            }
        }

        /// <summary>
        /// Adds a binding.
        /// </summary>
        /// <param name="binding"></param>
        internal void Add(IBindingManagerBinding binding)
        {
            // A binding already marked as collected is not registered again.
            if (binding.IsTargetGarbageCollected)
            {
                return;
            }

            // Indexer assignment means a repeated Add of the same binding overwrites its entry
            // rather than duplicating it.
            _bindings[binding] = DateTime.MinValue;
            CheckPurgeStaleBindings();
        }

        private void CheckPurgeStaleBindings()
        {
            // Every registration is counted atomically. For example, the 50th, 100th and 150th
            // calls reach the sweep, and all other calls return early.
            var counter = Interlocked.Add(ref _numBindingsAdded, 1);
            if (counter % PurgeStaleBindingsEveryXChecks != 0)
            {
                return;
            }

            PurgeStaleBindings();
        }

        /// <summary>
        /// Finds bindings that have had their target garbage collected and removes them from the binding manager's collection.
        /// </summary>
        public void PurgeStaleBindings()
        {
            // No new sweep starts while the previously started one has not completed.
            if (IsPurging(_purgeTask))
            {
                // Previous purge job is still running.
                return;
            }

            // The sweep runs as a separate task, so Add does not wait for it.
            _purgeTask = Task.Factory.StartNew(TryPurgeStaleBindings);
        }

        private const int PurgeStaleBindingsEveryXChecks = 50;

        private Task _purgeTask;
        private long _numBindingsAdded;

        /// <summary>
        /// Finds bindings that have had their target garbage collected and removes them from the binding manager's collection.
        /// </summary>
        public void TryPurgeStaleBindings()
        {
            try
            {
                // The loop walks a snapshot array, so bindings added or removed during the sweep
                // do not disturb it.
                foreach (var binding in _bindings.Keys.ToArray())
                {
                    RemoveIfStale(binding);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the sweep task still completes and
                // the next trigger can start a new one.
                Logger.Error(ex, "Error purging bindings");
            }
        }

        private static bool IsPurging(Task purgeTask)
        {
            return purgeTask != null && IsTaskRunning(purgeTask);
        }

        private static bool IsTaskRunning(Task task)
        {
            // Any task that is not completed counts as running. For example, a task in
            // WaitingToRun still blocks a new sweep.
            return !task.IsCompleted || task.Status == TaskStatus.Running || task.Status == TaskStatus.WaitingToRun ||
                  task.Status == TaskStatus.WaitingForActivation;
        }

        internal bool RemoveIfStale(IBindingManagerBinding binding)
        {
            // A binding whose target is still alive stays registered, and the result is false.
            if (!binding.IsTargetGarbageCollected)
            {
                return false;
            }

            return Remove(binding);
        }

        internal bool Remove(IBindingManagerBinding binding)
        {
            DateTime dateTime;
            // The result is false when the binding is not registered, for example after a sweep
            // has already removed it.
            return _bindings.TryRemove(binding, out dateTime);
        }
    }
}
