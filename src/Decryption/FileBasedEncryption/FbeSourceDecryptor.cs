using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Controller;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Statistics;
using Zaldaro.Io.Encryption.Plugins.Common;
using Zaldaro.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Decryption.FileBasedEncryption
{
    public class FbeSourceDecryptor: ISourceDecryptor
    {
        private readonly ILogger _logger;
        private readonly IDecryptDeviceController _fbeDecryptController;
        public FbeSourceDecryptor(ILogger logger, IDecryptDeviceController fbeDecryptController)
        {
            _logger = logger;
            _fbeDecryptController = fbeDecryptController;
        }

        public IReadOnlyCollection<IEncryptionTypeInfo> SupportedEncryptionTypes => _fbeDecryptController.SupportedEncryptionTypes;

        public async Task <ISourceDecryptionResult> Decrypt(ISearchDefinition encryptedDefinition, 
            CancellationToken cancellationToken, 
            IImageSearchDefinitionFactory searchDefinitionFactory,
            string caseFolderPath, string tempFolderPath,
            IEngineTelemetryManager telemetry)
        {
            // Produces a unique folder name under the case folder, such as "Disk1_decrypted".
            var folderName = CreateDecryptedFolderName(caseFolderPath, encryptedDefinition.LocationInfo);
            var encryptionType = encryptedDefinition.DecryptionContext.EncryptionType;
            // Exceptions from the controller propagate to the caller; its Stopped event has
            // already reported them.
            var decryptionResult = await _fbeDecryptController.DecryptDevice(encryptedDefinition, folderName, cancellationToken);

            void LogInfo()
            {
                // An empty UnprotectedFile is treated as a failed decryption, but the result is
                // still built and returned.
                if (string.IsNullOrEmpty(decryptionResult.UnprotectedFile))
                    _logger?.Warn($"Failed to decrypt image {decryptionResult.Name}.");
                else
                    _logger?.Debug($"Successfully decrypted {decryptionResult.Name} ({decryptionResult.AttackTime})");
            }

            LogInfo();

            string sourcePath = null;
            if (encryptedDefinition.SearchDefinitionType == SearchDefType.Drive)
            {
                // Other search definition types leave sourcePath null.
                sourcePath = $"Drive - {encryptedDefinition.LocationInfo?.VolumeId}";
            }
            else if (encryptedDefinition.SearchDefinitionType == SearchDefType.Image)
            {
                sourcePath = $"Image - {Path.GetFileName(encryptedDefinition.LocationInfo?.ImagePath)}{encryptedDefinition.LocationInfo?.VolumeId}";
            }
            else if (encryptedDefinition.SearchDefinitionType == SearchDefType.FilesAndFolders)
            {
                sourcePath = $"Folder - {encryptedDefinition.LocationInfo.SourcePath}";
            }

            // The set removes duplicate passwords, so the Distinct call changes nothing.
            var passwords = new HashSet<string>(decryptionResult.SupplementaryPasswords.Distinct());

            if (encryptedDefinition.DecryptionContext is DellDataProtectionDecryptionContext ddpContext)
            {
                // The recovery key path is added to the password set, so it is reported alongside
                // the passwords.
                passwords.Add(ddpContext.RecoveryKeyPath);
            }

            var decryptedSourceInfo = new DecryptedImageResult(sourcePath, decryptionResult.UnprotectedFile, passwords, encryptionType.FriendlyName);
            // The search definitions are built lazily, only when the caller invokes the function.
            return new SimpleSourceDecryptionResult(decryptedSourceInfo, ProduceSearchDef(searchDefinitionFactory, decryptionResult, tempFolderPath, encryptedDefinition));
        }

        /// <summary>
        /// Get a user friendly name for an image in its decrypted form.
        /// </summary>
        /// <param name="caseFolderPath"></param>
        /// <param name="locationInfo"></param>
        /// <returns></returns>
        private static string CreateDecryptedFolderName(string caseFolderPath, ILocationInfo locationInfo)
        {
            string evidenceName = null;
            // Drive sources keep the full friendly name; other sources keep only the file name.
            if (locationInfo.SourceType == Axiom.Model.Case.Api.Sources.SourceType.LogicalDrive ||
                locationInfo.SourceType == Axiom.Model.Case.Api.Sources.SourceType.PhysicalDrive)
            {
                evidenceName = locationInfo.HierarchicalFriendlyname;
            }
            else
            {
                evidenceName = Zaldaro.Utilities.Helpers.PathHelper.GetFileFromPath(locationInfo.HierarchicalFriendlyname);
                // Drops an extension of one to four letters or digits, e.g. "case.E01" becomes
                // "case". "disk.backup" keeps its suffix because it is six characters long.
                if (Regex.IsMatch(evidenceName, @"\.[a-zA-Z0-9]{1,4}$"))
                    evidenceName = Path.GetFileNameWithoutExtension(evidenceName);
            }
            var legalPath = Zaldaro.Utilities.Helpers.PathHelper.LegalizeWindowsFileName(evidenceName) + "_decrypted";
            // Leading and trailing dots are trimmed after the unique path is built.
            return Zaldaro.Utilities.Helpers.PathHelper.GetUniqueFilePath(caseFolderPath, legalPath, string.Empty).Trim('.');
        }

        private Func<IReadOnlyCollection<ISearchDefinition>> ProduceSearchDef(IImageSearchDefinitionFactory searchDefinitionFactory, 
            IAttackResults decryptionResult, string tempFolderPath, ISearchDefinition encryptedSearchDef)
        {


            return () =>
            {
                var sources = encryptedSearchDef.LocationInfo.Path;
                var searchLevel = encryptedSearchDef.SearchLevel;
                var searchTypes = encryptedSearchDef.SearchTypes;
                // Only build search def for this new volume
                var newDef = new SearchDefinition(encryptedSearchDef)
                {
                    DecryptionContext = null
                };

                var searchDefList = new List<ISearchDefinition>() { newDef };
                // A new Guid is passed on each call, so calling the function twice produces
                // different definitions.
                var generatedSearchDefs = searchDefinitionFactory.CreateSearchDefinitions(
                        decryptionResult.UnprotectedFile,
                        tempFolderPath,
                        encryptedSearchDef.Platform,
                        searchLevel,
                        searchTypes,
                        sources,
                        Guid.NewGuid()).ToList();

                searchDefList.AddRange(generatedSearchDefs);

                foreach (var searchDef in searchDefList)
                {
                    // A definition without an evidence number takes its source file name without
                    // the extension.
                    searchDef.LocationInfo.EvidenceNumber = string.IsNullOrEmpty(searchDef.LocationInfo.EvidenceNumber)
                                                        ? Path.GetFileNameWithoutExtension(searchDef.LocationInfo.SourcePath)
                                                        : searchDef.LocationInfo.EvidenceNumber;
                    searchDef.SearchingMode = encryptedSearchDef.SearchingMode;

                    // Every produced definition, including the copy, becomes a child of the
                    // encrypted one.
                    encryptedSearchDef.RegisterChildSearchDefinition(searchDef);
                }

                // Called after all children are registered, so the replacement signal comes once
                // the full list is attached.
                encryptedSearchDef.SignalReplacement();

                return searchDefList;
            };
        }
    }
}
