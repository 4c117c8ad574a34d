// Stand-in for Zaldaro.Axiom.Model.Case.Api.Scan.ScanStatus, from an assembly that cannot be had here.
namespace Zaldaro.Axiom.Model.Case.Api.Scan
{
    public enum ScanStatus
    {
        InProgress,
        ExitCodeSucceeded,
        CompletedWithErrors,
        Cancelling,
        Canceled,
        FailedLicenseProblem,
        CaseDbCaseDoesNotExist,
        Failed,
    }
}
