using System;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Defines search location finished event arguments.
    /// </summary>
    public sealed class SearchLocationFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="locationInfo">The location info.</param>
        public SearchLocationFinishedEventArgs(ILocationInfo locationInfo)
        {
            // A finished location must always name its location, unlike the failed event
            // arguments.
            Contract.RequireNotNull(locationInfo, nameof(locationInfo));
            LocationInfo = locationInfo;
        }

        /// <summary>
        /// Gets the related location info.
        /// </summary>
        public ILocationInfo LocationInfo { get; }
    }
}
