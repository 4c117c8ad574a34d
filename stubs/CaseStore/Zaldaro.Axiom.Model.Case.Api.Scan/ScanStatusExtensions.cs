// Stand-in for Zaldaro.Axiom.Model.Case.Api.Scan.ScanStatusExtensions, from an assembly that cannot be had here.
namespace Zaldaro.Axiom.Model.Case.Api.Scan
{
    public static class ScanStatusExtensions
    {
        /// <summary>True when the scan was cancelled or failed, rather than completed.</summary>
        public static bool ScanStoppedOrFailed(this ScanStatus status)
        {
            return status != ScanStatus.ExitCodeSucceeded
                && status != ScanStatus.CompletedWithErrors
                && status != ScanStatus.InProgress;
        }
    }
}
