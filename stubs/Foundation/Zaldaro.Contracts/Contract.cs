// Stand-in for Zaldaro.Contracts.Contract, from an assembly that cannot be had here.
// Argument checks: a null argument throws ArgumentNullException, an empty or false one ArgumentException.
using System;
using System.Collections;

namespace Zaldaro.Contracts
{
    public static class Contract
    {
        /// <summary>Throws ArgumentException with the message when the condition is false.</summary>
        public static void Require(bool condition, string message)
        {
            if (!condition)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>Throws ArgumentNullException naming the argument (or carrying the message) when it is null.</summary>
        public static void RequireNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void RequireNotNullOrEmpty(string value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("The value cannot be empty.", name);
            }
        }

        public static void RequireNotNullOrEmpty(IEnumerable values, string name)
        {
            if (values == null)
            {
                throw new ArgumentNullException(name);
            }
            var enumerator = values.GetEnumerator();
            try
            {
                if (!enumerator.MoveNext())
                {
                    throw new ArgumentException("The collection cannot be empty.", name);
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }

        public static void RequireNotNullOrWhiteSpace(string value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            if (value.Trim().Length == 0)
            {
                throw new ArgumentException("The value cannot be empty or white space.", name);
            }
        }
    }
}
