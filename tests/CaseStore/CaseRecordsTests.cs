using Xunit;

namespace Zaldaro.Engine.Common.Tests.CaseStore
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, so these host runs do
    /// not overlap.
    /// </summary>
    [Collection("case store")]
    public class CaseRecordsTests
    {
        [Fact]
        public void ScanAttributesKeepTheSearchingModeUnderTheNameItIsReadBy()
        {
            using (var folder = new CaseFolder())
            {
                // The host runs as a separate process, so only its exit code and printed lines can
                // be checked.
                var (exitCode, output) = HostRunner.Run("case-scan-attributes", folder.Case, folder.Evidence, "CarveOnly");
                Assert.Equal(0, exitCode);
                // The mode passed on the command line must come back unchanged when the case is
                // read again.
                Assert.Contains("searching mode read back: CarveOnly", output);
                Assert.Contains("scan attribute: Instruction_KeywordCount | 2", output);
                Assert.Contains("scan attribute: Processing_SearchTime | 90.5", output);
                // A list attribute is printed as a bracketed, quoted list.
                Assert.Contains("scan attribute: Processing_Notes | [\"a note\"]", output);
                // Zero durations are not written.
                Assert.DoesNotContain("Processing_DecryptionTime", output);
            }
        }

        [Fact]
        public void ProblemTagsTheSourceAndFailedLocationIsRecorded()
        {
            using (var folder = new CaseFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-problem", folder.Case, folder.Evidence);
                Assert.Equal(0, exitCode);
                // The source's error is stored under the file name and tagged with the exception
                // tag name.
                Assert.Contains("source exception: b.pdf | An unexpected error occurred. | Exception_Tag_Name", output);
                // The failed location keeps its name, and its empty brackets show an empty list.
                Assert.Contains("scan problem: missing | An unexpected error occurred. | []", output);
            }
        }

        [Fact]
        public void DerivedDefinitionsAreAppendedAndReadBack()
        {
            using (var folder = new CaseFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-derived", folder.Case, folder.Evidence);
                Assert.Equal(0, exitCode);
                // Each derived definition, at depth 1 and at depth 2, must keep the parent's
                // location and report the same id.
                Assert.Contains("derived definition: depth 1 location ev same id True", output);
                Assert.Contains("derived definition: depth 2 location ev same id True", output);
            }
        }

        [Fact]
        public void ReloadFindsRootFoldersAndFilesUnderTheKeysTheyWereWrittenWith()
        {
            using (var folder = new CaseFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-reload", folder.Case, folder.Evidence);
                Assert.Equal(0, exitCode);
                Assert.Contains("written evidence: EV-1 | 3", output);
                Assert.Contains("reloaded root: ev evidence EV-1", output);
                // Keys use backslashes and begin at the evidence root name; the reload must find
                // the folder under the key it was written with.
                Assert.Contains(@"written: ChildFolder docs as ev\docs", output);
                Assert.Contains(@"reloaded: ChildFolder docs as ev\docs", output);
                Assert.Contains(@"reloaded: File a.txt as ev\docs\a.txt", output);
                Assert.Contains("evidence: EV-1 | 1", output);
            }
        }

        [Fact]
        public void NoCaseWritingLeavesTheCaseWithoutSources()
        {
            using (var folder = new CaseFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-null", folder.Case, folder.Evidence);
                Assert.Equal(0, exitCode);
                // With the null writer the root is still named, but nothing is stored.
                Assert.Contains("writer: NullCaseWriter, root ev", output);
                Assert.DoesNotContain("source:", output);
                Assert.DoesNotContain("evidence:", output);
            }
        }
    }
}
