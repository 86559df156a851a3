/*
 * Exercises the public binding API end to end: path sources, bindings with targets and
 * dispatchers, single, multi and async converters, multi sources, data contexts, the binding
 * manager, weak events and delegates, the expression helpers and small utilities. Converters are
 * given static methods or IConverter classes, and waits on async results poll through WaitFor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dratavo.Bindings.Tests
{
    /// <summary>One test a use of the binding library, through its public API.</summary>
    public class UsageTests
    {
        /// <summary>
        /// Every helper is static, since converters tied to an object are refused, as
        /// ErrorPathTests checks.
        /// </summary>
        private static string Upper(string value) { return value.ToUpperInvariant(); }
        private static int Length(string value) { return value.Length; }
        private static Task<int> LengthAsync(string value) { return Task.FromResult(value.Length); }
        private static string Describe(string name, int age) { return name + ":" + age; }
        private static int Sum3(int a, int b, int c) { return a + b + c; }
        private static int Sum4(int a, int b, int c, int d) { return a + b + c + d; }
        private static int Sum5(int a, int b, int c, int d, int e) { return a + b + c + d + e; }
        private static int Sum6(int a, int b, int c, int d, int e, int f) { return a + b + c + d + e + f; }

        private class LengthConverter : IConverter<string, int>
        {
            public int Convert(string value) { return value.Length; }
        }

        private class Counter
        {
            public int Total;
            public void Add(int value) { Total += value; }
            public void OnEvent(object sender, EventArgs e) { Total++; }
        }

        /// <summary>
        /// Polls read for up to five seconds until done holds, then reads once more. After a
        /// timeout it still returns the last value, so the assertion reports what was actually
        /// seen.
        /// </summary>
        private static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            SpinWait.SpinUntil(() => done(read()), 5000);
            return read();
        }

        [Fact]
        public void PropertyPathSourceFollowsEachObjectAlongThePath()
        {
            var oslo = new Address { City = "Oslo" };
            var person = new Person { Address = oslo };
            var seen = new List<string>();
            var source = BindingSource.Create(person, p => p.Address.City);
            source.ValueChanged += seen.Add;

            Assert.Equal("Oslo", source.LatestValue);
            oslo.City = "Bergen";
            person.Address = new Address { City = "Rome" };
            // Once Address is replaced, changes to the old object are no longer followed.
            oslo.City = "Stale";
            person.Address.City = "Milan";

            // The initial Oslo is not raised through ValueChanged; only the three changes along
            // the current path are.
            Assert.Equal(new[] { "Bergen", "Rome", "Milan" }, seen);
            Assert.Equal("Milan", source.LatestValue);

            source.Dispose();
            // After Dispose no event is raised.
            person.Address.City = "Paris";
            Assert.Equal(3, seen.Count);

            // The boxed int is kept by the WeakBindingValue itself, so it survives a collection.
            var five = new WeakBindingValue<int>(5);
            GC.Collect();
            Assert.Equal(5, five.Value);
            Assert.True(five.IsSameAs(new BindingValue<int>(5)));
        }

        [Fact]
        public void BindingKeepsTargetInStepUntilUnbound()
        {
            var person = new Person { Name = "Ann" };
            var target = new RecordingTarget<string>();
            var binding = Binding.Create(BindingSource.Create(person, p => p.Name), target);

            Assert.False(binding.IsBound);
            binding.Bind();
            Assert.True(binding.IsBound);
            person.Name = "Bob";
            // UpdateTarget pushes the current value again, so Bob is recorded twice: Ann on Bind,
            // Bob on the change, then Bob again. Cid comes after Unbind and is not recorded.
            binding.UpdateTarget();
            binding.Unbind();
            person.Name = "Cid";

            Assert.False(binding.IsBound);
            Assert.Equal(new[] { "Ann", "Bob", "Bob" }, target.Values);

            var seen = new List<string>();
            var byDelegate = BindingSource.Create(person, p => p.Name).Bind(v => seen.Add(v));
            var byTarget = new AnonymousBindingTarget<string>(v => seen.Add("target " + v))
                .Bind(BindingSource.Create(person, p => p.Name));
            person.Name = "Dan";

            Assert.True(byDelegate.IsBound && byTarget.IsBound);
            // Both the delegate and the target receive Cid when bound and Dan on the change.
            Assert.Equal(new[] { "Cid", "target Cid", "Dan", "target Dan" }, seen);

            var dispatcher = new QueueDispatcher();
            var queued = new RecordingTarget<string>();
            // With a dispatcher whose BeginInvoke only queues, nothing reaches the target until
            // the queued action is run by hand.
            queued.Bind(BindingSource.Create(person, p => p.Name), dispatcher);
            Assert.Empty(queued.Values);
            dispatcher.Pending.Dequeue()();
            Assert.Equal(new[] { "Dan" }, queued.Values);
        }

        [Fact]
        public void ConvertersTransformValues()
        {
            Assert.Equal(4, Converter.Create<int>(Math.Abs).Convert(-4));
            Assert.Equal(3, Converter.Create<string, int>(Length).Convert("abc"));
            // Math.Max resolves to its int overload to fit the two-input converter.
            Assert.Equal(7, Converter.Create<int, int, int>(Math.Max).Convert(3, 7));
            Assert.Equal(6, Converter.Create<int, int, int, int>(Sum3).Convert(1, 2, 3));
            Assert.Equal(10, Converter.Create<int, int, int, int, int>(Sum4).Convert(1, 2, 3, 4));
            Assert.Equal(15, Converter.Create<int, int, int, int, int, int>(Sum5).Convert(1, 2, 3, 4, 5));
            Assert.Equal(21, Converter.Create<int, int, int, int, int, int, int>(Sum6).Convert(1, 2, 3, 4, 5, 6));

            var person = new Person { Name = "ann" };
            var seen = new List<string>();
            var upper = BindingSource.Create(person, p => p.Name).Convert(Upper);
            var length = BindingSource.Create(person, p => p.Name).Convert(new LengthConverter());
            // AddConverter can be chained, here with Upper and then a DebugConverter<string>, and
            // like Convert it accepts either a method or an IConverter.
            var added = BindingSource.Create(person, p => p.Name).AddConverter(Upper).AddConverter(new DebugConverter<string>());
            var addedLength = BindingSource.Create(person, p => p.Name).AddConverter(new LengthConverter());
            upper.Bind(v => seen.Add(v));
            added.Bind(v => seen.Add("added " + v));
            person.Name = "bo";

            // Each bound delegate receives the current value on binding and again on each change.
            Assert.Equal(new[] { "ANN", "added ANN", "BO", "added BO" }, seen);
            // Sources that are never bound still report the converted current value, 2 for "bo".
            Assert.Equal(2, length.LatestValue);
            Assert.Equal(2, addedLength.LatestValue);
        }

        [Fact]
        public async Task AsyncConversionReachesTheTarget()
        {
            var person = new Person { Name = "ann" };
            var seen = new List<int>();
            var asyncSource = BindingSource.Create(person, p => p.Name).Convert(LengthAsync);
            var binding = asyncSource.Bind(v => { lock (seen) seen.Add(v); });

            // On an async source LatestValue is a Task, awaited here for the length 3 of "ann".
            Assert.Equal(3, await asyncSource.LatestValue);
            Assert.Single(WaitFor(() => { lock (seen) return seen.ToArray(); }, v => v.Length == 1), 3);
            person.Name = "bobby";
            // Reads and writes of seen share one lock, because values arrive through async
            // conversion.
            Assert.Equal(new[] { 3, 5 }, WaitFor(() => { lock (seen) return seen.ToArray(); }, v => v.Length == 2));

            var target = new RecordingTarget<int>();
            // A second binding made by AsyncBinding.Create with an IBindingTarget also reaches the
            // latest length, 5.
            var created = AsyncBinding.Create(asyncSource, target);
            created.Bind();
            Assert.Equal(5, WaitFor(() => { lock (target) return target.Values.LastOrDefault(); }, v => v == 5));
            Assert.True(binding.IsBound && created.IsBound);
        }

        [Fact]
        public void MultiBindingSourceCombinesItsSources()
        {
            var person = new Person { Name = "ann", Age = 30 };
            var seen = new List<string>();
            var multi = MultiBindingSource.Create(
                BindingSource.Create(person, p => p.Name), BindingSource.Create(person, p => p.Age), Describe);
            multi.Bind(v => seen.Add(v));
            person.Name = "bo";
            person.Age = 31;

            // One value arrives on binding and one per change of either source: ann:30, bo:30,
            // bo:31.
            Assert.Equal(new[] { "ann:30", "bo:30", "bo:31" }, seen);
            Assert.Equal("bo:31", multi.LatestValue);
        }

        [Fact]
        public void DataContextsComposePaths()
        {
            var person = new Person { Address = new Address { City = "Oslo" } };
            var context = DataContext.Create(person, p => p.Address);
            // Concat keeps the context's Person as Source and joins the paths into Address.City.
            var city = context.Concat(a => a.City);
            var source = new BindingSource<Person, Address, string>(context, a => a.City);
            var seen = new List<string>();
            source.ValueChanged += seen.Add;

            // The binding sees the replacement of Address through the context, giving Rome; the
            // initial Oslo is not raised.
            person.Address = new Address { City = "Rome" };

            Assert.Same(person, city.Source);
            Assert.Equal("Address.City", city.Path.GetPropertyPath());
            Assert.Equal("Rome", city.Source.GetValue(city.Path));
            Assert.Equal(new[] { "Rome" }, seen);
            Assert.Equal("Rome", source.LatestValue);

            // Not can be added to a context path through Concat; a Cat passes the filter, so its
            // name is read.
            var notDog = DataContext.Create(person, p => p.Pet).Concat(a => a.Not(typeof(Dog)));
            var petName = new BindingSource<Person, Animal, string>(notDog, a => a.Name);
            person.Pet = new Cat { Name = "Tom" };
            Assert.Equal("Tom", petName.LatestValue);
        }

        /// <summary>
        /// Invoke runs the operation at once, while BeginInvoke only queues it until a test
        /// dequeues and runs it.
        /// </summary>
        private class QueueDispatcher : IBindingDispatcher
        {
            public readonly Queue<Action> Pending = new Queue<Action>();
            public T Invoke<T>(Func<T> operationToDispatch) { return operationToDispatch(); }
            public void BeginInvoke(Action operationToDispatch) { Pending.Enqueue(operationToDispatch); }
        }

        [Fact]
        public void BindingManagerRegistersBindingsAndHandsOutTheDispatcher()
        {
            var manager = BindingManager.Instance;
            var dispatcher = new QueueDispatcher();
            var person = new Person { Name = "Ann" };
            var target = new RecordingTarget<string>();
            // The try/finally restores the default dispatcher, since BindingManager.Instance is
            // shared by all tests.
            try
            {
                manager.DefaultBindingDispatcher = dispatcher;
                var binding = Binding.Create(BindingSource.Create(person, p => p.Name), target);
                binding.Bind();
                Assert.True(Registry.Contains(binding));
                Assert.Empty(target.Values);
                // The first value goes through the queued BeginInvoke, so the target stays empty
                // until that action runs.
                dispatcher.Pending.Dequeue()();
                Assert.Equal(new[] { "Ann" }, target.Values);

                binding.Unbind();
                Assert.False(Registry.Contains(binding));
            }
            finally
            {
                // Setting null restores a DefaultBindingDispatcher, as checked below.
                manager.DefaultBindingDispatcher = null;
            }

            Assert.IsType<DefaultBindingDispatcher>(manager.DefaultBindingDispatcher);
        }

        [Fact]
        public void WeakEventsAndDelegatesCallLiveTargets()
        {
            var counter = new Counter();
            var plain = new WeakEvent();
            var typed = new WeakEvent<PropertyChangedEventArgs>();
            var action = new WeakEventAction<int>();
            plain.Add(counter.OnEvent);
            typed.Add(counter.OnEvent);
            action.Add(counter.Add);

            plain.Invoke(this, EventArgs.Empty);
            typed.Invoke(this, new PropertyChangedEventArgs("x"));
            action.Invoke(10);
            plain.Remove(counter.OnEvent);
            typed.Remove(counter.OnEvent);
            action.Remove(counter.Add);
            plain.Invoke(this, EventArgs.Empty);
            typed.Invoke(this, new PropertyChangedEventArgs("x"));
            action.Invoke(10);
            // Before removal each of the three handlers ran once, so 1 + 1 + 10 = 12; after
            // removal none of them runs.
            Assert.Equal(12, counter.Total);

            var unbound = UnboundDelegate.Create<Counter, int>(x => x.Add);
            var weak = WeakDelegate.Create(counter, unbound);
            Assert.True(weak.TryInvoke(5));
            // TryInvoke calls Add(5) on the live counter, giving 12 + 5 = 17, and a weak delegate
            // made from a bound method adds 1 more, giving 18.
            Assert.Equal(17, counter.Total);
            Assert.True(WeakDelegate.Create<int>(counter.Add).TryInvoke(1));
            Assert.Equal(18, counter.Total);
        }

        [Fact]
        public void ExpressionUtilityReadsPropertyPaths()
        {
            Expression<Func<Person, string>> path = p => p.Address.City;
            var person = new Person { Address = new Address { City = "Oslo" } };

            Assert.Equal("City", path.GetPropertyName());
            Assert.Equal("Address.City", path.GetPropertyPath());
            var parts = path.GetPropertyPathParts();
            // Each part's Type is the type that owns its property: Person for Address, Address for
            // City.
            Assert.Equal(new[] { typeof(Person), typeof(Address) }, parts.Select(x => x.Type));
            Assert.Equal(new[] { "Address", "City" }, parts.Select(x => x.PropertyName));
            Assert.Equal("Oslo", person.GetValue(path));
            Assert.Equal("Oslo", path.GetGetter()(person));

            Expression<Func<Person, Address>> toAddress = p => p.Address;
            Expression<Func<Address, string>> toCity = a => a.City;
            // Composing p => p.Address with a => a.City gives one expression that reads
            // Address.City.
            Assert.Equal("Oslo", toAddress.ComposePropertyPaths(toCity).Compile()(person));

            // A setter and a getter are built from a type and a property name, then used on the
            // same Address.
            PropertySetterFactory.BuildSetter(typeof(Address), "City")(person.Address, "Rome");
            Assert.Equal("Rome", PropertyGetterFactory.BuildGetter(typeof(Address), "City")(person.Address));

            var owner = new Person { Name = "Ann", Pet = new Cat { Name = "Tom" } };
            Expression<Func<Person, string>> dogName = p => p.Pet.As<Dog>().Name;
            // Only checks that a getter can be built for a path containing As<Dog>(); no value is
            // read.
            dogName.GetGetter();
            Assert.Equal("Ann", owner.GetValue(p => p.Name));
            Assert.Equal("Tom", owner.GetValue(p => p.Pet.As<Cat>().Name));
        }

        [Fact]
        public async Task UtilitiesDisposeOnceAndWrapResults()
        {
            var person = new Person { Address = new Address { City = "Oslo" } };
            var seen = new List<string>();
            var first = BindingSource.Create(person, p => p.Address.City);
            var second = BindingSource.Create(person, p => p.Address.City);
            first.ValueChanged += seen.Add;
            second.ValueChanged += seen.Add;
            var disposables = new Disposables(first, second);
            disposables.Dispose();
            // The second Dispose is expected to do nothing and not throw.
            disposables.Dispose();
            person.Address.City = "Rome";

            // Neither disposed source reports Rome.
            Assert.Empty(seen);
            Assert.Equal(4, await Utility.TaskFromResult(4));
            Assert.True(Utility.IsDefault(0) && Utility.IsDefault<string>(null));
            Assert.False(Utility.IsDefault("x"));
        }
    }
}
