extern alias LtrDiscUtils;

using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using LtrDiscUtils::DiscUtils.Fat;
using LtrDiscUtils::DiscUtils.Partitions;
using LtrDiscUtils::DiscUtils.Streams;

namespace Zaldaro.Engine.Common.Tests.FileSystems
{
    /// <summary>A temporary folder for one test's input, deleted afterwards; it can hold links and disk images.</summary>
    internal sealed class TestFolder : IDisposable
    {
        private readonly TempFolder _folder = new TempFolder();

        public string Path => _folder.Path;

        public string File(string relativePath, string text) => _folder.File(relativePath, text);

        public string Combine(string relativePath) => _folder.Combine(relativePath);

        /// <summary>A symbolic link to a target relative to the link's folder (as ln -s makes it).</summary>
        public void SymbolicLink(string relativePath, string target)
        {
            Assert(symlink(target, Combine(relativePath)) == 0, "symlink failed");
        }

        /// <summary>A 16 MB raw disk with an MBR and two FAT partitions; the first holds HELLO.TXT and a folder DOCS.</summary>
        public string DiskImage(string relativePath)
        {
            string full = Combine(relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            using (var file = System.IO.File.Create(full))
            {
                var disk = LtrDiscUtils::DiscUtils.Raw.Disk.Initialize(file, Ownership.None, 16L * 1024 * 1024);
                var table = BiosPartitionTable.Initialize(disk);
                table.CreatePrimaryBySector(2048, 14335, BiosPartitionTypes.Fat16, true);
                table.CreatePrimaryBySector(14336, 32000, BiosPartitionTypes.Fat16, false);
                using (var fat = FatFileSystem.FormatPartition(disk, 0, "FIRST"))
                {
                    using (var stream = fat.OpenFile("HELLO.TXT", FileMode.Create))
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes("hello");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    fat.CreateDirectory("DOCS");
                }
                FatFileSystem.FormatPartition(disk, 1, "SECOND").Dispose();
            }
            return full;
        }

        /// <summary>The lines of a command's output after the line that starts with the heading, up to the next line not indented.</summary>
        public static string[] Section(string output, string heading)
        {
            return output.Replace("\r", string.Empty).Split('\n')
                .SkipWhile(l => !l.StartsWith(heading, StringComparison.Ordinal)).Skip(1)
                .TakeWhile(l => l.StartsWith("  ", StringComparison.Ordinal)).Select(l => l.Trim()).ToArray();
        }

        public void Dispose() => _folder.Dispose();

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);
    }
}
