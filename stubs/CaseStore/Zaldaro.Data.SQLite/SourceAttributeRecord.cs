// Stand-in for Zaldaro.Data.SQLite.SourceAttributeRecord, from an assembly that cannot be had here.
// A source attribute row.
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
    internal sealed class SourceAttributeRecord : ISourceAttribute
    {
        public SourceAttributeRecord(SourceTypeId sourceId, string name, string value, Guid typeId)
        {
            SourceId = sourceId;
            Name = name;
            Value = value;
            Type = new SourceAttributeType(name ?? string.Empty, typeId);
        }

        public SourceTypeId SourceId { get; }

        public string Name { get; }

        public string Value { get; }

        public ISourceAttributeType Type { get; }
    }
}
