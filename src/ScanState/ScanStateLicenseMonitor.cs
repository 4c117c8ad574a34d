/*
 * Fails the current scan when the search licence is lost and does not come back within a grace
 * period. StartMonitoring snapshots the licensed features and subscribes to licence changes. Each
 * change runs CheckLicenseFeatures. It cancels a pending countdown when the search feature is
 * present, or starts one when it is not. A countdown that runs out calls FailScan with a
 * licence-problem status. StopMonitoring cancels any countdown and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Analytics;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Contracts;
using Zaldaro.Licensing.Interfaces;
using Zaldaro.Logging;
using Zaldaro.Localization;

namespace Zaldaro.Engine.Common.ScanState
{
    /// <summary>
    /// Engine license monitor that fails scans.
    /// </summary>
    public sealed class ScanStateLicenseMonitor : IScanStateLicenseMonitor
    {
        private readonly IScanStateManager _scanStateManager;
        private readonly ILicenseManager _licenseManager;
        private readonly IEngineTelemetryManager _telemetryManager;
        private readonly ILogger _logger;
        /// <summary>
        /// One-slot semaphore guarding the countdown source. It is awaited asynchronously in the
        /// event path and waited on synchronously in CancelToken.
        /// </summary>
        private readonly SemaphoreSlim _cancelTokenLock;
        private readonly TimeSpan _timespan;
        private HashSet<IFeature> _featuresWhenMonitoringStarts;
        /// <summary>
        /// Non-null only while a grace-period countdown is pending.
        /// </summary>
        private CancellationTokenSource _licenseLostGracePeriodCancelToken;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanStateLicenseMonitor(
            IScanStateManager scanStateManager,
            ILicenseManager licenseManager,
            IEngineTelemetryManager telemetryManager,
            ILogger logger)
            : this(scanStateManager, licenseManager, telemetryManager, logger, TimeSpan.FromMinutes(5))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ScanStateLicenseMonitor(
            IScanStateManager scanStateManager,
            ILicenseManager licenseManager,
            IEngineTelemetryManager telemetryManager,
            ILogger logger,
            TimeSpan countdownTimeSpan)
        {
            Contract.RequireNotNull(scanStateManager, nameof(scanStateManager));
            Contract.RequireNotNull(licenseManager, nameof(licenseManager));
            Contract.RequireNotNull(telemetryManager, nameof(telemetryManager));
            Contract.RequireNotNull(logger, nameof(logger));

            _scanStateManager = scanStateManager;
            _licenseManager = licenseManager;
            _telemetryManager = telemetryManager;
            _logger = logger;
            _timespan = countdownTimeSpan;
            _cancelTokenLock = new SemaphoreSlim(1, 1);
            _featuresWhenMonitoringStarts = new HashSet<IFeature>();
        }

        /// <inheritdoc />
        public void StartMonitoring()
        {
            _featuresWhenMonitoringStarts = new HashSet<IFeature>(_licenseManager.LicensedFeatures);
            _licenseManager.LicensedFeaturesChanged += LicensedFeaturesChanged;
        }

        /// <inheritdoc />
        public void StopMonitoring()
        {
            // Cancelling first means a pending countdown ends without failing the scan once
            // monitoring stops.
            CancelToken();
            _licenseManager.LicensedFeaturesChanged -= LicensedFeaturesChanged;
        }

        /// <inheritdoc />
        public bool HadFeatureWhenStartMonitoring(IFeature feature)
        {
            // We don't really care, if the license had it or not. If it doesn't
            // have it anymore after the change, then the scan has to fail unless
            // it has another valid license with the right features.
            return true;
        }

        /// <summary>
        /// Example with the default five minutes: the search feature is lost at 0:00 and the
        /// countdown starts. If a change at 0:02 restores it, the delay is cancelled and nothing
        /// fails. Otherwise the scan fails at 0:05.
        /// </summary>
        internal async Task CheckLicenseFeatures(LicenseFeaturesChangedEventArgs e)
        {
            if (_licenseManager.HasSearchFeature)
            {
                // Reset error state in case license came back within the grace period
                CancelToken();
            }
            else
            {
                await _cancelTokenLock.WaitAsync();
                CancellationToken token;
                try
                {
                    // A countdown is already running, so a repeated loss keeps the original
                    // deadline and skips the warning and telemetry.
                    if (_licenseLostGracePeriodCancelToken != null)
                    {
                        return;
                    }

                    _licenseLostGracePeriodCancelToken = new CancellationTokenSource();
                    // The token is captured inside the lock because CancelToken may dispose and
                    // null the source once the lock is released.
                    token = _licenseLostGracePeriodCancelToken.Token;
                }
                finally
                {
                    _cancelTokenLock.Release();
                }

                _logger.Warn("Valid license was lost");
                // Removed licence source types are deduplicated and comma-joined, for example
                // types A, A, B give "A,B".
                _telemetryManager.NotifyValidLicenseLost(
                    string.Join(",", e.RemovedLicenses.Select(l => l.LicenseSourceType).Distinct()));

                try
                {
                    // Cancellation by CancelToken surfaces here as TaskCanceledException and ends
                    // the method without failing the scan.
                    await Task.Delay(_timespan, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }

                _scanStateManager.FailScan(ScanStatus.FailedLicenseProblem, EngineStrings.ScanFailed_Message_LostLicense);
            }
        }

        private void CancelToken()
        {
            _cancelTokenLock.Wait();
            try
            {
                _licenseLostGracePeriodCancelToken?.Cancel();
                _licenseLostGracePeriodCancelToken?.Dispose();
                _licenseLostGracePeriodCancelToken = null;
            }
            finally
            {
                _cancelTokenLock.Release();
            }
        }

        /// <summary>
        /// Adapts the synchronous LicensedFeaturesChanged event to the asynchronous check, so the
        /// raiser does not wait out the grace period.
        /// </summary>
        private async void LicensedFeaturesChanged(object sender, LicenseFeaturesChangedEventArgs e)
        {
            await CheckLicenseFeatures(e);
        }
    }
}
