using Zaldaro.Engine.Common.SearchDefinitions;
using System;

namespace Zaldaro.Engine.Common.SearchStatus
{
    /// <summary>
    /// Information received when a search definition has started or finished.
    /// </summary>
    public class SearchDefinitionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The same argument type serves both the started and finished events.
        /// </summary>
        public SearchDefinitionChangedEventArgs(ISearchDefinition searchDefinition)
        {
            SearchDefinition = searchDefinition;
        }
        
        public ISearchDefinition SearchDefinition { get; }
    }
}
