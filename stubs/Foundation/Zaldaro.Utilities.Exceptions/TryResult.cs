// Stand-in for Zaldaro.Utilities.Exceptions.TryResult, from an assembly that cannot be had here.
// The outcome of Try.InReleaseMode: a value, or the exception that was thrown.
using System;
using System.Runtime.ExceptionServices;

namespace Zaldaro.Utilities.Exceptions
{
    public sealed class TryResult<T>
    {
        private readonly T _value;

        private TryResult(T value, Exception exception)
        {
            _value = value;
            Exception = exception;
        }

        /// <summary>The exception thrown, or null on success.</summary>
        public Exception Exception { get; }

        /// <summary>The value; rethrows the caught exception when there was one and it was not recovered.</summary>
        public T Value
        {
            get
            {
                if (Exception != null)
                {
                    ExceptionDispatchInfo.Capture(Exception).Throw();
                }

                return _value;
            }
        }

        /// <summary>On failure, a success holding the recovery's value for the exception; otherwise this.</summary>
        public TryResult<T> Recover(Func<Exception, T> recovery)
        {
            if (recovery == null)
            {
                throw new ArgumentNullException(nameof(recovery));
            }

            return Exception == null ? this : Success(recovery(Exception));
        }

        internal static TryResult<T> Success(T value)
        {
            return new TryResult<T>(value, null);
        }

        internal static TryResult<T> Failure(Exception exception)
        {
            return new TryResult<T>(default(T), exception);
        }
    }
}
