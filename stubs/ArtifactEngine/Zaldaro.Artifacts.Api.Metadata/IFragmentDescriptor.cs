// Stand-in for Zaldaro.Artifacts.Api.Metadata.IFragmentDescriptor, from an assembly that cannot be had here.
// One column of an artifact's schema.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Metadata.Enums;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface IFragmentDescriptor
    {
        IFragmentName FragmentName { get; }

        IReadOnlyCollection<FieldCategoryId> Categories { get; }

        FieldType Type { get; }

        bool UseForDedupe { get; }

        /// <summary>Display priority; lower comes first.</summary>
        int Priority { get; }
    }
}
