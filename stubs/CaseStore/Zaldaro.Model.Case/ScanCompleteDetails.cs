// Stand-in for Zaldaro.Model.Case.ScanCompleteDetails, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.Scan;

namespace Zaldaro.Model.Case
{
    public class ScanCompleteDetails : IScanCompleteDetails
    {
        /// <summary>Details known only by their status: start and end are both now.</summary>
        public ScanCompleteDetails(ScanStatus status)
            : this(status, DateTime.Now, DateTime.Now)
        {
        }

        public ScanCompleteDetails(ScanStatus status, DateTime startTime, DateTime endTime)
        {
            Status = status;
            StartTime = startTime;
            EndTime = endTime;
        }

        public ScanStatus Status { get; }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }
    }
}
