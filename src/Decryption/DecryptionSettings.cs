using System;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;
using Zaldaro.Io.Encryption.Api.Statistics;

namespace Zaldaro.Engine.Common.Decryption
{
    /// <summary>
    /// Encapsulates the parameters required to decrypt an image.
    /// </summary>
    public sealed class DecryptionSettings : IDecryptionSettings
    {
        /// <summary>
        /// Internal path that leaves every field null, skipping the public constructor's checks;
        /// the setters fill it in later.
        /// </summary>
        internal DecryptionSettings()
        {
            OutputDirectory = null;
            TempDirectory = null;
            ImageName = null;
            ProgressNotifications = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="outputDirectory">Directory that will contain the decrypted results.</param>
        /// <param name="tempDirectory">Temporary directory likely to be cleaned up.</param>
        /// <param name="imageName"></param>
        /// <param name="decryptionProgress"></param>
        public DecryptionSettings(
            string outputDirectory,
            string tempDirectory,
            string imageName,
            IProgress<IRuntimeAttackStatistics> decryptionProgress)
        {
            Contract.RequireNotNullOrEmpty(outputDirectory, nameof(outputDirectory));
            Contract.RequireNotNullOrEmpty(tempDirectory, nameof(tempDirectory));
            Contract.RequireNotNullOrEmpty(imageName, nameof(imageName));
            Contract.RequireNotNull(decryptionProgress, nameof(decryptionProgress));
            OutputDirectory = outputDirectory;
            TempDirectory = tempDirectory;
            ImageName = imageName;
            ProgressNotifications = decryptionProgress;
        }

        /// <inheritdoc cref="IDecryptionSettings.ImageName"/>
        public string ImageName { get; internal set; }

        /// <inheritdoc cref="IDecryptionSettings.OutputDirectory"/>
        public string OutputDirectory { get; internal set; }

        /// <inheritdoc cref="IDecryptionSettings.TempDirectory"/>
        public string TempDirectory { get; internal set; }

        /// <inheritdoc cref="IDecryptionSettings.ProgressNotifications"/>
        public IProgress<IRuntimeAttackStatistics> ProgressNotifications { get; }

        /// <summary>
        /// Performs an equal comparison of this object and another object.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns>
        /// True when the objects are considered equal, false otherwise.
        /// </returns>
        /// <seealso cref="System.IEquatable{T}.Equals(T)" />
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any IDecryptionSettings implementation with equal strings counts as equal, not only
            // this class.
            return Equals(obj as IDecryptionSettings);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this
        /// instance, suitable for use in hashing algorithms and data structures like
        /// a hash table.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // ProgressNotifications is left out of both hash and equality, so settings that
                // differ only in progress sink compare equal. 397 is a prime multiplier; unchecked
                // lets overflow wrap. A null field contributes 0.
                var hashCode = OutputDirectory?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (TempDirectory?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (ImageName?.GetHashCode() ?? 0);
                return hashCode;
            }
        }

        private bool Equals(IDecryptionSettings other)
        {
            return other != null
                && string.Equals(OutputDirectory, other.OutputDirectory)
                && string.Equals(TempDirectory, other.TempDirectory)
                && string.Equals(ImageName, other.ImageName);
        }
    }
}
