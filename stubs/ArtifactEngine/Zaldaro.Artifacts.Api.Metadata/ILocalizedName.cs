// Stand-in for Zaldaro.Artifacts.Api.Metadata.ILocalizedName, from an assembly that cannot be had here.
// A display name: its invariant (friendly) form and its localized form.
using System;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface ILocalizedName
    {
        string FriendlyValue { get; }

        string LocalizedValue { get; }
    }
}
