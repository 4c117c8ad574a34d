// Stand-in for Zaldaro.Io.Encryption.Api.Decryption.IDecryptionSettings, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Statistics;

namespace Zaldaro.Io.Encryption.Api.Decryption
{
    /// <summary>
    /// Where a decrypter writes its result, its temporary files, and where it reports progress.
    /// </summary>
    public interface IDecryptionSettings
    {
        string ImageName { get; }

        string OutputDirectory { get; }

        string TempDirectory { get; }

        IProgress<IRuntimeAttackStatistics> ProgressNotifications { get; }
    }
}
