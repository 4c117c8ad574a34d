// Stand-in for DiscUtils.Zip.ZipArchiveReaderEntry, from an assembly that cannot be had here.
// One entry of a zip archive's central directory.
using System;

namespace DiscUtils.Zip
{
    public sealed class ZipArchiveReaderEntry
    {
        public ZipArchiveReaderEntry(string fullName, int method, long length, long compressedLength, long localHeaderOffset,
            DateTime lastWriteTime, bool isEncrypted)
        {
            FullName = fullName;
            Method = method;
            Length = length;
            CompressedLength = compressedLength;
            LocalHeaderOffset = localHeaderOffset;
            LastWriteTime = lastWriteTime;
            IsEncrypted = isEncrypted;
        }

        /// <summary>The name as stored, '/' separated; a name ending in '/' is a directory.</summary>
        public string FullName { get; }

        public int Method { get; }

        public long Length { get; }

        public long CompressedLength { get; }

        public long LocalHeaderOffset { get; }

        public DateTime LastWriteTime { get; }

        public bool IsEncrypted { get; }

        public bool IsDirectory => FullName.EndsWith("/", StringComparison.Ordinal) || FullName.EndsWith("\\", StringComparison.Ordinal);
    }
}
