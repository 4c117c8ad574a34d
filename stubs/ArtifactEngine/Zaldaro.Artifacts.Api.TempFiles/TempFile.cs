// Stand-in for Zaldaro.Artifacts.Api.TempFiles.TempFile, from an assembly that cannot be had here.
// A temporary file deleted on dispose.
using System;
using System.IO;

namespace Zaldaro.Artifacts.Api.TempFiles
{
    public sealed class TempFile : ITempFile
    {
        public TempFile(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        /// <summary>A new empty file in the system's temporary folder.</summary>
        public static TempFile Create() => new TempFile(System.IO.Path.GetTempFileName());

        public string Path { get; }

        public Stream Open(FileAccess access)
        {
            var mode = access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate;
            return new FileStream(Path, mode, access, FileShare.Read);
        }

        public void Dispose()
        {
            try
            {
                File.Delete(Path);
            }
            catch (IOException)
            {
                // Still open elsewhere: the system's temporary folder clean-up takes it later.
            }
        }
    }
}
