using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Defines the scan failed event arguments.
    /// </summary>
    public sealed class ScanFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScanFailedEventArgs(ScanStatus scanStatus, string reason)
        {
            // Reason may be empty; the FailScan overload without a reason passes string.Empty.
            ScanStatus = scanStatus;
            Reason = reason;
        }

        /// <summary>
        /// Gets the scan status at the time of failure.
        /// </summary>
        public ScanStatus ScanStatus { get; }
        /// <summary>
        /// Gets the resource key of the reason for the failure, if any.
        /// </summary>
        public string Reason { get; }
    }
}
