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
    public sealed class PasswordContainerIosBackupDecrypter : IDecrypter
    {
        private readonly IDecryptionContext _context;
        private readonly IDecryptionSettings _settings;
        private readonly PasswordContainerDecrypter _passwordFinder;

        public PasswordContainerIosBackupDecrypter(IDecryptionContext context, IDecryptionSettings settings)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _passwordFinder = new PasswordContainerDecrypter(context, settings);
        }

        public Task<IAttackResults> Decrypt(IEncryptedItem encryptedItem, CancellationToken cancellationToken)
        {
            if (encryptedItem == null)
                throw new ArgumentNullException(nameof(encryptedItem));
            return Task.Run(() => DecryptItem(encryptedItem, cancellationToken), cancellationToken);
        }

        private IAttackResults DecryptItem(IEncryptedItem item, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            var backup = item.Path;
            if (string.IsNullOrEmpty(backup) || !Directory.Exists(backup))
                throw new DecryptionException(_context, $"{item.Name} is not a backup folder of this machine.", null);

            var passwords = PasswordContainerDecrypter.Passwords(_context.Attack);
            var output = Path.Combine(_settings.OutputDirectory, _settings.ImageName);
            var files = Directory.GetFiles(backup, "*", SearchOption.AllDirectories);
            var used = new List<string>();
            try
            {
                for (int i = 0; i < files.Length; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var target = Path.Combine(output, files[i].Substring(backup.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (var input = new FileStream(files[i], FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var header = PasswordContainerFormat.ReadHeader(input);
                        if (header == null)
                        {
                            input.Position = 0;
                            using (var plain = File.Create(target))
                                input.CopyTo(plain);
                        }
                        else
                        {
                            var ordered = used.Concat(passwords.Except(used)).ToList();
                            var password = _passwordFinder.FindPassword(header, ordered, 0, cancellationToken, out var aesKey)
                                ?? throw new DecryptionException(_context, $"None of the {passwords.Count} password(s) opens {files[i]}.", null);
                            if (!used.Contains(password))
                                used.Add(password);
                            using (var plain = File.Create(target))
                                PasswordContainerFormat.Decrypt(input, plain, header, aesKey, null, cancellationToken);
                        }
                    }
                    _passwordFinder.Report((double)(i + 1) / files.Length);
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
