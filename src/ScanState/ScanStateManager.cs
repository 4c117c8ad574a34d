using System;
using System.Threading;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Contracts;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Manages the current scan state
    /// </summary>
    public sealed class ScanStateManager : IScanStateManager
    {
        /// <summary>
        /// Root token for the whole scan; registered sources are cancelled with it.
        /// </summary>
        private readonly CancellationTokenSource _primaryCancelTokenSource;
        private readonly ISearchStatusController _searchStatusController;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanStateManager(ISearchStatusController searchStatusController, CancellationTokenSource cancellationTokenSource)
        {
            Contract.RequireNotNull(searchStatusController, nameof(searchStatusController));
            Contract.RequireNotNull(cancellationTokenSource, nameof(cancellationTokenSource));

            _searchStatusController = searchStatusController;
            _primaryCancelTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// Event that is triggered when the scan is cancelled.
        /// </summary>
        public event EventHandler ScanCancelled;

        /// <summary>
        /// Event that is triggered when the scan is about to fail.
        /// </summary>
        public event EventHandler<ScanFailedEventArgs> ScanFailed;

        /// <summary>
        /// Event that is triggered when scan has errors but is about to complete.
        /// </summary>
        public event EventHandler ScanHasErrors;

        /// <summary>
        /// Event that is triggered when a search location finishes.
        /// </summary>
        public event EventHandler<SearchLocationFinishedEventArgs> SearchLocationFinished;

        /// <summary>
        /// Event that is triggered when a search location fails with an exception.
        /// </summary>
        public event EventHandler<SearchLocationFailedEventArgs> SearchLocationFailed;

        /// <summary>
        /// Gets the engine cancellation token.
        /// </summary>
        public CancellationTokenSource PrimaryCancelTokenSource => _primaryCancelTokenSource;

        /// <summary>
        /// Gets the scan status.
        /// </summary>
        public ScanStatus ScanStatus { get; private set; }

        /// <summary>
        /// Notify that a scan location finish event has occurred
        /// </summary>
        /// <param name="locationInfo"></param>
        public void OnFinishSearchLocation(ILocationInfo locationInfo)
        {
            SearchLocationFinished?.Invoke(this, new SearchLocationFinishedEventArgs(locationInfo));
        }

        /// <summary>
        /// Notify that a scan location fail event has occurred
        /// </summary>
        public void FailSearchLocation(Exception exception, ILocationInfo locationInfo)
        {
            SearchLocationFailed?.Invoke(this, new SearchLocationFailedEventArgs(exception, locationInfo));
        }

        /// <summary>
        /// Cancel the property scan.
        /// </summary>
        public void CancelScan()
        {
            // The status is set before cancelling so that code woken by cancellation already sees
            // Cancelling.
            ScanStatus = ScanStatus.Cancelling;
            Cancel();
            ScanCancelled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the outcome to 'completed with errors'.
        /// </summary>
        public void SetScanOutcomeToCompletedWithErrors()
        {
            // Only the status changes; nothing is cancelled and the scan runs to its end.
            ScanStatus = ScanStatus.CompletedWithErrors;
            ScanHasErrors?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fail a scan with a given status and reason.
        /// </summary>
        public void FailScan(ScanStatus scanFailState, string reason)
        {
            // The failure status is set before cancellation and before the event, so handlers read
            // the final status.
            ScanStatus = scanFailState;
            Cancel();
            ScanFailed?.Invoke(this, new ScanFailedEventArgs(scanFailState, reason));
        }

        /// <summary>
        /// Fail a scan with a given status.
        /// </summary>
        public void FailScan(ScanStatus scanFailState)
        {
            ScanStatus = scanFailState;
            Cancel();
            ScanFailed?.Invoke(this, new ScanFailedEventArgs(scanFailState, string.Empty));
        }

        /// <summary>
        /// Register a cancel token
        /// </summary>
        /// <param name="cancelTokenSource"></param>
        public void RegisterCancelTokenSource(CancellationTokenSource cancelTokenSource)
        {
            Contract.RequireNotNull(cancelTokenSource, nameof(cancelTokenSource));
            // If the primary token is already cancelled, Register runs the callback at once on the
            // calling thread.
            _primaryCancelTokenSource.Token.Register(() =>
            {
                try
                {
                    // The child source may have been disposed by its owner before the primary is
                    // cancelled.
                    cancelTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Race condition possible - no need to worry about this.
                }
            });
        }

        /// <summary>
        /// Register a cancel token
        /// </summary>
        /// <param name="cancelTokenSource"></param>
        public void RegisterCancelTokenSource(ICancellationTokenSource cancelTokenSource)
        {
            Contract.RequireNotNull(cancelTokenSource, nameof(cancelTokenSource));
            // No ObjectDisposedException guard here, unlike the overload above.
            _primaryCancelTokenSource.Token.Register(cancelTokenSource.Cancel);
        }


        /// <summary>
        /// Throws an exception if the cancellation token has been cancelled.
        /// </summary>
        /// <exception cref="OperationCanceledException"></exception>
        public void ThrowIfCancelled()
        {
            _primaryCancelTokenSource.Token.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Cancels the token first, then tells the search status controller; both failure and user
        /// cancel go through here.
        /// </summary>
        private void Cancel()
        {
            _primaryCancelTokenSource.Cancel();
            _searchStatusController.CancelSearch();
        }
    }
}
