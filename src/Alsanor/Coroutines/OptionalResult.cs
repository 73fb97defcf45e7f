using System;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// The empty option, convertible to an empty OptionalResult of any type, and the factories of the
    /// options.
    /// </summary>
    public sealed class OptionalResult
    {
        public static readonly OptionalResult None = new OptionalResult();

        private OptionalResult()
        {
        }

        public static OptionalResult<T> Some<T>(T value)
        {
            return new OptionalResult<T>(value, true);
        }

        /// <summary>
        /// A null value makes an empty option.
        /// </summary>
        public static OptionalResult<T> Create<T>(T value)
        {
            return value == null ? new OptionalResult<T>(default(T), false) : Some(value);
        }
    }

    public struct OptionalResult<T>
    {
        private readonly T _value;

        internal OptionalResult(T value, bool hasValue)
        {
            _value = value;
            HasValue = hasValue;
        }

        public bool HasValue { get; }

        public bool HasNothing
        {
            get { return !HasValue; }
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty option.
        /// </summary>
        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("OptionalResult<" + typeof(T).Name + "> has no value");
                }

                return _value;
            }
        }

        /// <summary>
        /// The value, or the type's default on an empty option.
        /// </summary>
        public T ValueOrDefault
        {
            get { return HasValue ? _value : default(T); }
        }

        public static OptionalResult<T> None
        {
            get { return new OptionalResult<T>(default(T), false); }
        }

        public static implicit operator OptionalResult<T>(OptionalResult none)
        {
            return new OptionalResult<T>(default(T), false);
        }

        public override string ToString()
        {
            return HasValue ? "Some(" + _value + ")" : "None";
        }
    }
}
