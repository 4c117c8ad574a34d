// Stand-in for Zaldaro.Utilities.Monads.Result, from an assembly that cannot be had here.
// A result is either a success (with a value, for Result<T, E>) or an error of type E.
using System;

namespace Zaldaro.Utilities.Monads
{
    /// <summary>
    /// Either a value of type T or an error of type E.
    /// </summary>
    public sealed class Result<T, E>
    {
        private readonly T _value;
        private readonly E _err;

        private Result(bool isOk, T value, E err)
        {
            IsOk = isOk;
            _value = value;
            _err = err;
        }

        public bool IsOk { get; }

        /// <summary>The success value; throws when the result is an error.</summary>
        public T Value
        {
            get
            {
                if (!IsOk)
                {
                    throw new InvalidOperationException("The result is an error and has no value: " + _err);
                }

                return _value;
            }
        }

        /// <summary>The error; throws when the result is a success.</summary>
        public E Err
        {
            get
            {
                if (IsOk)
                {
                    throw new InvalidOperationException("The result is a success and has no error.");
                }

                return _err;
            }
        }

        public static Result<T, E> Ok(T value)
        {
            return new Result<T, E>(true, value, default(E));
        }

        public static Result<T, E> Error(E error)
        {
            return new Result<T, E>(false, default(T), error);
        }

        public static implicit operator Result<T, E>(T value)
        {
            return Ok(value);
        }

        public static implicit operator Result<T, E>(E error)
        {
            return Error(error);
        }

        public static implicit operator Result<T, E>(OkResult<T> ok)
        {
            return Ok(ok.Value);
        }

        public static implicit operator Result<T, E>(ErrorResult<E> error)
        {
            return Error(error.Err);
        }

        public override string ToString()
        {
            return IsOk ? "Ok(" + _value + ")" : "Error(" + _err + ")";
        }
    }

    /// <summary>
    /// Either a success with no value or an error of type E.
    /// </summary>
    public sealed class Result<E>
    {
        private readonly E _err;

        private Result(bool isOk, E err)
        {
            IsOk = isOk;
            _err = err;
        }

        public bool IsOk { get; }

        /// <summary>The error; throws when the result is a success.</summary>
        public E Err
        {
            get
            {
                if (IsOk)
                {
                    throw new InvalidOperationException("The result is a success and has no error.");
                }

                return _err;
            }
        }

        public static Result<E> Ok()
        {
            return new Result<E>(true, default(E));
        }

        public static Result<E> Error(E error)
        {
            return new Result<E>(false, error);
        }

        public static implicit operator Result<E>(E error)
        {
            return Error(error);
        }

        public static implicit operator Result<E>(OkResult ok)
        {
            return Ok();
        }

        public static implicit operator Result<E>(ErrorResult<E> error)
        {
            return Error(error.Err);
        }

        public override string ToString()
        {
            return IsOk ? "Ok" : "Error(" + _err + ")";
        }
    }

    /// <summary>
    /// Makes results whose kind is fixed by the conversion at the return or assignment.
    /// </summary>
    public static class Result
    {
        public static OkResult<T> Ok<T>(T value)
        {
            return new OkResult<T>(value);
        }

        public static OkResult Ok()
        {
            return OkResult.Instance;
        }

        public static ErrorResult<E> Error<E>(E error)
        {
            return new ErrorResult<E>(error);
        }
    }
}
