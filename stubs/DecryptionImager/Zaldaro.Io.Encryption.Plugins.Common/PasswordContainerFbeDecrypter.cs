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
    public sealed class PasswordContainerFbeDecrypter : IDecrypter
    {
        private readonly IDecryptionContext _context;
        private readonly IDecryptionSettings _settings;
        private readonly PasswordContainerDecrypter _passwordFinder;

        public PasswordContainerFbeDecrypter(IDecryptionContext context, IDecryptionSettings settings)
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
            var passwords = RecoveryKeyPasswords(item)
                .Concat(PasswordContainerDecrypter.Passwords(_context.Attack))
                .Distinct()
                .ToList();

            var files = TargetFiles(item).ToList();
            if (files.Count == 0)
                throw new DecryptionException(_context, "None of the target paths is a file or folder of this machine.", null);

            var staging = Path.Combine(_settings.TempDirectory, "fbe-" + Guid.NewGuid().ToString("N"));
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
                    var target = Path.Combine(staging, relative);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));

                    using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var header = PasswordContainerFormat.ReadHeader(input);
                        if (header == null)
                        {
                            input.Position = 0;
                            using (var output = File.Create(target))
                                input.CopyTo(output);
                        }
                        else
                        {
                            containers++;
                            var ordered = used.Concat(passwords.Except(used)).ToList();
                            var password = _passwordFinder.FindPassword(header, ordered, 0, cancellationToken, out var aesKey);
                            if (password != null)
                            {
                                opened++;
                                if (!used.Contains(password))
                                    used.Add(password);
                                using (var output = File.Create(target))
                                    PasswordContainerFormat.Decrypt(input, output, header, aesKey, null, cancellationToken);
                            }
                        }
                    }
                    _passwordFinder.Report(0.9 * (i + 1) / files.Count);
                }

                if (containers > 0 && opened == 0)
                    throw new DecryptionException(_context, $"None of the {passwords.Count} password(s) opens the {containers} encrypted file(s).", null);

                var outputFolder = Path.GetDirectoryName(_settings.OutputDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                    ?? _settings.OutputDirectory;
                var imagePath = Path.Combine(outputFolder, _settings.ImageName + ".dd");
                FatImageWriter.Write(imagePath, FatImageWriter.FolderContent(staging, string.Empty).ToList(), _settings.ImageName, cancellationToken);
                _passwordFinder.Report(1);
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
