// Stand-in for Zaldaro.Utilities.Monads.OptionalValue, from an assembly that cannot be had here.
// The IOptional<T> that Optional hands out.
using System;

namespace Zaldaro.Utilities.Monads
{
    public sealed class OptionalValue<T> : IOptional<T>
    {
        private readonly T _value;

        internal OptionalValue(bool hasValue, T value)
        {
            HasValue = hasValue;
            _value = value;
        }

        public bool HasValue { get; }

        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("The optional has no value.");
                }

                return _value;
            }
        }

        public void WithValue(Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            if (HasValue)
            {
                action(_value);
            }
        }

        public IOptional<TResult> Select<TResult>(Func<T, IOptional<TResult>> selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            return HasValue ? selector(_value) ?? Optional.None<TResult>() : Optional.None<TResult>();
        }

        public override string ToString()
        {
            return HasValue ? "Some(" + _value + ")" : "None";
        }
    }
}
