using System;

namespace Zaldaro.Engine.Common.SearchStatus
{
    /// <summary>
    /// Holds progress, state and elapsed time for one search type within one search definition.
    /// </summary>
    public sealed class SearchStatus : ISearchStatus
    {
        private readonly System.Diagnostics.Stopwatch _searchStopwatch;

        public SearchStatus()
        {
            State = SearchStatusState.None;
            // Zero means no progress yet; -1 is set later to mark progress as indeterminate while
            // enumerating.
            Progress = 0;
            _searchStopwatch = new System.Diagnostics.Stopwatch();
        }

        public TimeSpan ElapsedTime => _searchStopwatch.Elapsed;

        /// <summary>
        /// Returns the current progress of the search and will
        /// return a value between 1.0 (100% finished) and -1
        /// to represent indeterminate (unknown) progress. Return
        /// 0.0 to represent no progress.
        /// </summary>
        public double Progress { get; set; }

        public SearchStatusState State { get; set; }

        /// <summary>
        /// Starts the search by starting the internal stop watch.
        /// </summary>
        public void Start()
        {
            // Start and Stop may be repeated; the stopwatch accumulates, so suspend and resume
            // pauses are excluded from ElapsedTime.
            _searchStopwatch.Start();
        }

        /// <summary>
        /// Stops the search.
        /// </summary>
        public void Stop()
        {
            _searchStopwatch.Stop();
        }
    }
}
