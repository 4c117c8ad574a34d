// Stand-in for Zaldaro.Io.Encryption.Api.Items.IEncryptedItem, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Io.FileBasedEncryption.Api;

namespace Zaldaro.Io.Encryption.Api.Items
{
    /// <summary>
    /// Something encrypted: a name, an optional path, its content and extra attributes for the plugin.
    /// </summary>
    public interface IEncryptedItem
    {
        string Name { get; }

        string Path { get; }

        IReadOnlyDictionary<EncryptedItemAttribute, object> Attributes { get; }

        /// <summary>
        /// Opens the encrypted content for reading; the caller disposes the stream.
        /// </summary>
        Stream OpenStream();
    }
}
