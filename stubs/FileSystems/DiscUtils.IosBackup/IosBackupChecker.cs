// Stand-in for DiscUtils.IosBackup.IosBackupChecker, from an assembly that cannot be had here.
// Recognises iTunes backups by their manifest files; encryption is read from Manifest.plist (XML or binary).
using System;
using System.IO;
using System.Text;

namespace DiscUtils.IosBackup
{
    public class IosBackupChecker : IIosBackupChecker
    {
        public bool IsIosBackup(IFileSystem fileSystem, string backupPath)
        {
            var directory = fileSystem?.GetDirectory(backupPath ?? string.Empty);
            return directory != null && (directory.GetChildFile("Manifest.db") != null || directory.GetChildFile("Manifest.plist") != null);
        }

        public bool IsIosBackupAndEncrypted(IFileSystem fileSystem, string backupPath)
        {
            if (!IsIosBackup(fileSystem, backupPath))
            {
                return false;
            }

            var manifest = fileSystem.GetDirectory(backupPath ?? string.Empty).GetChildFile("Manifest.plist");
            if (manifest == null)
            {
                return false;
            }

            byte[] bytes;
            using (var stream = manifest.Content.GetStream())
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                bytes = ms.ToArray();
            }

            return ManifestSaysEncrypted(bytes);
        }

        /// <summary>Reads the IsEncrypted key of a Manifest.plist: "&lt;key&gt;IsEncrypted&lt;/key&gt;&lt;true/&gt;" in XML, or in a binary plist the key string followed by the true marker (0x09) among the values.</summary>
        internal static bool ManifestSaysEncrypted(byte[] bytes)
        {
            var text = Encoding.UTF8.GetString(bytes);
            if (text.StartsWith("bplist", StringComparison.Ordinal))
            {
                return BinaryPlist.ReadBoolean(bytes, "IsEncrypted") ?? false;
            }

            var key = text.IndexOf("<key>IsEncrypted</key>", StringComparison.Ordinal);
            if (key < 0)
            {
                return false;
            }

            var rest = text.Substring(key + "<key>IsEncrypted</key>".Length).TrimStart();
            return rest.StartsWith("<true/>", StringComparison.Ordinal);
        }
    }
}
