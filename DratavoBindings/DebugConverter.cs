/*
 * Identity converter: Convert returns its input unchanged, so it fits any converter slot where
 * input and output types match.
 */
using System;

namespace Dratavo.Bindings
{
    public class DebugConverter<T> : IConverter<T, T>
    {
        /// <summary>
        /// Captures the short type name once per instance, e.g. "Int32" for int.
        /// </summary>
        private readonly string _typeName = typeof(T).Name;
        private int _count;
        public bool IncludeTime { get; set; }
        public string Prefix { get; set; }

        public T Convert(T value)
        {
            return value;
        }
    }
}
