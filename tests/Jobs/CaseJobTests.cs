using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Jobs
{
    public class CaseJobTests
    {
        [Fact]
        public void QueuedJobsRunOncePerCaseAndAreRecordedInTheCase()
        {
            using (var temp = new TempFolder())
            {
                // Two cases are given, and the job queue is started twice.
                var (exitCode, output) = HostRunner.Run("jobs-queue", temp.Combine("a"), temp.Combine("b"));
                Assert.Equal(0, exitCode);
                Assert.Contains("start 1: " + temp.Combine("a") + " Completed, " + temp.Combine("b") + " Completed", output);
                // The second start finds nothing queued: each case keeps one job, not one per start.
                Assert.Equal(2, Regex.Matches(output, "1 job\\(s\\) recorded in the case").Count);
                // The index file lies in the Index folder of the case.
                Assert.True(File.Exists(Path.Combine(temp.Combine("b"), "Index", "FullIndex.db")));
            }
        }

        [Fact]
        public void FullTextSearchIndexingBuildsTheIndexUnderTheCaseScan()
        {
            using (var temp = new TempFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-job", temp.Path, "full-text");
                Assert.Equal(0, exitCode);
                // The scan id is read from the output so the job can be checked to run under that
                // same scan.
                var scanId = Regex.Match(output, "scan ([0-9a-f-]{36}), evidence").Groups[1].Value;
                Assert.Matches("job [0-9a-f-]{36} scan " + scanId + ": Completed, IndexPath=.*FullTextSearch.db, Entries=[1-9]", output);
            }
        }

        [Fact]
        public void FullIndexingBuildsTheIndexOfTheCase()
        {
            using (var temp = new TempFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-job", temp.Path, "full-index");
                Assert.Equal(0, exitCode);
                Assert.Matches("job [0-9a-f-]{36} scan [0-9a-f-]{36}: Completed, IndexPath=.*FullIndex.db, Entries=[1-9]", output);
            }
        }

        [Fact]
        public void SourceLocationUpdatePointsTheEvidenceAtTheNewPathOrFailsWhenItIsMissing()
        {
            using (var temp = new TempFolder())
            {
                // A source path that does not exist gives exit code 1 and logs the exception type.
                var missing = HostRunner.Run("case-job", temp.Combine("case"), "source-location", temp.Combine("missing"));
                Assert.Equal(1, missing.ExitCode);
                Assert.Contains("log ERROR: there was an error while trying to run the source location update job (FileNotFoundException", missing.Output);

                var (exitCode, output) = HostRunner.Run("case-job", temp.Combine("case"), "source-location", temp.Path);
                Assert.Equal(0, exitCode);
                // The newline after the path makes sure the evidence points at exactly this path.
                Assert.Contains("evidence at " + temp.Path + "\n", output.Replace("\r", ""));
                Assert.Contains("Completed, SourcesUpdated=1", output);
            }
        }
    }
}
