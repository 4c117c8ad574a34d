// Stand-in for Zaldaro.Io.FileBasedEncryption.Api.NativeFileStreamProvider, from an assembly that cannot be had here.
using System;
using System.IO;
using Zaldaro.Io.Encryption.Api.Items;

namespace Zaldaro.Io.FileBasedEncryption.Api
{
    /// <summary>
    /// Opens a file of this machine for reading.
    /// </summary>
    public class NativeFileStreamProvider : IStreamProvider
    {
        public NativeFileStreamProvider(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }

        public Stream OpenStream() => new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
    }
}
