using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.CaseStore
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, so these runs of the
    /// host do not overlap on the case store.
    /// </summary>
    [Collection("case store")]
    public class CaseCreateTests
    {
        [Fact]
        public void CaseHoldsRootEntriesHashesMimeAttributesAndEvidence()
        {
            using (var folder = new CaseFolder())
            {
                var (exitCode, output) = HostRunner.Run("case-create", folder.Case, folder.Evidence, "type=Fraud");
                Assert.Equal(0, exitCode);
                Assert.Contains("case: case | CASE-1 |  | Fraud", output);
                Assert.Contains("note: case notes of CASE-1", output);
                Assert.Contains("case attribute: AttachmentManager | db", output);
                Assert.Contains("scan: case notes of CASE-1 | ExitCodeSucceeded", output);
                Assert.Contains("evidence: EV-1 | ev | 3", output);
                Assert.Contains("source: Unknown | ev | ev |  | ", output);
                Assert.Contains("special source: ev", output);
                Assert.Contains("root attribute: ChildCount | 2", output);
                Assert.Contains("root attribute: FileAttribute | Directory", output);
                // The missing parents of a file are created as child folders.
                Assert.Contains(@"source: ChildFolder | inner | ev\docs\inner |  | docs", output);
                Assert.Contains(@"source: File | a.txt | ev\docs\a.txt | b556abf21b9dee528b02562d315222a4 | docs", output);
                Assert.Contains(@"source: FileSlackSpace | FileSlackSpace | ev\b.pdf\FileSlackSpace |  | b.pdf", output);
                Assert.Contains("source: UninitializedFileAreaSpace | ", output);
                Assert.Contains("attribute: ev | ScanPlatformType | 2", output);
                Assert.Contains("attribute: b.pdf | MimeType | application/pdf", output);
                Assert.Contains("attribute: a.txt | IsUserAccessible | 0", output);
            }
        }

        [Fact]
        public void LegacyWriterCreatesParentsAsDirectoriesAndTheScanIsCancelled()
        {
            using (var folder = new CaseFolder())
            {
                // Compared with the default run, the legacy writer files missing parents as
                // Directory sources, not ChildFolder ones. The cancel option leaves the scan
                // Canceled while the host still exits with 0.
                var (exitCode, output) = HostRunner.Run("case-create", folder.Case, folder.Evidence, "legacy", "cancel");
                Assert.Equal(0, exitCode);
                Assert.Contains("scan: case notes of CASE-1 | Canceled", output);
                Assert.Contains(@"source: Directory | docs | ev\docs |  | ev", output);
                Assert.Contains(@"source: File | c.txt | ev\docs\inner\c.txt | 0c96fb71bddc1ced569da8dafcac92cb | inner", output);
            }
        }

        [Fact]
        public void SecondScanReusesTheCaseByName()
        {
            using (var folder = new CaseFolder())
            {
                // The first run only creates the case, so its exit code and output are not
                // checked.
                HostRunner.Run("case-create", folder.Case, folder.Evidence);
                var (exitCode, output) = HostRunner.Run("case-create", folder.Case, folder.Evidence);
                Assert.Equal(0, exitCode);
                // With Multiline, ^ matches at the start of each line, so this counts whole "case:
                // " lines. The second run reuses the case, giving one case line and two scan
                // lines.
                Assert.Single(Regex.Matches(output, "^case: ", RegexOptions.Multiline));
                Assert.Equal(2, Regex.Matches(output, "^scan: ", RegexOptions.Multiline).Count);
            }
        }

        [Fact]
        public void NetworkFileLocationBecomesAFileSystemRootWhenItIsAContainer()
        {
            using (var folder = new CaseFolder())
            {
                // Real bytes are written, not just a file name. Only x.zip is expected to become a
                // FileSystem root and its own evidence (EV-2), while b.pdf stays a File root.
                File.WriteAllBytes(Path.Combine(folder.Evidence, "x.zip"), new byte[] { 0x50, 0x4B, 0x03, 0x04, 0, 0 });
                var (exitCode, output) = HostRunner.Run("case-create", folder.Case, folder.Evidence, "network=x.zip", "network=b.pdf");
                Assert.Equal(0, exitCode);
                Assert.Contains("network root: FileSystem x.zip", output);
                Assert.Contains("network root: File b.pdf", output);
                Assert.Contains("evidence: EV-2 | x.zip | 3", output);
            }
        }
    }
}
