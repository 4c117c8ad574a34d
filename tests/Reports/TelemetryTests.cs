using System.IO;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Reports
{
    /// <summary>Both commands append to telemetry.log in the current folder, so they share one class and run in turn.</summary>
    public class TelemetryTests
    {
        [Fact]
        public void ProblemGoesToTheLogSanitizedAndToTelemetryWhole()
        {
            var (exitCode, output) = HostRunner.Run("problem", "a.txt", "bad|header", "unexpected end");
            Assert.Equal(0, exitCode);
            Assert.Contains("|Missing data|An unexpected error occurred.|a.txt|badheader (InvalidDataException: unexpected end)", output);
            Assert.Contains("\tNotifyProblem\tsource=Zaldaro.Engine.Artifacts.Searching.EmailAddressHunter\terrorGroup=Missing data", output);
            Assert.Contains("exception=System.IO.InvalidDataException: unexpected end\tdetails=bad|header", output);
        }

        [Fact]
        public void ScanEventsReportSettingsMachineAndCompletion()
        {
            using (var folder = new TempFolder())
            {
                var evidence = folder.Sub("evidence");
                File.WriteAllText(Path.Combine(evidence, "a.txt"), "bob@example.com");
                var (exitCode, output) = HostRunner.Run("telemetry", evidence, folder.Sub("case"), "Fraud");
                Assert.Equal(0, exitCode);
                Assert.Contains("\tNotifyNewCaseCreated", output);
                Assert.Contains("\tNotifyCaseType\tcaseType=custom:Fraud", output);
                Assert.Contains($"\tNotifyNumberOfLogicalProcessors\tcount={System.Environment.ProcessorCount}", output);
                Assert.Contains("\tNotifySearchFinished\ttotalArtifacts=1\tsources=1\tsearchTypes=Windows:FilesAndFolders", output);
            }
        }
    }
}
