/*
 * Event data carrying the exception that made a search fail; only the constructor sets it.
 */
using System;

namespace Zaldaro.Engine.Common.Search
{
    public class SearchFailedEventArgs : EventArgs
    {
        public SearchFailedEventArgs(Exception ex)
        {
            Exception = ex;
        }

        public Exception Exception { get; private set; }
    }
}
