// Stand-in for Zaldaro.Io.Encryption.Api.Items.IStreamProvider, from an assembly that cannot be had here.
using System;
using System.IO;

namespace Zaldaro.Io.Encryption.Api.Items
{
    /// <summary>
    /// Opens the content of an encrypted item, a new read stream per call.
    /// </summary>
    public interface IStreamProvider
    {
        Stream OpenStream();
    }
}
