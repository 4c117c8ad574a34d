using System;
using System.Linq;

namespace Zaldaro.Engine.Common.SearchStatus {
    /// <summary>
    /// Represents the status of a search
    /// </summary>
    public enum SearchStatusState {
        /// <summary>
        /// The initial state of the search status
        /// </summary>
        None,
        /// <summary>
        /// The search status is enumerating the source
        /// </summary>
        Enumerating,
        /// <summary>
        /// The search status is calculating the number of files in the source
        /// </summary>
        Calculating,
        /// <summary>
        /// The search status is currently searching the source
        /// </summary>
        Searching,
        /// <summary>
        /// The search status is currently checking the integrity of the image
        /// </summary>
        VerifyingImage,
        /// <summary>
        /// The search has completed
        /// </summary>
        Completed,
        /// <summary>
        /// The search has been cancelled
        /// </summary>
        Cancelled
    }

    /// <summary>
    /// Interface for defining the status of an overall search process
    /// </summary>
    public interface ISearchStatus {
        /// <summary>
        /// Gets the time that this search has been running
        /// </summary>
        TimeSpan ElapsedTime {
            get;
        }

        /// <summary>
        /// Starts a new search
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the search from running
        /// </summary>
        void Stop();
    }
}
