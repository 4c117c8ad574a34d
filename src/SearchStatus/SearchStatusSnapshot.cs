/*
 * Status copy built by SearchStatusController.GetSnapshot under its lock for display; its
 * collections are copies made at that moment.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.SearchStatus
{
    public class SearchStatusSnapshot
    {
        public ISearchDefinition CurrentSearchDefinition { get; set; }

        public IReadOnlyCollection<ISearchDefinition> FinishedSearchDefinitions { get; set; }

        public SearchType CurrentSearchType { get; set; }

        public Dictionary<SearchType, SearchStatusState> CurrentSearchStates { get; set; }

        /// <summary>
        /// Can be -1 while the type's total is still being counted.
        /// </summary>
        public double CurrentProgress { get; set; }

        public double TotalProgress { get; set; }

        /// <summary>
        /// MinValue means not yet known, zero means no active or an ended type, and MaxValue means
        /// no usable speed.
        /// </summary>
        public TimeSpan Eta { get; set; }

        public string StatusLineTitle { get; set; }

        public string StatusLineValue { get; set; }

        public TimeSpan TimeElapsedCurrent { get; set; }

        public TimeSpan TimeElapsedTotal { get; set; }
    }
}
