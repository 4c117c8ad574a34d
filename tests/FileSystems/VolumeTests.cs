using Xunit;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    public class VolumeTests
    {
        [Fact]
        public void PartitionsOfARawImageBecomeLocationsWithTheirFileSystems()
        {
            using (var folder = new TestFolder())
            {
                string image = folder.DiskImage("disk.bin");

                var (exitCode, output) = HostRunner.Run("volumes", image, "AndroidFileSystem");

                Assert.Equal(0, exitCode);
                Assert.Contains("disk: disk.bin (Physical), partitioned: True", output);
                // Both volumes carry a file system, and each becomes one location.
                Assert.Contains("volumes: 2, with a file system: 2", output);
                string[] locations = TestFolder.Section(output, "locations:");
                Assert.Equal(2, locations.Length);
                Assert.StartsWith("Partition 1 (Microsoft FAT", locations[0]);
                Assert.EndsWith("FIRST | Partition | root: DOCS\\, HELLO.TXT", locations[0]);
                Assert.StartsWith("Partition 2 (Microsoft FAT", locations[1]);
                // FAT is the Android fallback: the first FAT volume is chosen.
                Assert.Contains("AndroidFileSystem volume: Partition 1 (", output);
            }
        }

        [Fact]
        public void FatIsNoFallbackForApple()
        {
            using (var folder = new TestFolder())
            {
                var (_, output) = HostRunner.Run("volumes", folder.DiskImage("disk.bin"), "AppleFileSystem");

                // The image holds FAT volumes only, and Apple gets no volume from them.
                Assert.Contains("AppleFileSystem volume: none", output);
                // Choosing none must not be reported as a volume of another platform.
                Assert.DoesNotContain("another mobile platform", output);
            }
        }

        [Fact]
        public void AFileThatIsNoDiskGivesNoVolumes()
        {
            using (var folder = new TestFolder())
            {
                var (exitCode, output) = HostRunner.Run("volumes", folder.File("notes.txt", "not a disk"));

                // A file that is no disk image gives exit code 1 and no volumes.
                Assert.Equal(1, exitCode);
                Assert.StartsWith("not a disk image:", output);
            }
        }
    }
}
