using System;
using System.Linq;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Foundation
{
    public class ScanStatusTests
    {
        [Fact]
        public void ProgressCountsFilesThenBytesAndCancels()
        {
            var (exitCode, output) = HostRunner.Run("status", "10", "4000");
            Assert.Equal(0, exitCode);
            // The first stage counts files, and the UnallocatedSpace stage counts bytes.
            Assert.Contains("type AllFilesAndFolders: current 0.5, total 0.25", output);
            Assert.Contains("thread 0: Data processor 1: file-1", output);
            Assert.Contains("finished AllFilesAndFolders", output);
            Assert.Contains("type UnallocatedSpace: current 0.25, total 0.63", output);
            // The run ends with a cancel, which must be reported.
            Assert.Contains("cancelled: True", output);
        }

        [Fact]
        public void FailingTheScanCancelsItsTokensAndTheSearch()
        {
            // A failure cancels the scan's token, its child token and the search.
            string output = HostRunner.Run("scan-state", "fail").Output;
            Assert.Contains("event: scan failed, Failed: the case database is gone", output);
            Assert.Contains("cancelled: True, child cancelled: True, search cancelled: True", output);
        }

        [Fact]
        public void ErrorsAndLocationEventsLeaveTheScanRunning()
        {
            // Errors set CompletedWithErrors but do not cancel the scan.
            string errors = HostRunner.Run("scan-state", "errors").Output;
            Assert.Contains("status: CompletedWithErrors", errors);
            Assert.Contains("cancelled: False", errors);
            // A location that fails is reported, and the scan stays InProgress.
            string locations = HostRunner.Run("scan-state", "locations").Output;
            Assert.Contains("event: location finished, evidence-1", locations);
            Assert.Contains("event: location failed, evidence-2: unreadable", locations);
            Assert.Contains("status: InProgress", locations);
        }

        [Fact]
        public void CancelSetsCancelling()
        {
            string output = HostRunner.Run("scan-state", "cancel").Output;
            Assert.Contains("event: scan cancelled", output);
            // Cancel only sets Cancelling; the scan has not ended yet.
            Assert.Contains("status: Cancelling", output);
        }

        [Fact]
        public void LostLicenceFailsTheScanAfterTheGracePeriod()
        {
            // A lost licence fails the scan only once the grace period has passed.
            var (exitCode, output) = HostRunner.Run("licence-monitor", "100");
            Assert.Equal(0, exitCode);
            Assert.Contains("licence valid: False", output);
            Assert.Contains("status: FailedLicenseProblem", output);
        }

        [Fact]
        public void MonitorsReportAverageAndPeak()
        {
            string[] lines = HostRunner.Run("monitor", "300").Output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The keys must appear in exactly this order and with this spelling.
            Assert.Equal(new[] { "AverageCpuUsage", "HighestCpuUsagePeak", "AverageRamUsage", "HighestRamUsageUsagePeak" },
                lines.Select(l => l.Split(':')[0]));
        }

        [Fact]
        public void ThreadsStayBetweenOneAndTheLogicalProcessors()
        {
            // A request above the processor count is cut down to it.
            Assert.Equal(Environment.ProcessorCount.ToString(), HostRunner.Run("threads", "1000").Output.Trim());
            // Zero does not become one; it also gives the processor count.
            Assert.Equal(Environment.ProcessorCount.ToString(), HostRunner.Run("threads", "0").Output.Trim());
        }

        [Fact]
        public void StackOfAnotherThreadOrTheRuntimesRefusal()
        {
            var (exitCode, output) = HostRunner.Run("stack", "500");
            // On Mono, reading another thread's stack throws NotImplementedException and gives
            // exit 1.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Assert.Equal(1, exitCode);
                Assert.Contains("NotImplementedException", output);
            }
            else
            {
                Assert.Contains("WaitingThread", output);
            }
        }
    }
}
