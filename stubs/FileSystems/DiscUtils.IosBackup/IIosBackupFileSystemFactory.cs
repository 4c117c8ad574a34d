// Stand-in for DiscUtils.IosBackup.IIosBackupFileSystemFactory, from an assembly that cannot be had here.
namespace DiscUtils.IosBackup
{
    public interface IIosBackupFileSystemFactory
    {
        /// <summary>The files of an iTunes backup folder under their device paths (domain\relative path).</summary>
        /// <param name="backupDirectory">The backup folder.</param>
        /// <param name="workingDirectory">A folder for the copy of the backup's manifest database.</param>
        IIosBackupFileSystem LoadFileSystem(IDirectory backupDirectory, string workingDirectory);
    }
}
