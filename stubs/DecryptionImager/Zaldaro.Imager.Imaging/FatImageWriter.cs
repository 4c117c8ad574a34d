// Stand-in for Zaldaro.Imager.Imaging.FatImageWriter, from an assembly that cannot be had here.
// Writes files of this machine into a raw disk image: an MBR with one FAT partition (LTRData.DiscUtils).
extern alias LtrDiscUtils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LtrDisk = LtrDiscUtils::DiscUtils.Raw.Disk;
using LtrFatFileSystem = LtrDiscUtils::DiscUtils.Fat.FatFileSystem;
using LtrOwnership = LtrDiscUtils::DiscUtils.Streams.Ownership;
using LtrBiosPartitionTable = LtrDiscUtils::DiscUtils.Partitions.BiosPartitionTable;
using LtrWellKnownPartitionType = LtrDiscUtils::DiscUtils.Partitions.WellKnownPartitionType;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// Builds a raw disk image holding given files and folders in a FAT file system.
    /// </summary>
    internal static class FatImageWriter
    {
        private const long MinimumCapacity = 16L * 1024 * 1024;
        private const long PerEntryAllowance = 64L * 1024;

        /// <summary>
        /// One file or folder to copy: its path on this machine and its path in the image
        /// (relative, '\' or '/' separated).
        /// </summary>
        internal sealed class Entry
        {
            public Entry(string sourcePath, string imagePath)
            {
                SourcePath = sourcePath;
                ImagePath = imagePath.Replace('/', '\\').Trim('\\');
            }

            public string SourcePath { get; }

            public string ImagePath { get; }
        }

        /// <summary>
        /// The entries for a folder's content (not the folder itself), recursively.
        /// </summary>
        public static IEnumerable<Entry> FolderContent(string folder, string imagePrefix)
        {
            foreach (var directory in Directory.GetDirectories(folder))
            {
                var name = CombineImagePath(imagePrefix, Path.GetFileName(directory));
                yield return new Entry(directory, name);
                foreach (var entry in FolderContent(directory, name))
                    yield return entry;
            }
            foreach (var file in Directory.GetFiles(folder))
                yield return new Entry(file, CombineImagePath(imagePrefix, Path.GetFileName(file)));
        }

        public static string CombineImagePath(string prefix, string name)
        {
            return string.IsNullOrEmpty(prefix) ? name : prefix + "\\" + name;
        }

        /// <summary>
        /// Writes the image file; entries are created in order, parents before children.
        /// </summary>
        public static void Write(string imagePath, IReadOnlyCollection<Entry> entries, string volumeLabel, CancellationToken cancellationToken)
        {
            long dataSize = entries.Where(e => File.Exists(e.SourcePath)).Sum(e => new FileInfo(e.SourcePath).Length);
            long capacity = Math.Max(MinimumCapacity, dataSize + dataSize / 4 + entries.Count * PerEntryAllowance + MinimumCapacity);
            capacity = (capacity + 1024 * 1024 - 1) / (1024 * 1024) * (1024 * 1024);

            using (var imageStream = new FileStream(imagePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (var disk = LtrDisk.Initialize(imageStream, LtrOwnership.None, capacity))
            {
                LtrBiosPartitionTable.Initialize(disk, LtrWellKnownPartitionType.WindowsFat);
                using (var fileSystem = LtrFatFileSystem.FormatPartition(disk, 0, Label(volumeLabel)))
                {
                    foreach (var entry in entries)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        if (Directory.Exists(entry.SourcePath))
                        {
                            fileSystem.CreateDirectory(entry.ImagePath);
                            continue;
                        }

                        var parent = Path.GetDirectoryName(entry.ImagePath.Replace('\\', Path.DirectorySeparatorChar));
                        if (!string.IsNullOrEmpty(parent))
                            fileSystem.CreateDirectory(parent.Replace(Path.DirectorySeparatorChar, '\\'));

                        using (var source = new FileStream(entry.SourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (var target = fileSystem.OpenFile(entry.ImagePath, FileMode.Create, FileAccess.Write))
                        {
                            Copy(source, target, cancellationToken);
                        }
                    }
                }
            }
        }

        private static void Copy(Stream source, Stream target, CancellationToken cancellationToken)
        {
            var buffer = new byte[1024 * 1024];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                cancellationToken.ThrowIfCancellationRequested();
                target.Write(buffer, 0, read);
            }
        }

        private static string Label(string name)
        {
            var label = new string((name ?? "IMAGE").ToUpperInvariant().Where(char.IsLetterOrDigit).Take(11).ToArray());
            return label.Length == 0 ? "IMAGE" : label;
        }
    }
}
