using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Zaldaro.Engine.Common.Tests.Foundation
{
    public class FileJobTests
    {
        [Fact]
        public void GunzipsAFileAndLeavesOtherDataAsItIs()
        {
            using (var folder = new TempFolder())
            {
                string gz = folder.File("a.gz");
                // Disposing the GZipStream also closes the file, so the data is complete before
                // gunzip reads it.
                using (var stream = new GZipStream(File.Create(gz), CompressionMode.Compress))
                {
                    byte[] text = Encoding.ASCII.GetBytes("hello gzip world");
                    stream.Write(text, 0, text.Length);
                }
                HostRunner.Run("gunzip", gz, folder.File("a.out"));
                Assert.Equal("hello gzip world", File.ReadAllText(folder.File("a.out")));

                // Input that is not gzip is copied unchanged.
                HostRunner.Run("gunzip", folder.File("plain.txt", "plain"), folder.File("plain.out"));
                Assert.Equal("plain", File.ReadAllText(folder.File("plain.out")));
            }
        }

        [Fact]
        public void LogFilesAreListedZippedRenamedAndDeleted()
        {
            using (var folder = new TempFolder())
            {
                folder.File("log.txt", "1");
                folder.File("logging1.txt", "2");
                folder.File("other.txt", "3");
                // Only files whose names start with "log" count as log files.
                string listed = HostRunner.Run("logs", folder.Path, "list").Output;
                Assert.Contains("log file: log.txt", listed);
                Assert.DoesNotContain("log file: other.txt", listed);

                HostRunner.Run("logs", folder.Path, "zip");
                // Zipping takes the two log files, not other.txt.
                using (var zip = ZipFile.OpenRead(folder.File("logging.zip")))
                {
                    Assert.Equal(2, zip.Entries.Count);
                }
                // A second zip does not overwrite the first one; it goes to logging1.zip.
                HostRunner.Run("logs", folder.Path, "zip");
                Assert.True(File.Exists(folder.File("logging1.zip")));

                HostRunner.Run("logs", folder.Path, "rename");
                Assert.True(File.Exists(folder.File("log(1).txt")));

                // Delete removes the log files and leaves other.txt in place.
                string remaining = HostRunner.Run("logs", folder.Path, "delete").Output;
                Assert.DoesNotContain("log(1).txt", remaining);
                Assert.Contains("other.txt", remaining);
            }
        }

        [Fact]
        public void CleanupRemovesTheScansTemporaries()
        {
            using (var folder = new TempFolder())
            {
                folder.File("IEF_a.tmp", "x");
                folder.File("IEF_dir/inner.txt", "x");
                folder.File("sub/b.chk", "x");
                folder.File("keep.txt", "x");
                // Temporaries next to the program are removed as well, not only those in the given
                // folder.
                string besideProgram = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "magick-12ab");
                File.WriteAllText(besideProgram, "x");
                string output = HostRunner.Run("cleanup-temp", folder.Path).Output;
                Assert.False(File.Exists(besideProgram));
                // IEF_ files and folders and .chk files in subfolders go. The emptied sub folder
                // stays.
                Assert.Equal(new[] { "keep.txt", "sub" }, output.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
                Assert.False(File.Exists(folder.File("sub/b.chk")));
            }
        }

        [Fact]
        public void PluginFilesComeAsAbsolutePaths()
        {
            using (var folder = new TempFolder())
            {
                folder.File("a.dll", "");
                folder.File("sub/b.dll", "");
                folder.File("c.txt", "");
                string[] files = HostRunner.Run("plugins", folder.Path, "*.dll").Output.Trim().Split('\n');
                // The search is recursive, returns absolute paths and lists top-level files first.
                Assert.Equal(new[] { Path.Combine(folder.Path, "a.dll"), Path.Combine(folder.Path, "sub", "b.dll") }, files);
            }
        }
    }
}
