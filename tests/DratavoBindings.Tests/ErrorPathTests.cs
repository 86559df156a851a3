/*
 * Checks what the binding library refuses and how it fails. It covers null and non-property
 * arguments, converters tied to an object, throwing converters and getters, nulls and type filters
 * along a path, targets that refuse values, collected weak handlers, and multi sources of three to
 * six inputs whose digit-packing converters show where each input went.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

namespace Dratavo.Bindings.Tests
{
    /// <summary>The rules and error paths that the binding library's uses rest on.</summary>
    public class ErrorPathTests
    {
        private static int Throws(string value) { throw new InvalidOperationException("no"); }
        /// <summary>
        /// Each Digits helper packs its arguments as decimal digits, so Digits3(1, 2, 3) is 123 and
        /// a swapped input shows up as a swapped digit.
        /// </summary>
        private static int Digits3(int a, int b, int c) { return a * 100 + b * 10 + c; }
        private static int Digits4(int a, int b, int c, int d) { return Digits3(a, b, c) * 10 + d; }
        private static int Digits5(int a, int b, int c, int d, int e) { return Digits4(a, b, c, d) * 10 + e; }

        private class Digits6 : IConverter<int, int, int, int, int, int, int>
        {
            public int Convert(int a, int b, int c, int d, int e, int f) { return Digits5(a, b, c, d, e) * 10 + f; }
        }

        /// <summary>
        /// Both Convert methods throw, covering the one-input and the five-input conversion paths.
        /// </summary>
        private class ThrowingConverter : IConverter<string, int>, IConverter<int, int, int, int, int, int>
        {
            public int Convert(string value) { throw new InvalidOperationException("no"); }
            public int Convert(int a, int b, int c, int d, int e) { throw new InvalidOperationException("no"); }
        }

        private class Tally
        {
            /// <summary>
            /// The counter is static, so it outlives any Tally instance and can show whether a
            /// collected instance was still called.
            /// </summary>
            public static int Calls;
            public void Hit(int value) { Calls++; }
        }

        /// <summary>
        /// NoInlining keeps the Tally local inside this method's own frame. Once the method
        /// returns, nothing in the caller holds the instance, and GC.Collect can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakDelegate<int> AddCollectableHandler(WeakEventAction<int> handlers)
        {
            var tally = new Tally();
            // The same instance is added to the weak event as a bound method group and is also
            // wrapped as a WeakDelegate from an unbound delegate, so both weak forms are tested on
            // one object.
            handlers.Add(tally.Hit);
            return WeakDelegate.Create(tally, UnboundDelegate.Create<Tally, int>(x => x.Hit));
        }

        [Fact]
        public void NullsAndPathsThatAreNotPropertyPathsAreRefused()
        {
            var person = new Person();
            var target = new RecordingTarget<string>();
            // Each null argument (source, path, binding source, target or converter) must throw
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => BindingSource.Create<Person, string>(null, p => p.Name));
            Assert.Throws<ArgumentNullException>(() => BindingSource.Create(person, (Expression<Func<Person, string>>)null));
            Assert.Throws<ArgumentNullException>(() => Binding.Create(BindingSource.Create(person, p => p.Name), null));
            Assert.Throws<ArgumentNullException>(() => Binding.Create(null, target));
            Assert.Throws<ArgumentNullException>(() => BindingSource.Create(person, p => p.Name).Convert((IConverter<string, int>)null));

            // Paths that end in a field, a method call or the parameter itself are not property
            // paths and throw ArgumentException.
            Assert.Throws<ArgumentException>(() => BindingSource.Create(person, p => p.Field));
            Assert.Throws<ArgumentException>(() => BindingSource.Create(person, p => p.Name.Trim()));
            Assert.Throws<ArgumentException>(() => BindingSource.Create(person, p => p));
            Expression<Func<Person, string>> field = p => p.Field;
            Assert.Throws<ArgumentException>(() => field.GetPropertyName());
            Assert.Throws<ArgumentException>(() => field.GetPropertyPath());
            // The expression helpers refuse Not(typeof(Dog)) here, although BindingSource.Create
            // accepts it inside a path in the As/Not test below.
            Expression<Func<Person, Animal>> notDog = p => p.Pet.Not(typeof(Dog));
            Assert.Throws<ArgumentException>(() => notDog.GetPropertyName());
            Assert.Throws<ArgumentException>(() => person.GetValue(notDog));
        }

        [Fact]
        public void ConvertersBoundToAnObjectAreRefused()
        {
            var offset = 1;
            var source = BindingSource.Create(new Person { Name = "ann" }, p => p.Name);
            Assert.Throws<ArgumentNullException>(() => new AnonymousConverter<string, int>(null));
            // An instance method group is refused even though its class holds no state.
            Assert.Throws<ArgumentException>(() => new AnonymousConverter<string, int>(new ThrowingConverter().Convert));
            // A lambda that captures a local is refused. In the next two lines, a lambda that
            // captures nothing is refused as well, while static method groups such as Throws are
            // accepted.
            Assert.Throws<ArgumentException>(() => Converter.Create<string, int>(s => s.Length + offset));
            Assert.Throws<ArgumentException>(() => source.Convert(s => s.Length));
            Assert.Throws<ArgumentException>(() => source.AddConverter(s => s.Length));
        }

        [Fact]
        public void FailedConversionsGiveDefaultAndTraceAnError()
        {
            var person = new Person { Name = "ann" };
            var values = new List<int>();
            using (var errors = new TraceErrors())
            {
                // The throwing converter does not propagate its exception; Convert returns
                // default(int), which is 0.
                Assert.Equal(0, Converter.Create<string, int>(Throws).Convert("x"));
                var converted = BindingSource.Create(person, p => p.Name).Convert(new ThrowingConverter());
                converted.Bind(v => values.Add(v));
                var ages = BindingSource.Create(person, p => p.Age);
                var multi = MultiBindingSource.Create(ages, ages, ages, ages, ages, new ThrowingConverter());

                Assert.Equal(0, converted.LatestValue);
                Assert.Equal(0, multi.LatestValue);
                // The bound delegate receives exactly one value, the default 0 that is delivered
                // when it is bound.
                Assert.Equal(new[] { 0 }, values);
                Assert.Contains(errors.Messages, m => m.Contains("Failed to convert.") && m.Contains("Dratavo.Bindings") && m.Contains("InvalidOperationException"));
                Assert.Contains(errors.Messages, m => m.Contains("Failed TryConvert."));
            }
        }

        [Fact]
        public void NullAlongThePathGivesTheSourceNullValueAndAFailingGetterTheFallback()
        {
            var person = new Person();
            // With Address null, the third argument (the source-null value) is used. The fourth
            // argument (the fallback) is used only when a getter throws, as Broken does.
            Assert.Equal("no source", BindingSource.Create(person, p => p.Address.City, "no source", "fallback").LatestValue);
            Assert.Null(BindingSource.Create(person, p => p.Address.City).LatestValue);
            Assert.Equal("fallback", BindingSource.Create(person, p => p.Broken, "no source", "fallback").LatestValue);

            var source = BindingSource.Create(person, p => p.Address.City, "no source", "fallback");
            var seen = new List<string>();
            source.ValueChanged += seen.Add;
            person.Address = new Address { City = "Oslo" };
            person.Address = null;
            // Setting Address to a new object reports its City, and setting it back to null
            // reports the source-null value rather than null.
            Assert.Equal(new[] { "Oslo", "no source" }, seen);
        }

        [Fact]
        public void AsAndNotInAPathPassOnlyTheirTypes()
        {
            var person = new Person { Pet = new Cat { Name = "Tom" } };
            // As<Dog>() lets through only a Dog, and Not(typeof(Dog)) lets through anything but a
            // Dog. An object that is filtered out counts as a null along the path, giving "none".
            var dogName = BindingSource.Create(person, p => p.Pet.As<Dog>().Name, "none", "failed");
            var notDogName = BindingSource.Create(person, p => p.Pet.Not(typeof(Dog)).Name, "none", "failed");
            Assert.Equal("none", dogName.LatestValue);
            Assert.Equal("Tom", notDogName.LatestValue);

            person.Pet = new Dog { Name = "Rex" };
            Assert.Equal("Rex", dogName.LatestValue);
            Assert.Equal("none", notDogName.LatestValue);

            Expression<Func<Person, string>> path = p => p.Pet.As<Dog>().Name;
            // The cast is recorded on the first part of the path.
            Assert.Equal(typeof(Dog), path.GetPropertyPathParts()[0].TypeCast);
            // Not returns null when the object is of the given type and the same object otherwise,
            // so calls can be chained.
            Assert.Null(person.Pet.Not(typeof(Dog)));
            Assert.Same(person.Pet, person.Pet.Not(typeof(Cat)).Not(typeof(Address)));
        }

        [Fact]
        public void TargetThatRefusesAValueUnbindsAndIsPurged()
        {
            var person = new Person { Name = "Ann" };
            var target = new RecordingTarget<string>();
            var binding = Binding.Create(BindingSource.Create(person, p => p.Name), target);
            binding.Bind();
            target.Accepts = false;
            person.Name = "Bob";

            // A refused value unbinds the binding, marks the target as collected and removes the
            // binding from the registry at once.
            Assert.False(binding.IsBound);
            Assert.True(binding.IsTargetGarbageCollected);
            Assert.False(Registry.Contains(binding));

            // This target refuses the very first value, the one sent when Bind runs.
            var refusedAtOnce = Binding.Create(BindingSource.Create(person, p => p.Name), new RecordingTarget<string> { Accepts = false });
            refusedAtOnce.Bind();
            Assert.True(refusedAtOnce.IsTargetGarbageCollected);
            BindingManager.Instance.PurgeStaleBindings();
            // After an explicit purge, the test polls for up to five seconds for the removal
            // instead of checking once.
            Assert.True(SpinWait.SpinUntil(() => !Registry.Contains(refusedAtOnce), 5000));
        }

        [Fact]
        public void WeakHandlersOfCollectedObjectsAreSkipped()
        {
            var handlers = new WeakEventAction<int>();
            var weak = AddCollectableHandler(handlers);
            Tally.Calls = 0;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Neither the weak event nor the weak delegate reaches the collected Tally: Invoke
            // skips it and TryInvoke returns false.
            handlers.Invoke(1);
            Assert.False(weak.TryInvoke(1));
            Assert.Equal(0, Tally.Calls);
        }

        [Fact]
        public void MultiSourcesOfEachSizeUseEachSourceInItsPlace()
        {
            // Track sets the ages to 1, 2 and 3 in turn. For three sources the values are 0 (all
            // ages 0), then 100, 120 and 123, each step filling the next digit.
            Assert.Equal(new[] { 0, 100, 120, 123 }, Track(3, s => MultiBindingSource.Create(s[0], s[1], s[2], Digits3)));
            Assert.Equal(new[] { 0, 1000, 1200, 1230, 1234 }, Track(4, s => MultiBindingSource.Create(s[0], s[1], s[2], s[3], Digits4)));
            Assert.Equal(new[] { 0, 10000, 12000, 12300, 12340, 12345 }, Track(5, s => MultiBindingSource.Create(s[0], s[1], s[2], s[3], s[4], Digits5)));
            Assert.Equal(new[] { 0, 100000, 120000, 123000, 123400, 123450, 123456 },
                Track(6, s => MultiBindingSource.Create(s[0], s[1], s[2], s[3], s[4], s[5], new Digits6())));
        }

        /// <summary>
        /// Builds count Person objects with an Age source each and binds the combined source. It
        /// then sets the i-th age to i + 1 and returns every value the bound delegate received.
        /// </summary>
        private static int[] Track(int count, Func<IBindingSource<int>[], IBindingSource<int>> create)
        {
            var people = new Person[count];
            var sources = new IBindingSource<int>[count];
            for (var i = 0; i < count; i++)
            {
                people[i] = new Person();
                sources[i] = BindingSource.Create(people[i], p => p.Age);
            }

            var seen = new List<int>();
            var multi = create(sources);
            multi.Bind(v => seen.Add(v));
            for (var i = 0; i < count; i++)
                people[i].Age = i + 1;

            // seen holds count + 1 values, one on binding and one per age change, so seen[count]
            // is the last value and must equal LatestValue.
            Assert.Equal(seen[count], multi.LatestValue);
            return seen.ToArray();
        }
    }
}
