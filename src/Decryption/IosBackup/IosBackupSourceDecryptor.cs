using DiscUtils.DotNetWrapper;
using DiscUtils.IosBackup;
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;
using Zaldaro.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Decryption.IosBackup
{
    /// <summary>
    /// Decrypts an encrypted iTunes (iOS) backup through the encryption plugin of
    /// <see cref="IosBackupEncryptionType"/> into a plain copy of the backup in the case folder, and replaces
    /// the encrypted definition with one over that copy.
    /// </summary>
    public class IosBackupSourceDecryptor : ISourceDecryptor
    {
        private readonly ILogger _logger;
        private readonly IEncryptionPlugin _plugin;
        private readonly IIosBackupFileSystemFactory _fileSystemFactory;

        /// <summary>
        /// The plugin and file system factory must not be null. The logger may be null, and then
        /// nothing is logged.
        /// </summary>
        public IosBackupSourceDecryptor(ILogger logger, IEncryptionPlugin iosBackupPlugin, IIosBackupFileSystemFactory fileSystemFactory)
        {
            Contract.RequireNotNull(iosBackupPlugin, nameof(iosBackupPlugin));
            Contract.RequireNotNull(fileSystemFactory, nameof(fileSystemFactory));
            _logger = logger;
            _plugin = iosBackupPlugin;
            _fileSystemFactory = fileSystemFactory;
        }

        public IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes => new[] { IosBackupEncryptionType.Instance };

        public async Task<ISourceDecryptionResult> Decrypt(ISearchDefinition encryptedDefinition,
            CancellationToken cancellationToken,
            IImageSearchDefinitionFactory searchDefinitionFactory,
            string caseFolderPath, string tempFolderPath,
            IEngineTelemetryManager telemetry)
        {
            var location = encryptedDefinition.LocationInfo;
            // The backup location is ImagePath when it is set, and SourcePath when ImagePath is
            // null or empty.
            var backupPath = string.IsNullOrEmpty(location.ImagePath) ? location.SourcePath : location.ImagePath;
            // A backup is a folder, so trailing separators are trimmed first. Path.GetFileName of
            // "D:\b\abc\" would give an empty name; trimmed it gives "abc", and the output name
            // becomes "abc_decrypted".
            var backupName = Path.GetFileName(backupPath.TrimEnd('\\', '/'));
            var decryptedPath = Zaldaro.Utilities.Helpers.PathHelper.GetUniqueFilePath(caseFolderPath,
                Zaldaro.Utilities.Helpers.PathHelper.LegalizeWindowsFileName(backupName) + "_decrypted", string.Empty);

            // Only the file name of the chosen path goes to the plugin, which places it under the
            // case folder. Attack statistics are reported into a no-op Progress and discarded.
            var settings = new DecryptionSettings(caseFolderPath, tempFolderPath, Path.GetFileName(decryptedPath),
                new Progress<IRuntimeAttackStatistics>(_ => { }));
            // The item has no content stream; only its name and Path describe the backup.
            var item = new SimpleEncryptedStreamItem(backupName, Stream.Null) { Path = backupPath };

            // A wrong password or an unreadable backup throws from the plugin, to the caller.
            var decrypter = _plugin.CreateDecrypter(encryptedDefinition.DecryptionContext, settings);
            var decryptionResult = await decrypter.Decrypt(item, cancellationToken);
            _logger?.Debug($"Decrypted iOS backup {decryptionResult.Name} into {decryptionResult.UnprotectedFile} ({decryptionResult.AttackTime})");

            // Supplementary passwords are copied into a set, so duplicates collapse.
            var passwords = new HashSet<string>(decryptionResult.SupplementaryPasswords);
            var summary = new DecryptedImageResult($"iOS Backup - {backupPath}", decryptionResult.UnprotectedFile, passwords,
                encryptedDefinition.DecryptionContext.EncryptionType.FriendlyName);

            // The decrypted definition is built only when the result invokes this callback, not
            // during Decrypt. So the decrypted backup's file system is opened at that point.
            return new SimpleSourceDecryptionResult(summary, () =>
            {
                // The copy clears the decryption context on both the definition and its location,
                // and its image path points at the decrypted output.
                var decryptedDef = new SearchDefinition(encryptedDefinition)
                {
                    DecryptionContext = null
                };
                decryptedDef.LocationInfo.DecryptionContext = null;
                decryptedDef.LocationInfo.ImagePath = decryptionResult.UnprotectedFile;
                decryptedDef.LocationInfo.FileSystem = _fileSystemFactory.LoadFileSystem(
                    new NativeFileSystem(decryptionResult.UnprotectedFile).Root, tempFolderPath);

                // The copy is registered as a child of the encrypted definition before that
                // definition signals its replacement.
                encryptedDefinition.RegisterChildSearchDefinition(decryptedDef);
                encryptedDefinition.SignalReplacement();
                return new List<ISearchDefinition> { decryptedDef };
            });
        }
    }
}
