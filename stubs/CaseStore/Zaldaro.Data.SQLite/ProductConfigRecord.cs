// Stand-in for Zaldaro.Data.SQLite.ProductConfigRecord, from an assembly that cannot be had here.
// A product row.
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
    internal sealed class ProductConfigRecord : IProductConfig
    {
        public ProductConfigRecord(Guid productConfigId, string name, string version)
        {
            ProductConfigId = productConfigId;
            Name = name;
            Version = version;
        }

        public Guid ProductConfigId { get; }

        public string Name { get; }

        public string Version { get; }
    }
}
