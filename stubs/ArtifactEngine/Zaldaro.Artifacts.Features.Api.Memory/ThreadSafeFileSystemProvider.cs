// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.ThreadSafeFileSystemProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public class ThreadSafeFileSystemProvider { }
}
