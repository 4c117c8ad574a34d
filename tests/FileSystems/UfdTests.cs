using System.IO;
using System.IO.Compression;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    public class UfdTests
    {
        [Fact]
        public void UfdxHandsItsUfdToThePhysicalLoader()
        {
            using (var folder = new TestFolder())
            {
                // The dump named in the ufd has to exist next to it.
                folder.DiskImage("disk.bin");
                folder.File("phone.ufd", "[General]\nVendor=Test\n[Dumps]\nImage=disk.bin\n");
                // The ufdx refers to the ufd by a path relative to its own folder.
                string ufdx = folder.File("all.ufdx", "<ufdx><ufd path=\"phone.ufd\"/></ufdx>");

                var (exitCode, output) = HostRunner.Run("ufd", ufdx, "Android");

                Assert.Equal(0, exitCode);
                Assert.Contains("loader: UfdxSearchLocationLoader", output);
                // The location gives the image's full path and its relative name, and no file
                // system at this stage.
                Assert.Equal(new[] { $"evidence disk.bin | image {folder.Combine("disk.bin")} | relative disk.bin | File | file system none" },
                    TestFolder.Section(output, "locations:"));
            }
        }

        [Fact]
        public void MissingDumpsAreReportedWithTheUfdPath()
        {
            using (var folder = new TestFolder())
            {
                // None of the listed segments exists. The error names the ufd, not a segment.
                string ufd = folder.File("multi.ufd", "[Dumps]\nImage00=gone0.bin\nImage01=gone1.bin\n");

                var (exitCode, output) = HostRunner.Run("ufd", ufd, "Android");

                Assert.Equal(1, exitCode);
                Assert.Contains("error: MissingSegmentException: No image segments were found for " + ufd, output);
            }
        }

        [Fact]
        public void LogicalUfdOpensItsZipAsTheFileSystem()
        {
            using (var folder = new TestFolder())
            {
                string zip = folder.Combine("dump.zip");
                using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                {
                    using (var writer = new StreamWriter(archive.CreateEntry("private/var/note.txt").Open()))
                    {
                        writer.Write("note");
                    }
                }
                // A FileDump entry makes this a logical dump, read from the zip.
                string ufd = folder.File("logical.ufd", "[Dumps]\nFileDump=dump.zip\n");

                var (exitCode, output) = HostRunner.Run("ufd", ufd, "Ios");

                Assert.Equal(0, exitCode);
                Assert.Contains("loader: IosLogicalUfdSearchLocationLoader", output);
                Assert.Contains($"evidence dump.zip | image {zip} | relative dump.zip |", output);
                // For a logical dump, the file system is named after the zip.
                Assert.EndsWith("| file system dump.zip", TestFolder.Section(output, "locations:")[0]);
            }
        }
    }
}
