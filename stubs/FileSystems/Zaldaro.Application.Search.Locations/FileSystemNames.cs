// Stand-in for Zaldaro.Application.Search.Locations.FileSystemNames, from an assembly that cannot be had here.
// The names file systems are known by, and which of them a quick (file-system level) search can read.
using System;
using System.Collections.Generic;

namespace Zaldaro.Application.Search.Locations
{
    public static class FileSystemNames
    {
        public const string Ntfs = "NTFS";
        public const string Fat = "FAT";
        public const string ExFat = "exFAT";
        public const string Zip = "ZIP";
        public const string Native = "Native";

        private static readonly HashSet<string> QuickSearchable = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Ntfs, Fat, "FAT12", "FAT16", "FAT32", "Microsoft FAT", "Microsoft NTFS", Zip, Native,
        };

        /// <summary>True for the file systems the stand-ins can enumerate: NTFS, FAT, zip and folders of this machine.</summary>
        public static bool CanFilesystemBeQuickSearched(string fileSystemName)
        {
            return !string.IsNullOrEmpty(fileSystemName) && QuickSearchable.Contains(fileSystemName.Trim());
        }
    }
}
