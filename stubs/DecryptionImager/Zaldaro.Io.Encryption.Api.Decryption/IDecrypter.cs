// Stand-in for Zaldaro.Io.Encryption.Api.Decryption.IDecrypter, from an assembly that cannot be had here.
using System;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Io.Encryption.Api.Items;
using Zaldaro.Io.Encryption.Api.Statistics;

namespace Zaldaro.Io.Encryption.Api.Decryption
{
    /// <summary>
    /// Decrypts one encrypted item with the context and settings it was created with.
    /// </summary>
    public interface IDecrypter
    {
        Task<IAttackResults> Decrypt(IEncryptedItem encryptedItem, CancellationToken cancellationToken);
    }
}
