// Stand-in for Zaldaro.Artifacts.Api.Metadata.IFragmentName, from an assembly that cannot be had here.
// The name of a fragment within an artifact; used as a dictionary key, so implementations have value equality.
using System;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface IFragmentName
    {
        string FriendlyValue { get; }
    }
}
