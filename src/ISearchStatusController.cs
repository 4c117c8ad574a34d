/*
 * Exposes a search's live status to callers. This includes a status line title and value, the
 * searcher thread's status text, per-thread work item strings, overall progress as a double, a
 * cancellation token, and calls to reset, start a live search or cancel.
 */
using System.Threading;
using DiscUtils.Reporting;

namespace Zaldaro.Engine.Common
{
    public interface ISearchStatusController
    {
        string SearcherThreadStatus { get; }
        string[] ThreadsWorkItems { get; }
        CancellationToken CancellationToken { get; }
        IDiscUtilsReporter DiscUtilsReporter { get; }
        void UpdateStatusLineTitle(string title);
        void UpdateStatusLineValue(string value);
        /// <summary>
        /// The status value can be set from either a string or an int.
        /// </summary>
        void UpdateStatusLineValue(int value);
        void UpdateSearcherThreadStatus(string newStatus);
        bool IsSearchCancelled();
        void StartLiveSystemSearch();
        void ResetVars(int numThreads);
        void CancelSearch();
        double GetTotalProgress();
    }
}
