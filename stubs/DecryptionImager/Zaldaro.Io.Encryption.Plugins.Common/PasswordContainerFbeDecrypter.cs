// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerFbeDecrypter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Imager.Imaging;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;
using Zaldaro.Io.FileBasedEncryption.Api;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// The item is the recovery key file: each non-empty line of it is a password, tried before the
    /// context's. The files under the item's target paths (FbeTargetPaths, read from this machine's
    /// file system) are gathered: password containers decrypted, other files as they are. They go
    /// into a raw FAT disk image, &lt;ImageName&gt;.dd, written in the folder that holds the settings'
    /// output folder (the controller makes its working folders in the folder of the decrypted
    /// image). When no container opens, the decryption fails with a DecryptionException.
    /// </summary>
    public sealed class PasswordContainerFbeDecrypter : PasswordContainerDecrypterBase
    {
        public PasswordContainerFbeDecrypter(IDecryptionContext context, IDecryptionSettings settings)
            : base(context, settings)
        {
        }

        protected override IAttackResults DecryptItem(IEncryptedItem item, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            var passwords = RecoveryKeyPasswords(item)
                .Concat(Passwords(Context.Attack))
                .Distinct()
                .ToList();

            var files = TargetFiles(item).ToList();
            if (files.Count == 0)
                throw new DecryptionException(Context, "None of the target paths is a file or folder of this machine.", null);

            var staging = Path.Combine(Settings.TempDirectory, "fbe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(staging);
            try
            {
                var used = new List<string>();
                int containers = 0;
                int opened = 0;
                for (int i = 0; i < files.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var (source, relative) = files[i];
                    bool? decrypted = CopyDecrypted(source, Path.Combine(staging, relative), passwords, used, cancellationToken);
                    if (decrypted.HasValue)
                        containers++;
                    if (decrypted == true)
                        opened++;
                    Report(0.9 * (i + 1) / files.Count);
                }

                if (containers > 0 && opened == 0)
                    throw new DecryptionException(Context, $"None of the {passwords.Count} password(s) opens the {containers} encrypted file(s).", null);

                var outputFolder = Path.GetDirectoryName(Settings.OutputDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                    ?? Settings.OutputDirectory;
                var imagePath = Path.Combine(outputFolder, Settings.ImageName + ".dd");
                FatImageWriter.Write(imagePath, FatImageWriter.FolderContent(staging, string.Empty).ToList(), Settings.ImageName, cancellationToken);
                Report(1);
                return new AttackResults(item.Name, imagePath, stopwatch.Elapsed, used);
            }
            finally
            {
                try
                {
                    Directory.Delete(staging, true);
                }
                catch (IOException)
                {
                }
            }
        }

        private static IEnumerable<string> RecoveryKeyPasswords(IEncryptedItem item)
        {
            using (var reader = new StreamReader(item.OpenStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                        yield return line.Trim();
                }
            }
        }

        private static IEnumerable<(string Source, string Relative)> TargetFiles(IEncryptedItem item)
        {
            if (!item.Attributes.TryGetValue(FbeEncryptedItemAttributes.FbeTargetPaths, out var value) || !(value is IEnumerable<string> targets))
                yield break;

            foreach (var target in targets)
            {
                var native = target.Replace('\\', Path.DirectorySeparatorChar);
                if (File.Exists(native))
                {
                    yield return (native, Path.GetFileName(native));
                }
                else if (Directory.Exists(native))
                {
                    var root = Path.GetFileName(native.TrimEnd(Path.DirectorySeparatorChar));
                    foreach (var file in Directory.GetFiles(native, "*", SearchOption.AllDirectories))
                    {
                        var relative = file.Substring(native.TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar);
                        yield return (file, string.IsNullOrEmpty(root) ? relative : Path.Combine(root, relative));
                    }
                }
            }
        }
    }
}
