using System;
using System.Collections.Generic;
using DiscUtils.IosBackup;
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Engine.Common.Decryption.IosBackup;

namespace Zaldaro.Engine.Common.Decryption
{
    /// <summary>
    /// Simple orchestrator for decrypting sources via <see cref="ISourceDecryptor"/>s.
    /// </summary>
    public class SourceDecryptionManager : ISourceDecryptionManager
    {
        private readonly List<ISourceDecryptor> _decryptors = new List<ISourceDecryptor>();

        /// <summary>
        /// Registers an <see cref="ISourceDecryptor"/> for use in future decryption jobs. Dupes
        /// are ignored.
        /// </summary>
        /// <param name="decryptor"></param>
        public void Register(ISourceDecryptor decryptor)
        {
            // Duplicates are found with Equals; the list is not thread-safe, so registration
            // should finish before Decrypt runs.
            if (_decryptors.Contains(decryptor)) return;
            _decryptors.Add(decryptor);
        }

        /// <summary>
        /// Runs the decryption process using a matching <see cref="ISourceDecryptor"/> returning an <see cref="ISourceDecryptionResult"/>
        /// on completion.
        /// </summary>
        /// <param name="encryptedDefinition">
        /// An <see cref="ISearchDefinition"/> which was determined to be encrypted earlier in the process.
        /// </param>
        /// <param name="cancellationToken"></param>
        /// <param name="searchDefinitionFactory"></param>
        /// <param name="outputFolderPath"></param>
        /// <param name="tempFolderPath"></param>
        /// <param name="telemetry"></param>
        /// <returns></returns>
        public Task<ISourceDecryptionResult> Decrypt(ISearchDefinition encryptedDefinition, CancellationToken cancellationToken, IImageSearchDefinitionFactory searchDefinitionFactory, string outputFolderPath, string tempFolderPath, IEngineTelemetryManager telemetry)
        {
            // Calling this on an unencrypted definition violates the contract; a null
            // DecryptionContext would throw in the lookup.
            Contract.Require(encryptedDefinition.IsEncrypted, $"{nameof(encryptedDefinition)} must be encrypted");

            var decryptor = LookupDecryptor(encryptedDefinition);

            if (decryptor == null)
            {
                throw new NotSupportedException($"No decryptor registered for encryption type \"{encryptedDefinition.DecryptionContext.EncryptionType}\"");
            }

            return decryptor
                .Decrypt(encryptedDefinition, cancellationToken, searchDefinitionFactory, outputFolderPath, tempFolderPath, telemetry);
        }

        private ISourceDecryptor LookupDecryptor(ISearchDefinition encryptedDefinition)
        {
            // iOS backups go to the first registered IosBackupSourceDecryptor no matter what types
            // it reports. Any other type goes to the first decryptor, in registration order, that
            // lists it as supported, so order decides ties.
            return encryptedDefinition.DecryptionContext.EncryptionType.Equals(IosBackupEncryptionType.Instance) ?
                _decryptors.FirstOrDefault(dec => dec is IosBackupSourceDecryptor)
            :
                _decryptors.FirstOrDefault(dec => dec.SupportedEncryptionTypes.Contains(encryptedDefinition.DecryptionContext.EncryptionType));
        }
    }
}
