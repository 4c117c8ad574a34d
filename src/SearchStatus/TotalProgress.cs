/*
 * Keeps one SearchStatus per search definition and search type and averages them into one overall
 * progress figure. Initialize builds the table, the controller fetches the stored objects through
 * GetSearchStatus and updates them, and GetTotalProgress reads them back; every dictionary access
 * takes _curTotalProgressLock.
 */
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Common.SearchDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.SearchStatus
{
    public sealed class TotalProgress : ITotalProgress
    {
        private readonly IDictionary<ISearchDefinition, Dictionary<SearchType, SearchStatus>> _curTotalProgress;
        private readonly object _curTotalProgressLock = new object();

        public TotalProgress()
        {
            _curTotalProgress = new Dictionary<ISearchDefinition, Dictionary<SearchType, SearchStatus>>();
        }

        public IEnumerable<ISearchDefinition> CurrentSearchDefinitions()
        {
            lock (_curTotalProgressLock)
            {
                // Returns a copy of the keys, so callers can enumerate after the lock is released.
                return _curTotalProgress.Keys.ToArray();
            }
        }

        public SearchStatus GetSearchStatus(ISearchDefinition searchDefinition, SearchType searchType)
        {
            lock (_curTotalProgressLock)
            {
                // Returns the stored instance, so the caller's changes are what GetTotalProgress
                // reads; throws KeyNotFoundException for a pair not given to Initialize.
                return _curTotalProgress[searchDefinition][searchType];
            }
        }

        public void Initialize(IEnumerable<ISearchDefinition> definitions)
        {
            lock (_curTotalProgressLock)
            {
                // Discards every previous status object; a definition listed twice keeps the entry
                // created last.
                _curTotalProgress.Clear();

                foreach (var definition in definitions)
                {
                    _curTotalProgress[definition] = CreateTypeProgress(definition);
                }
            }
        }

        /// <summary>
        /// Each definition counts equally as the mean of its types. For example, A has a Completed
        /// type and a Searching type at 0.5, giving 0.75, and B has one Enumerating type, giving 0,
        /// so the total is 0.375.
        /// </summary>
        public double GetTotalProgress()
        {
            // for some reason dividing these value add up to a value slightly grater than 1.  Lets try adding them up to see what we get
            int questionCount = 0;
            double overallPercentFinished = 0;

            lock (_curTotalProgressLock)
            {
                foreach (var evidenceProgress in _curTotalProgress)
                {
                    // a question loops thru a series of search types
                    questionCount++;
                    int typeCount = 0;
                    double typeGroupProgress = 0;
                    foreach (var searchProgressByType in evidenceProgress.Value.Values)
                    {
                        typeCount++;

                        // Completed counts as 1 whatever its Progress; Searching and Calculating
                        // add their progress with -1 clamped to 0, and other states add nothing.
                        if (searchProgressByType.State == SearchStatusState.Completed)
                        {
                            typeGroupProgress = typeGroupProgress + 1;
                        }
                        else if (searchProgressByType.State == SearchStatusState.Searching
                            || searchProgressByType.State == SearchStatusState.Calculating)
                        {
                            typeGroupProgress = typeGroupProgress
                                + Math.Max(searchProgressByType.Progress, 0); //make sure progress isn't -1
                        }
                    }

                    // Math.Max keeps a definition without types, or an empty table, from dividing
                    // by zero; an empty table returns 0.
                    overallPercentFinished = overallPercentFinished + (typeGroupProgress / Math.Max(typeCount, 1));
                }

                return overallPercentFinished / Math.Max(questionCount, 1);
            }
        }

        private Dictionary<SearchType, SearchStatus> CreateTypeProgress(ISearchDefinition searchDefinition)
        {
            var typeProgress = new Dictionary<SearchType, SearchStatus>();
            foreach (var searchType in searchDefinition.SearchTypes)
            {
                typeProgress[searchType] = new SearchStatus();
            }
            return typeProgress;
        }
    }
}
