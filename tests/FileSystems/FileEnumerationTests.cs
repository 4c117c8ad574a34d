using System.IO;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    public class FileEnumerationTests
    {
        [Fact]
        public void B1_FilesComeBreadthFirstWithoutExcludedPathsOrReparsePoints()
        {
            using (var folder = new TestFolder())
            {
                folder.File("sub/deep/c.txt", "c");
                folder.File("sub/b.txt", "b");
                folder.File("a.txt", "a");
                folder.File("skip/s.txt", "s");
                folder.SymbolicLink("link", "sub");

                var (exitCode, output) = HostRunner.Run("enumerate", folder.Path, "--exclude", "skip");

                Assert.Equal(0, exitCode);
                Assert.Equal(new[] { "a.txt", "sub\\b.txt", "sub\\deep\\c.txt" }, TestFolder.Section(output, "files:"));
                Assert.Equal(new[] { "[]", "[link]", "[sub]", "[sub\\deep]" }, TestFolder.Section(output, "folders:"));
                Assert.Contains("file log: off", output);
            }
        }

        [Fact]
        public void B2_EnumeratedFilesAreLoggedWhenTheFeatureIsOn()
        {
            using (var folder = new TestFolder())
            {
                folder.File("in/a.txt", "a");
                folder.File("in/sub/b.txt", "b");
                string features = folder.File("features.conf", "8F6B3012-1F4D-4DBE-BF37-238783584FEC = on");
                string root = folder.Combine("in");

                var (exitCode, output) = HostRunner.Run("enumerate", root, "--features", features);

                Assert.Equal(0, exitCode);
                string[] logged = TestFolder.Section(output, "file log: " + Path.Combine(Directory.GetCurrentDirectory(), "enumerated_files.log"));
                Assert.Equal(2, logged.Length);
                Assert.Contains($"[{root}] Enumerated: sub\\b.txt", logged);
            }
        }
    }
}
