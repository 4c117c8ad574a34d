// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.PasswordContainerDecrypter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;

namespace Zaldaro.Io.Encryption.Plugins.Common
{
    /// <summary>
    /// Tries the context's passwords on the item's container header, then decrypts the item into
    /// &lt;OutputDirectory&gt;/&lt;ImageName&gt;. Data that is not a container, or a container no password
    /// opens, fails with a DecryptionException carrying the context.
    /// </summary>
    public sealed class PasswordContainerDecrypter : IDecrypter
    {
        private readonly IDecryptionContext _context;
        private readonly IDecryptionSettings _settings;

        public PasswordContainerDecrypter(IDecryptionContext context, IDecryptionSettings settings)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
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
            var passwords = Passwords(_context.Attack);
            var outputPath = Path.Combine(_settings.OutputDirectory, _settings.ImageName);

            using (var input = item.OpenStream())
            {
                var header = PasswordContainerFormat.ReadHeader(input)
                    ?? throw new DecryptionException(_context, $"{item.Name} is not a {_context.EncryptionType?.FriendlyName}.", null);

                var password = FindPassword(header, passwords, 0.5, cancellationToken, out var aesKey)
                    ?? throw new DecryptionException(_context, $"None of the {passwords.Count} password(s) opens {item.Name}.", null);

                Directory.CreateDirectory(_settings.OutputDirectory);
                try
                {
                    using (var output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        PasswordContainerFormat.Decrypt(input, output, header, aesKey,
                            ratio => Report(0.5 + ratio / 2), cancellationToken);
                    }
                }
                catch
                {
                    TryDelete(outputPath);
                    throw;
                }

                Report(1);
                return new AttackResults(item.Name, outputPath, stopwatch.Elapsed, new[] { password });
            }
        }

        /// <summary>
        /// The first password that opens the header, reporting progress up to <paramref name="share"/>.
        /// </summary>
        internal string FindPassword(PasswordContainerFormat.Header header, IReadOnlyList<string> passwords, double share,
            CancellationToken cancellationToken, out byte[] aesKey)
        {
            aesKey = null;
            for (int i = 0; i < passwords.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (PasswordContainerFormat.TryPassword(header, passwords[i], out aesKey))
                    return passwords[i];
                Report(share * (i + 1) / passwords.Count);
            }
            return null;
        }

        internal void Report(double ratio)
        {
            _settings.ProgressNotifications?.Report(new RuntimeAttackStatistics(ratio));
        }

        internal static IReadOnlyList<string> Passwords(IAttack attack)
        {
            switch (attack)
            {
                case IPasswordListAttack list:
                    return list.Passwords.Where(p => p != null).ToList();
                case IPasswordAttack single when single.Password != null:
                    return new[] { single.Password };
                default:
                    return new string[0];
            }
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
