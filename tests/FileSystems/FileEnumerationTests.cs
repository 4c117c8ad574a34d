using System.IO;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    public class FileEnumerationTests
    {
        [Fact]
        public void FilesComeBreadthFirstWithoutExcludedPathsOrReparsePoints()
        {
            using (var folder = new TestFolder())
            {
                folder.File("sub/deep/c.txt", "c");
                folder.File("sub/b.txt", "b");
                folder.File("a.txt", "a");
                folder.File("skip/s.txt", "s");
                // Without --follow, the link is listed as a folder but not walked, so b.txt
                // appears only once.
                folder.SymbolicLink("link", "sub");

                var (exitCode, output) = HostRunner.Run("enumerate", folder.Path, "--exclude", "skip");

                Assert.Equal(0, exitCode);
                // Breadth first puts the root file before anything in sub, and the excluded skip
                // folder is absent.
                Assert.Equal(new[] { "a.txt", "sub\\b.txt", "sub\\deep\\c.txt" }, TestFolder.Section(output, "files:"));
                // Folders are printed in brackets, and the root is "[]".
                Assert.Equal(new[] { "[]", "[link]", "[sub]", "[sub\\deep]" }, TestFolder.Section(output, "folders:"));
                // Without a features file, the file log is off.
                Assert.Contains("file log: off", output);
            }
        }

        [Fact]
        public void FollowedLinksWalkATargetNotYetWalkedAndEndOnALoop()
        {
            using (var folder = new TestFolder())
            {
                folder.File("a/f.txt", "f");
                folder.File("c/deep/d.txt", "d");
                Directory.CreateDirectory(folder.Combine("b"));
                folder.SymbolicLink("b/linkA", "../a");
                // a and b link to each other, so following links has to stop on this loop.
                folder.SymbolicLink("a/linkB", "../b");
                // l points into c, which the walk reaches on its own as well.
                folder.SymbolicLink("l", "c/deep");

                var (exitCode, output) = HostRunner.Run("enumerate", folder.Path, "--follow");

                Assert.Equal(0, exitCode);
                Assert.DoesNotContain("Unable to get target", output);
                Assert.Equal(new[] { "[]", "[a]", "[b]", "[c]", "[l]", "[\\c\\deep]", "[a\\linkB]", "[b\\linkA]" }, TestFolder.Section(output, "folders:"));
                // d.txt is listed once, although it is reachable through c and through l.
                Assert.Equal(new[] { "a\\f.txt", "c\\deep\\d.txt" }, TestFolder.Section(output, "files:"));
            }
        }

        [Fact]
        public void EnumeratedFilesAreLoggedWhenTheFeatureIsOn()
        {
            using (var folder = new TestFolder())
            {
                folder.File("in/a.txt", "a");
                folder.File("in/sub/b.txt", "b");
                // This key switches on the feature under test.
                string features = folder.File("features.conf", "8F6B3012-1F4D-4DBE-BF37-238783584FEC = on");
                string root = folder.Combine("in");

                var (exitCode, output) = HostRunner.Run("enumerate", root, "--features", features);

                Assert.Equal(0, exitCode);
                // The log goes to the current directory, not to the scanned root.
                string[] logged = TestFolder.Section(output, "file log: " + Path.Combine(Directory.GetCurrentDirectory(), "enumerated_files.log"));
                Assert.Equal(2, logged.Length);
                // Each entry gives the root in brackets and the path relative to it.
                Assert.Contains($"[{root}] Enumerated: sub\\b.txt", logged);
            }
        }
    }
}
