/*
 * Reports the progress of individual search definitions through three events, for updates, starts
 * and completions. Each event carries the definition and a status text. Raising an event with no
 * subscribers does nothing, because each one is invoked through a null-conditional call. Start and
 * done notices always carry an empty status; only updates carry caller text.
 */
using System;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
    public class SearchDefinitionStatusUpdateEventArgs : EventArgs
    {
        public SearchDefinitionStatusUpdateEventArgs(ISearchDefinition definition, string status)
        {
            SearchDefinition = definition;
            Status = status;
        }

        public ISearchDefinition SearchDefinition { get; }

        public string Status { get; }
    }

    public class SearchDefinitionStatusUpdater : ISearchDefinitionStatusUpdater
    {
        public event EventHandler<SearchDefinitionStatusUpdateEventArgs> Updated;
        public event EventHandler<SearchDefinitionStatusUpdateEventArgs> Started;
        public event EventHandler<SearchDefinitionStatusUpdateEventArgs> Done;

        /// <summary>
        /// Handlers run synchronously on the calling thread, in the order they subscribed.
        /// </summary>
        public void RaiseUpdate(ISearchDefinition definition, string status)
        {
            Updated?.Invoke(this,
                new SearchDefinitionStatusUpdateEventArgs(definition, status));
        }

        public void RaiseStarted(ISearchDefinition definition)
        {
            Started?.Invoke(this,
                new SearchDefinitionStatusUpdateEventArgs(definition, string.Empty));
        }

        public void RaiseDone(ISearchDefinition definition)
        {
            Done?.Invoke(this,
                new SearchDefinitionStatusUpdateEventArgs(definition, string.Empty));
        }
    }
}
