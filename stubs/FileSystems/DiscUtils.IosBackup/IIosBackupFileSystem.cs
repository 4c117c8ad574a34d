// Stand-in for DiscUtils.IosBackup.IIosBackupFileSystem, from an assembly that cannot be had here.
namespace DiscUtils.IosBackup
{
    public interface IIosBackupFileSystem : IFileSystem
    {
        /// <summary>The backup folder the file system was read from.</summary>
        IDirectory OriginalBackupContainer { get; }

        /// <summary>The keybag of an encrypted backup; null for a backup that is not encrypted.</summary>
        byte[] KeybagForFileSystem { get; }
    }
}
