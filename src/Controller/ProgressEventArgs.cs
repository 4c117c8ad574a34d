using System;

namespace Zaldaro.Engine.Common.Controller
{
    /// <summary>
    /// The parameterless constructor leaves Current and Total at 0.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs()
        { }

        /// <summary>
        /// Current is expected to be at most Total; neither is checked.
        /// </summary>
        public ProgressEventArgs(int current, int total, ProgressStatus status) : this()
        {
            Current = current;
            Total = total;
            Status = status;
        }

        public int Current { get; private set; }
        public int Total { get; private set; }
        public ProgressStatus Status { get; private set; }
    }
}
