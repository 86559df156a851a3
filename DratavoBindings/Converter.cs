/*
 * Turns plain delegates with one to six inputs into converter objects. The static Converter class
 * only takes type arguments and constructs a converter. Each AnonymousConverter checks its
 * delegate at construction and rejects null and any delegate bound to an object. Its Convert runs
 * the delegate, logs any exception and returns default(TTo) instead of throwing. The converting
 * binding sources use the single-input form, which Convert and AddConverter build from delegates.
 */
using System;

namespace Dratavo.Bindings
{
    /// <summary>
    /// Contains methods for creating converters.
    /// </summary>
    public static class Converter
    {
        // --- Convert ---

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom4">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom5">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>(
            Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> convert)
        {
            // This is the six-input overload, selected by giving seven type arguments. The generic
            // arity keeps each Create distinct.
            return new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom4">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>(
            Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> convert)
        {
            // For five inputs, the delegate check runs in the constructor, so a bound delegate
            // fails at creation, not at the first conversion.
            return new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo> Create<TFrom, TFrom1, TFrom2, TFrom3, TTo>(
            Func<TFrom, TFrom1, TFrom2, TFrom3, TTo> convert)
        {
            // For four inputs, the concrete converter type is returned, so callers can use it as
            // the class or through its IConverter interface.
            return new AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TFrom1, TFrom2, TTo> Create<TFrom, TFrom1, TFrom2, TTo>(
            Func<TFrom, TFrom1, TFrom2, TTo> convert)
        {
            // For three inputs, the Convert method of the result takes the values in the same
            // order as the delegate's parameters.
            return new AnonymousConverter<TFrom, TFrom1, TFrom2, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TFrom1, TTo> Create<TFrom, TFrom1, TTo>(
            Func<TFrom, TFrom1, TTo> convert)
        {
            // For two inputs, Create<int, int, int>(Math.Max) gives a converter whose Convert(3,
            // 7) returns 7.
            return new AnonymousConverter<TFrom, TFrom1, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TFrom, TTo> Create<TFrom, TTo>(Func<TFrom, TTo> convert)
        {
            // This single-input form is what ConverterBindingSourceProxy consumes through
            // IConverter<TFrom, TTo>.
            return new AnonymousConverter<TFrom, TTo>(convert);
        }

        /// <summary>
        /// Creates a converter using the specified lambda.
        /// </summary>
        /// <typeparam name="TTo">The type of value being converted to.</typeparam>
        /// <param name="convert">A transform function from <typeparamref name="TTo"/> -> <typeparamref name="TTo"/>.</param>
        /// <returns>A converter using the specified lambda.</returns>
        public static AnonymousConverter<TTo, TTo> Create<TTo>(Func<TTo, TTo> convert)
        {
            // This same-type form suits transforms that keep the type. For example,
            // Create<int>(Math.Abs) maps -4 to 4.
            return new AnonymousConverter<TTo, TTo>(convert);
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom4">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom5">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> : IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo>
    {
        /// <summary>
        /// The delegate is held for the converter's lifetime, and the constructor guarantees it has
        /// no target object.
        /// </summary>
        private readonly Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TFrom5, TTo> convert)
        {
            // A missing delegate is rejected here, before the converter is usable.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // An instance method group, or a lambda that captures locals or this, has a non-null
            // Target and is refused. A static method group passes.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4, TFrom5 value5)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // Arguments are passed by position: value0 goes to the first delegate parameter
                // and value5 to the sixth.
                return _convert(value0, value1, value2, value3, value4, value5);
            }
            catch (Exception ex)
            {
                // Every exception type is caught, so a throwing delegate never propagates to
                // whoever called Convert.
                Utility.Logger.Error(ex, "Failed to convert.");
                // The fallback is the type's default: 0 for int, false for bool and null for a
                // reference type.
                return default(TTo);
            }
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom4">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> : IConverter<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo>
    {
        /// <summary>
        /// The five-input delegate is stored once and never replaced.
        /// </summary>
        private readonly Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TFrom1, TFrom2, TFrom3, TFrom4, TTo> convert)
        {
            // The ArgumentNullException names the parameter convert.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // A delegate created from someObject.Method carries someObject as its Target and fails
            // here. A static method of the same shape succeeds.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3, TFrom4 value4)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // The delegate runs on the caller's thread with no locking. A delegate that
                // touches shared static state must handle concurrent calls itself.
                return _convert(value0, value1, value2, value3, value4);
            }
            catch (Exception ex)
            {
                // Logging happens before the fallback is returned, so each failed call is recorded
                // once.
                Utility.Logger.Error(ex, "Failed to convert.");
                // A failed call and a call that truly returns default(TTo) look the same to the
                // caller.
                return default(TTo);
            }
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom3">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo> : IConverter<TFrom, TFrom1, TFrom2, TFrom3, TTo>
    {
        /// <summary>
        /// The four-input delegate is stored only after both checks below pass.
        /// </summary>
        private readonly Func<TFrom, TFrom1, TFrom2, TFrom3, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TFrom1, TFrom2, TFrom3, TTo> convert)
        {
            // A null delegate would otherwise fail only on first use, so it is refused at
            // construction.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // Target is the object an instance delegate runs against, and only delegates without
            // one are accepted.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2, TFrom3 value3)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // For a static method summing four ints, Convert(1, 2, 3, 4) returns 10.
                return _convert(value0, value1, value2, value3);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so one bad input does not break the
                // binding that asked for the conversion.
                Utility.Logger.Error(ex, "Failed to convert.");
                // For a four-int sum, a throw here yields 0.
                return default(TTo);
            }
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom2">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TFrom1, TFrom2, TTo> : IConverter<TFrom, TFrom1, TFrom2, TTo>
    {
        /// <summary>
        /// The three-input delegate is fixed at construction.
        /// </summary>
        private readonly Func<TFrom, TFrom1, TFrom2, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TFrom1, TFrom2, TTo> convert)
        {
            // This is the same null rule as every arity: the constructor throws before storing
            // anything.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // A static method group has no Target, while a delegate over an instance or closure
            // does and is rejected.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value0, TFrom1 value1, TFrom2 value2)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // For a static method computing a * b + c, the inputs 2, 3 and 4 give 10.
                return _convert(value0, value1, value2);
            }
            catch (Exception ex)
            {
                // The failure is logged with a fixed message, and the exception carries the
                // details.
                Utility.Logger.Error(ex, "Failed to convert.");
                // If the delegate above threw for int, 0 is returned instead.
                return default(TTo);
            }
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TFrom1">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TFrom1, TTo> : IConverter<TFrom, TFrom1, TTo>
    {
        /// <summary>
        /// The two-input delegate is held for the converter's lifetime.
        /// </summary>
        private readonly Func<TFrom, TFrom1, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TFrom1, TTo> convert)
        {
            // The null check runs first, so a null delegate gets ArgumentNullException rather than
            // ArgumentException.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // For example, Math.Max as a method group passes, while a delegate over a specific
            // object's method fails.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value0, TFrom1 value1)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // The first value maps to the delegate's first parameter and the second to its
                // second.
                return _convert(value0, value1);
            }
            catch (Exception ex)
            {
                // Catching here keeps the exception inside the converter, so Convert never throws.
                Utility.Logger.Error(ex, "Failed to convert.");
                // The fallback is default(TTo), for example null when TTo is string.
                return default(TTo);
            }
        }
    }

    /// <summary>
    /// Converts one value to another using a lambda.
    /// </summary>
    /// <typeparam name="TFrom">The type of value being converted from.</typeparam>
    /// <typeparam name="TTo">The type of value being converted to.</typeparam>
    public class AnonymousConverter<TFrom, TTo> : IConverter<TFrom, TTo>
    {
        /// <summary>
        /// This is the single-input delegate behind converters built by Convert and AddConverter.
        /// </summary>
        private readonly Func<TFrom, TTo> _convert;

        /// <summary>
        /// Creates a new AnonymousConverter using the specified transform function.
        /// </summary>
        /// <param name="convert">A transform function from <typeparamref name="TFrom"/> -> <typeparamref name="TTo"/>.</param>
        public AnonymousConverter(Func<TFrom, TTo> convert)
        {
            // Null is refused before the Target check, so the message names the missing argument.
            if (convert == null)
            {
                throw new ArgumentNullException("convert");
            }

            // A static method group such as Math.Abs passes. A method group taken from an object
            // instance has that object as Target and fails.
            if (convert.Target != null)
            {
                // Ensure Func is a static member so we don't accidentally persist 
                // an instance, which we will also lose type safety on.
                throw new ArgumentException("convert Func must be a static method", "convert");
            }

            _convert = convert;
        }

        /// <summary>
        /// Converts the specified value using the transform specified at construction.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The result of the callback that was provided.</returns>
        public TTo Convert(TFrom value)
        {
            if (_convert == null)
            {
                return default(TTo);
            }

            try
            {
                // When Convert or AddConverter built the converter from a delegate, this call
                // produces every value the proxy raises. Either its result or the default fallback
                // is what targets receive.
                return _convert(value);
            }
            catch (Exception ex)
            {
                // The failure is logged and then swallowed, so the proxy's own catch is not
                // reached for these converters.
                Utility.Logger.Error(ex, "Failed to convert.");
                // In the async form TTo is a task type, so a failure yields a null task, which the
                // async proxy treats as nothing to raise.
                return default(TTo);
            }
        }
    }
}
