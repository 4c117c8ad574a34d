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
    public sealed class PasswordContainerDecrypter : PasswordContainerDecrypterBase
    {
        public PasswordContainerDecrypter(IDecryptionContext context, IDecryptionSettings settings)
            : base(context, settings)
        {
        }

        protected override IAttackResults DecryptItem(IEncryptedItem item, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            var passwords = Passwords(Context.Attack);
            var outputPath = Path.Combine(Settings.OutputDirectory, Settings.ImageName);

            using (var input = item.OpenStream())
            {
                var header = PasswordContainerFormat.ReadHeader(input)
                    ?? throw new DecryptionException(Context, $"{item.Name} is not a {Context.EncryptionType?.FriendlyName}.", null);

                var password = FindPassword(header, passwords, 0.5, cancellationToken, out var aesKey)
                    ?? throw new DecryptionException(Context, $"None of the {passwords.Count} password(s) opens {item.Name}.", null);

                Directory.CreateDirectory(Settings.OutputDirectory);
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
