// Stand-in for an iOS-backup decrypter of Zaldaro.Io.Encryption.Plugins.Common, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// The item's Path is the backup folder. Every file under it is copied into
    /// &lt;OutputDirectory&gt;/&lt;ImageName&gt;, password containers decrypted with the first of the context's
    /// passwords that opens them. A container no password opens fails the decryption with a
    /// DecryptionException, and the partial copy is removed.
    /// </summary>
    public sealed class PasswordContainerIosBackupDecrypter : PasswordContainerDecrypterBase
    {
        public PasswordContainerIosBackupDecrypter(IDecryptionContext context, IDecryptionSettings settings)
            : base(context, settings)
        {
        }

        protected override IAttackResults DecryptItem(IEncryptedItem item, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            var backup = item.Path;
            if (string.IsNullOrEmpty(backup) || !Directory.Exists(backup))
                throw new DecryptionException(Context, $"{item.Name} is not a backup folder of this machine.", null);

            var passwords = Passwords(Context.Attack);
            var output = Path.Combine(Settings.OutputDirectory, Settings.ImageName);
            var files = Directory.GetFiles(backup, "*", SearchOption.AllDirectories);
            var used = new List<string>();
            try
            {
                for (int i = 0; i < files.Length; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var target = Path.Combine(output, files[i].Substring(backup.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                    if (CopyDecrypted(files[i], target, passwords, used, cancellationToken) == false)
                        throw new DecryptionException(Context, $"None of the {passwords.Count} password(s) opens {files[i]}.", null);
                    Report((double)(i + 1) / files.Length);
                }
            }
            catch
            {
                if (Directory.Exists(output))
                    Directory.Delete(output, true);
                throw;
            }

            return new AttackResults(item.Name, output, stopwatch.Elapsed, used);
        }
    }
}
