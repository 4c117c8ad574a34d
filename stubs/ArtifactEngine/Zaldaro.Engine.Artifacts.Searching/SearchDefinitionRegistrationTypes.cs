// Stand-in for Zaldaro.Engine.Artifacts.Searching.SearchDefinitionRegistrationTypes, from an assembly that cannot be had here.
// Flags: the kinds of search definition a hunter registers for.
using System;

namespace Zaldaro.Engine.Artifacts.Searching
{
    [Flags]
    public enum SearchDefinitionRegistrationTypes
    {
        None = 0,
        RunOnImaging = 1,
        RunOnMounting = 2,
        RunOnNonMounting = 4,
        RunOnMemoryBackedImaging = 8,
    }
}
