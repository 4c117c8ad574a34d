// Stand-in for Zaldaro.Io.Encryption.Api.IEncryptionTypeInfo, from an assembly that cannot be had here.
using System;
using Zaldaro.Io.Encryption.Api.Items;

namespace Zaldaro.Io.Encryption.Api
{
    /// <summary>
    /// Describes one kind of encryption a plugin handles.
    /// </summary>
    public interface IEncryptionTypeInfo
    {
        string FriendlyName { get; }

        /// <summary>
        /// What an encrypted item of this type is: a physical device, a logical volume, a file.
        /// </summary>
        EncryptionItemUsageStyle SupportedUsage { get; }
    }
}
