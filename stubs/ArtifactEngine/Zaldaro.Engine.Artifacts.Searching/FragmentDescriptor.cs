// Stand-in for Zaldaro.Engine.Artifacts.Searching.FragmentDescriptor, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public sealed class FragmentDescriptor : IFragmentDescriptor
    {
        public FragmentDescriptor(IFragmentName fragmentName, FieldType type, bool useForDedupe, int priority, params FieldCategoryId[] categories)
        {
            FragmentName = fragmentName ?? throw new ArgumentNullException(nameof(fragmentName));
            Type = type;
            UseForDedupe = useForDedupe;
            Priority = priority;
            Categories = (categories ?? new FieldCategoryId[0]).ToList();
        }

        public IFragmentName FragmentName { get; }

        public IReadOnlyCollection<FieldCategoryId> Categories { get; }

        public FieldType Type { get; }

        public bool UseForDedupe { get; }

        public int Priority { get; }
    }
}
