// Stand-in for DiscUtils.IosBackup.IIosBackupChecker, from an assembly that cannot be had here.
namespace DiscUtils.IosBackup
{
    public interface IIosBackupChecker
    {
        /// <summary>True when the directory holds an iTunes backup (a Manifest.db or Manifest.plist).</summary>
        bool IsIosBackup(IFileSystem fileSystem, string backupPath);

        /// <summary>True when the directory holds an iTunes backup whose Manifest.plist says it is encrypted.</summary>
        bool IsIosBackupAndEncrypted(IFileSystem fileSystem, string backupPath);
    }
}
