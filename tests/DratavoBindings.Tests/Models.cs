/*
 * Supplies test models and probes. Notifier raises PropertyChanged from every setter, Person nests
 * Address and Animal for property paths, RecordingTarget records what a binding delivers, and
 * TraceErrors captures library errors sent to Trace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dratavo.Bindings;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dratavo.Bindings.Tests
{
    public abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name. The event is raised on every set,
        /// even when the value is unchanged.
        /// </summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class Address : Notifier
    {
        private string _city;
        public string City { get { return _city; } set { Set(ref _city, value); } }
    }

    public class Person : Notifier
    {
        private string _name;
        private int _age;
        private Address _address;
        private Animal _pet;

        /// <summary>
        /// A public field and a throwing getter, used to test path refusal and the fallback value.
        /// </summary>
        public string Field;
        public string Name { get { return _name; } set { Set(ref _name, value); } }
        public int Age { get { return _age; } set { Set(ref _age, value); } }
        public Address Address { get { return _address; } set { Set(ref _address, value); } }
        public Animal Pet { get { return _pet; } set { Set(ref _pet, value); } }
        public string Broken { get { throw new InvalidOperationException("broken"); } }
    }

    /// <summary>
    /// Animal and its subclasses raise no change events; only Person.Pet itself notifies.
    /// </summary>
    public class Animal
    {
        public string Name { get; set; }
    }

    public class Dog : Animal { }

    public class Cat : Animal { }

    /// <summary>A binding target that records each value and takes values while Accepts is set.</summary>
    public class RecordingTarget<T> : IBindingTarget<T>
    {
        public readonly List<T> Values = new List<T>();
        public bool Accepts = true;

        public bool OnValueChanged(T value)
        {
            if (Accepts)
                Values.Add(value);
            // The binding sees this return value; false makes it unbind, as ErrorPathTests checks.
            return Accepts;
        }

        public string DebugInfo { get { return "RecordingTarget"; } }
    }

    /// <summary>Collects the errors that reach System.Diagnostics.Trace while it is listening.</summary>
    public sealed class TraceErrors : TraceListener
    {
        public readonly List<string> Messages = new List<string>();

        /// <summary>
        /// Registers itself on construction and removes itself on Dispose, so a using block limits
        /// capture to its body.
        /// </summary>
        public TraceErrors() { Trace.Listeners.Add(this); }

        /// <summary>
        /// Plain writes are dropped; only TraceEvent calls are collected.
        /// </summary>
        public override void Write(string message) { }
        public override void WriteLine(string message) { }

        public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string format, params object[] args)
        {
            // When args is null, the format is stored as it is, without string.Format.
            Messages.Add(args == null ? format : string.Format(format, args));
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
