// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.SimpleFragmentDescriptor, from an assembly that cannot be had here.
// Describes a fragment: its name, its field categories, its field type and its priority.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Artifacts.Api.Metadata.Enums;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public class SimpleFragmentDescriptor
    {
        private readonly SimpleFragmentName _fragmentName;

        public SimpleFragmentDescriptor(SimpleFragmentName fragmentName, IEnumerable<FieldCategoryId> categories, FieldType type)
        {
            _fragmentName = fragmentName ?? throw new ArgumentNullException(nameof(fragmentName));
            Categories = (categories ?? Enumerable.Empty<FieldCategoryId>()).ToList().AsReadOnly();
            Type = type;
        }

        public IReadOnlyList<FieldCategoryId> Categories { get; }

        public FieldType Type { get; }

        /// <summary>The display priority of the fragment; 0 (the default) is the normal priority.</summary>
        public int Priority { get; } = 0;

        /// <summary>A stable text of the descriptor (name, type, priority), used to derive deterministic identifiers.</summary>
        public override string ToString() => _fragmentName + "|" + Type + "|" + Priority;
    }
}
