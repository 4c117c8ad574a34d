// Stand-in for Zaldaro.Jobs.PreProcessingKeystore.KeystoreJobArgs, from an assembly that cannot be had here.
// The keystore job's input: its temp files, the keystore path, and the image file system holding it (null: local disk).
using DiscUtils;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Jobs.PreProcessingKeystore
{
    public class KeystoreJobArgs
    {
        public KeystoreJobArgs(TempFileManager tempFileManager, string keystorePath, IFileSystem fileSystem)
        {
            TempFileManager = tempFileManager;
            KeystorePath = keystorePath;
            FileSystem = fileSystem;
        }

        public TempFileManager TempFileManager { get; }

        public string KeystorePath { get; }

        public IFileSystem FileSystem { get; }
    }
}
