// Part of the Zaldaro.Io.Encryption.Plugins.Common stand-in: what the password-container decrypters share (the context
// and settings, the passwords of the context's attack, finding the password that opens a container, progress, and
// copying a file while decrypting it when it is a container).
using System;
using System.Collections.Generic;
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
    public abstract class PasswordContainerDecrypterBase : IDecrypter
    {
        protected PasswordContainerDecrypterBase(IDecryptionContext context, IDecryptionSettings settings)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        protected IDecryptionContext Context { get; }

        protected IDecryptionSettings Settings { get; }

        public Task<IAttackResults> Decrypt(IEncryptedItem encryptedItem, CancellationToken cancellationToken)
        {
            if (encryptedItem == null)
                throw new ArgumentNullException(nameof(encryptedItem));
            return Task.Run(() => DecryptItem(encryptedItem, cancellationToken), cancellationToken);
        }

        protected abstract IAttackResults DecryptItem(IEncryptedItem item, CancellationToken cancellationToken);

        /// <summary>
        /// The first password that opens the header, reporting progress up to <paramref name="share"/>.
        /// </summary>
        protected string FindPassword(PasswordContainerFormat.Header header, IReadOnlyList<string> passwords, double share,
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

        protected void Report(double ratio)
        {
            Settings.ProgressNotifications?.Report(new RuntimeAttackStatistics(ratio));
        }

        protected static IReadOnlyList<string> Passwords(IAttack attack)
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

        /// <summary>
        /// Copies a file to the target, decrypted when it is a password container, trying the passwords that opened
        /// earlier containers first. Null for a plain file, true for a container opened, false for a container no
        /// password opens (nothing is written then).
        /// </summary>
        protected bool? CopyDecrypted(string source, string target, IReadOnlyList<string> passwords, List<string> used, CancellationToken cancellationToken)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var header = PasswordContainerFormat.ReadHeader(input);
                if (header == null)
                {
                    input.Position = 0;
                    using (var plain = File.Create(target))
                        input.CopyTo(plain);
                    return null;
                }

                var ordered = used.Concat(passwords.Except(used)).ToList();
                var password = FindPassword(header, ordered, 0, cancellationToken, out var aesKey);
                if (password == null)
                    return false;
                if (!used.Contains(password))
                    used.Add(password);
                using (var plain = File.Create(target))
                    PasswordContainerFormat.Decrypt(input, plain, header, aesKey, null, cancellationToken);
                return true;
            }
        }
    }
}
