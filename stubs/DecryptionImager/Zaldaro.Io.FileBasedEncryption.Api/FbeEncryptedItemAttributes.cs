// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.FbeEncryptedItemAttributes, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    /// <summary>
    /// The attributes a file-based-encryption item carries: the file system holding the encrypted
    /// files, the folder to write decrypted files to, and the paths to decrypt.
    /// </summary>
    public static class FbeEncryptedItemAttributes
    {
        public static readonly EncryptedItemAttribute FbeFileSystem = new EncryptedItemAttribute(nameof(FbeFileSystem));
        public static readonly EncryptedItemAttribute EncryptedFolderPath = new EncryptedItemAttribute(nameof(EncryptedFolderPath));
        public static readonly EncryptedItemAttribute FbeTargetPaths = new EncryptedItemAttribute(nameof(FbeTargetPaths));
    }
}
