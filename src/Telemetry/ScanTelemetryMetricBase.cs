using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    /// <summary>
    /// Base class that contains default implementations of IScanTelemetry.
    /// This is so that subclasses don't have to override each function if there is nothing needed to do.
    /// </summary>
    public abstract class ScanTelemetryMetricBase : IScanTelemetryMetric
    {
        /// <summary>
        /// Each hook is empty here, so a subclass overrides only the scan events it reports on.
        /// </summary>
        public virtual void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            //Do nothing
        }

        public virtual void OnCaseWritingStarting(object sender, CaseWritingStartedEventArgs e)
        {
            //Do nothing
        }

        public virtual void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            //Do nothing
        }
    }
}
