// Stand-in for Zaldaro.Utilities.Events.SimpleEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Events
{
    /// <summary>Event data that is one value.</summary>
    public class SimpleEventArgs<T> : EventArgs
    {
        public SimpleEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
