// Stand-in for Zaldaro.Data.SQLite.TagRecord, from an assembly that cannot be had here.
// A tag row.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal sealed class TagRecord : ITag
    {
        public TagRecord(Guid tagId, string name, string description, System.Drawing.Color color, TagType tagType)
        {
            TagId = tagId;
            Name = name;
            Description = description;
            Color = color;
            TagType = tagType;
        }

        public Guid TagId { get; }

        public string Name { get; }

        public string Description { get; }

        public System.Drawing.Color Color { get; }

        public TagType TagType { get; }
    }
}
