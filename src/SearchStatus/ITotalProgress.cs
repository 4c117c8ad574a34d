using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.SearchStatus {
    /// <summary>
    /// Provides the total consolidated progress across multiple search definitions
    /// </summary>
    public interface ITotalProgress {
        /// <summary>
        /// The search definitions that are currently being run.
        /// </summary>
        IEnumerable<ISearchDefinition> CurrentSearchDefinitions();

        /// <summary>
        /// Returns the status of one search type within one definition. The pair of definition and
        /// search type picks the entry.
        /// </summary>
        SearchStatus GetSearchStatus(ISearchDefinition searchDefinition, SearchType searchType);

        /// <summary>
        /// Resets the set of definitions that progress is consolidated over. Call this before
        /// GetTotalProgress so the total covers the intended definitions.
        /// </summary>
        void Initialize(IEnumerable<ISearchDefinition> definitions);

        /// <summary>
        /// Consolidated progress across every definition passed to Initialize.
        /// </summary>
        double GetTotalProgress();
        
    }
}
