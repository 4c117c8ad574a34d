// Stand-in for DiscUtils.IosBackup.IosBackupManifestEntry, from an assembly that cannot be had here.
// A row of an iTunes backup's Manifest.db Files table.
namespace DiscUtils.IosBackup
{
    public sealed class IosBackupManifestEntry
    {
        public IosBackupManifestEntry(string fileId, string domain, string relativePath, bool isDirectory)
        {
            FileId = fileId;
            Domain = domain;
            RelativePath = relativePath;
            IsDirectory = isDirectory;
        }

        public string FileId { get; }

        public string Domain { get; }

        public string RelativePath { get; }

        public bool IsDirectory { get; }
    }
}
