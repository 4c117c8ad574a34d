// Stand-in for Zaldaro.Data.SQLite.ScanAttributeRecord, from an assembly that cannot be had here.
// A scan attribute row.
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
    internal sealed class ScanAttributeRecord : IScanAttribute
    {
        public ScanAttributeRecord(ScanTypeId scanId, string name, string value)
        {
            ScanId = scanId;
            Name = name;
            Value = value;
        }

        public ScanTypeId ScanId { get; }

        public string Name { get; }

        public string Value { get; }
    }
}
