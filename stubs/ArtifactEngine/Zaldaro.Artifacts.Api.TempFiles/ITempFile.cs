// Stand-in for Zaldaro.Artifacts.Api.TempFiles.ITempFile, from an assembly that cannot be had here.
// A fragment value kept in a temporary file.
using System;
using System.IO;

namespace Zaldaro.Artifacts.Api.TempFiles
{
    public interface ITempFile : IDisposable
    {
        string Path { get; }

        Stream Open(FileAccess access);
    }
}
