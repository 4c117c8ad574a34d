extern alias LtrDiscUtils;

using System.IO;
using System.Text;
using Ltr = LtrDiscUtils::DiscUtils;

namespace Zaldaro.Engine.Common.Tests.Definitions
{
    /// <summary>
    /// Makes a raw disk image: an MBR with a FAT partition holding a folder, a file and a zip archive, an empty NTFS partition, a
    /// partition with no file system, and unpartitioned space after them.
    /// </summary>
    internal static class DiskImageBuilder
    {
        public static string Build(string folder)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "disk.img");
            // The disk is made with Ownership.None, so this using, not the disk, closes the file.
            // 40 MiB is 81920 sectors of 512 bytes.
            using (var stream = File.Create(path))
            using (var disk = Ltr.Raw.Disk.Initialize(stream, Ltr.Streams.Ownership.None, 40 * 1024 * 1024))
            {
                var table = Ltr.Partitions.BiosPartitionTable.Initialize(disk);
                // Sectors 2048 to 34815 give 16 MiB. Each partition starts one sector after the
                // previous one ends.
                table.CreatePrimaryBySector(2048, 2048 + 16 * 2048 - 1, Ltr.Partitions.BiosPartitionTypes.Fat16, true);
                table.CreatePrimaryBySector(2048 + 16 * 2048, 2048 + 28 * 2048 - 1, Ltr.Partitions.BiosPartitionTypes.Ntfs, false);
                // This partition is never formatted, so it stays without a file system. Sectors
                // 67584 to 81919 remain unpartitioned.
                table.CreatePrimaryBySector(2048 + 28 * 2048, 2048 + 32 * 2048 - 1, Ltr.Partitions.BiosPartitionTypes.LinuxNative, false);
                // Volume index 1 is the NTFS partition. It is formatted and disposed at once, so
                // it stays empty.
                Ltr.Ntfs.NtfsFileSystem.Format(new Ltr.VolumeManager(disk).GetLogicalVolumes()[1], "DATA").Dispose();
                using (var fat = Ltr.Fat.FatFileSystem.FormatPartition(disk, 0, "EVIDENCE"))
                {
                    fat.CreateDirectory(@"Users\alice");
                    using (var file = fat.OpenFile(@"Users\alice\notes.txt", FileMode.Create))
                    {
                        var text = Encoding.ASCII.GetBytes("write to alice@example.com\r\n");
                        file.Write(text, 0, text.Length);
                    }
                    using (var file = fat.OpenFile("archive.zip", FileMode.Create))
                    using (var archive = new Ionic.Zip.ZipFile())
                    {
                        archive.AddEntry("inner.txt", "bob@example.com");
                        // The archive is written through the FAT file stream, which must still be
                        // open here.
                        archive.Save(file);
                    }
                }
            }
            return path;
        }
    }
}
