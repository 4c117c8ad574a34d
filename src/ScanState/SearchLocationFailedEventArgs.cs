using System;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Defines search location failed event arguments.
    /// </summary>
    public sealed class SearchLocationFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Neither argument is checked; ScanProblemReporter reads LocationInfo and passes Exception
        /// to its converter.
        /// </summary>
        public SearchLocationFailedEventArgs(Exception exception, ILocationInfo locationInfo)
        {
            Exception = exception;
            LocationInfo = locationInfo;
        }

        /// <summary>
        /// Gets the related location info.
        /// </summary>
        public ILocationInfo LocationInfo { get; }
        /// <summary>
        /// Gets the failure exception.
        /// </summary>
        public Exception Exception { get; }
    }
}
