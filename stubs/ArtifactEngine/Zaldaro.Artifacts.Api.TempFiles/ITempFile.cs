// Stand-in for Zaldaro.Artifacts.Api.TempFiles.ITempFile, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.TempFiles
{
    public interface ITempFile { }
}
