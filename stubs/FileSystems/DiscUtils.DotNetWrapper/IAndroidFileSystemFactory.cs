// Stand-in for DiscUtils.DotNetWrapper.IAndroidFileSystemFactory, from an assembly that cannot be had here.
namespace DiscUtils.DotNetWrapper
{
    public interface IAndroidFileSystemFactory
    {
        /// <summary>A file system over the files of an Android backup (.ab); null when it cannot be read with the password.</summary>
        /// <param name="backupPath">The backup's path in the file system.</param>
        /// <param name="fileSystem">The file system holding the backup.</param>
        /// <param name="password">The backup's password (ignored for a backup that is not encrypted).</param>
        /// <param name="keepExtractedFiles">True to leave the extracted files in the temporary folder.</param>
        /// <param name="tempPath">A folder to extract to.</param>
        IFileSystem TryExtractAndroidBackup(string backupPath, IFileSystem fileSystem, string password, bool keepExtractedFiles, string tempPath);
    }
}
