/*
 * Carries the search type that has just started or finished for SearchTypeStarted and
 * SearchTypeFinished.
 */
using Zaldaro.Artifacts.Api.Engine;
using System;

namespace Zaldaro.Engine.Common.SearchStatus
{
    public class SearchTypeStatusChangedEventArgs : EventArgs
    {
        public SearchTypeStatusChangedEventArgs(SearchType searchType)
        {
            SearchType = searchType;
        }
        
        public SearchType SearchType { get; }
    }
}
